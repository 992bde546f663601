/*
 * Runs the raid variant, where mOpponentTeamId is a raid number. Init uses the PvE card, formation
 * and buff setup but gives the compare popup Raid parameters. It shows the boss's default skin
 * name and power, a formation-disabled message and the remaining battle count. Start rebuilds a
 * boss battle match setting and posts RaidRequestStartMessage.
 */
using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class CombatSetup_Raid : CombatSetupBase
{
	[SerializeField]
	private UIWidget[] FormationDisableAlignWidgets;
	[SerializeField]
	private UILabel FormationDisableMessage;
	[SerializeField]
	private UIWidget[] StartButtonAlignWidgets;
	[SerializeField]
	private UILabel RaidBattleCountRemain;

	public void Init(int teamId)
	{
		Init(teamId, MatchTypes.Raid);

		// Sets the battle background on each Init.
		BackgroundTexture.mainTexture = ResourceWrapper.Load<Texture>("Textures/Background/BattleSettingBG");

		SetPveCards();
		cardSelect.Open(MatchTypes.PvE, teamId);

		SetFormation.Init(MatchTypes.PvE);
		FormationBuffInfo.Init(MatchTypes.PvE);
		ComparePopup.SetParameter(MatchTypes.Raid, teamId);

		SetEnemyTeamInfo();
		SetFormationDisable();
		SetStartBattleButton();
	}

	private void SetEnemyTeamInfo()
	{
		RaidBattleInfo raidInfo = GamePlayer.Instance.RaidComponent.GetRaidBattleByRaidNo(mOpponentTeamId);

		// The name and power labels are set only when the raid, its enemy table and a default skin
		// are all found; the alignment below runs in every case.
		if (raidInfo != null)
		{
			RaidEnemyTable table = RaidEnemyCSVRepository.Instance.Find(raidInfo.RaidId);
			if (table != null)
			{
				SkinClientCSV skin = SkinClientRepository.Instance.FindDefaultByHeroId(table.EnemySetting.HeroId);
				if (skin != null)
				{
					EnemyTeamInfo.TeamName.text = skin.localname;

					// Builds a one-hero dummy team from the boss setting so the battle team can
					// report its TotalEko as the displayed power.
					DummyBattleTeam enemyTeam = new DummyBattleTeam("temp");

					enemyTeam.AddDummyHero(table.EnemySetting);

					enemyTeam.CreateDummyTeam();

					Battle.Team teamInfo;
					teamInfo = GameDataUtility.GetEnemyTeam(enemyTeam.dummyTeamSetting);

					EnemyTeamInfo.TeamPower.text = GameDataUtility.GetNumberString(teamInfo.TotalEko);
				}
			}
		}

		NGUIService.AlignObjectsPositionWidth(0f, 0f, new UIWidget[] { EnemyTeamInfo.TeamPowerAlignWidgets[0], EnemyTeamInfo.TeamPowerAlignWidgets[1] });
	}

	protected override void InitAnalysisPanel(bool showMyTeamTarget)
	{
		base.InitAnalysisPanel(showMyTeamTarget);
		SetMatchSetting();

		AnalysisPanel.Init(GamePlayer.Instance.CurrentMatchSetting, showMyTeamTarget);
	}

	public override void OnClickStartCombat()
	{
		// Rebuilds the match setting before posting the start request, so the latest cards and
		// tactic order are stored.
		SetMatchSetting();
		MessagingSystem.Instance.TriggerMessage(new RaidRequestStartMessage(mOpponentTeamId));
	}

	// 팀 편성이 변경된 사항으로 MatchSetting에 변경된 정보를 다시 넣는다
	private void SetMatchSetting()
	{
		MatchSetting matchSetting = MatchSettingUtility.CreateBossBattleSetting(mOpponentTeamId, SelectedCardIdList, tactics.Order);
		GamePlayer.Instance.CurrentMatchSetting = matchSetting;
	}

	private void SetFormationDisable()
	{
		FormationDisableMessage.text = GameData.UITextRepository.Instance.GetText(10006);

		NGUIService.AlignObjectsPositionWidth(0f, 0f, new UIWidget[] { FormationDisableAlignWidgets[0], FormationDisableAlignWidgets[1] });
	}

	private void SetStartBattleButton()
	{
		RaidGroupInfo groupInfo = GamePlayer.Instance.RaidComponent.GetRaidGroupByRaidNo(mOpponentTeamId);
		// Picks the battle whose BossNum equals the group's LastBossNum.
		RaidBattleInfo battleInfo = groupInfo.List.Find(battle => battle.BossNum == groupInfo.LastBossNum);

		// Formats text 15110 with that battle's current and maximum battle counts.
		RaidBattleCountRemain.text = string.Format(GameData.UITextRepository.Instance.GetText(15110), battleInfo.BattleCount, battleInfo.MaxBattleCount);

		// Aligns three start-button widgets, one more than the other label rows.
		NGUIService.AlignObjectsPositionWidth(0f, 0f, new UIWidget[] { StartButtonAlignWidgets[0], StartButtonAlignWidgets[1], StartButtonAlignWidgets[2] });
	}
}
