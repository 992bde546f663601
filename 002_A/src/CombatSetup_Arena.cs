/*
 * Runs the arena variant, where the opponent is a recommended arena team looked up by
 * mOpponentTeamId and the player steps through three team tabs. currentArenaTeam is 1-based.
 * Selecting a tab sends ArenaCombatSetupTeamChanged, rebuilds the arena match setting for that
 * team, and refreshes the analysis panel with the enemy team's per-hero flags. Tabs 1 and 2 show a
 * next button; tab 3 shows the start button, which sends the arena battle request with the chosen
 * tactic order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class CombatSetup_Arena : CombatSetupBase
{
	[SerializeField]
	private UILabel ArenaTeamName;

	[SerializeField]
	private UIWidget[] FormationDisableAlignWidgets;
	[SerializeField]
	private UILabel FormationDisableMessage;

	[SerializeField]
	private TeamSelectButton[] TeamSelectButtons;

	[SerializeField]
	private GameObject NextTeamButton;
	[SerializeField]
	private GameObject StartCombatButton;


	[Serializable]
	public class TeamSelectButton
	{
		public int TeamIndex;
		/// <summary>
		/// Button is the unselected look and SelectedButton the selected one; SetTeamSelectTab
		/// keeps exactly one of them active.
		/// </summary>
		public GameObject Button;
		public GameObject SelectedButton;
	}

	/// <summary>
	/// 1-based team number; TeamSelectButtons is indexed with teamNo - 1.
	/// </summary>
	private int currentArenaTeam = 1;

	private void Awake()
	{
		BackgroundTexture.mainTexture = ResourceWrapper.Load<Texture>("Textures/Background/ArenaSettingBG");
	}

	public void Init(int teamId)
	{

		Init(teamId, MatchTypes.Arena);

		// Resets to the first tab on every Init. Selecting it sends the team-changed message and
		// refreshes the analysis panel.
		currentArenaTeam = 1;
		for (int i = 1; i <= TeamSelectButtons.Length; ++i)
		{
			SetTeamSelectTab(i, i == currentArenaTeam);
		}

		SetFormation.Init(MatchTypes.Arena);
		FormationBuffInfo.Init(MatchTypes.Arena);
		SetEnemyTeamInfo();
		SetFormationDisable();

		InitAnalysisPanel(showMyTeamTarget);
	}

	protected override void SetMyTeamInfo()
	{
		MyTeamInfo.TeamName.text = GamePlayer.Instance.PlayerName;
		// Uses the arena team power with "N0" formatting, for example 12345 becomes "12,345" in an
		// English culture.
		MyTeamInfo.TeamPower.text = GamePlayer.Instance.ArenaComponent.TotalTeamPower.ToString("N0");

		NGUIService.AlignObjectsPositionWidth(0f, 0f, new UIWidget[] { MyTeamInfo.TeamPowerAlignWidgets[0], MyTeamInfo.TeamPowerAlignWidgets[1] });
	}

	private void SetEnemyTeamInfo()
	{
		var recommendTeam = GamePlayer.Instance.ArenaComponent.GetRecommendTeam(mOpponentTeamId);

		EnemyTeamInfo.TeamName.text = recommendTeam.UserName;

		int totalPower = 0;

		if (recommendTeam.ArenaTeamList != null)
		{
			// Sums the power of every team the opponent has; a null list leaves the total at 0.
			for (int i = 0; i < recommendTeam.ArenaTeamList.Count; i++)
			{
				totalPower += GamePlayerArena.GetArenaTeamBattlePower(recommendTeam.ArenaTeamList[i]);
			}
		}

		EnemyTeamInfo.TeamPower.text = totalPower.ToString("N0");

		NGUIService.AlignObjectsPositionWidth(0f, 0f, new UIWidget[] { EnemyTeamInfo.TeamPowerAlignWidgets[0], EnemyTeamInfo.TeamPowerAlignWidgets[1] });
	}

	private void SetFormationDisable()
	{
		FormationDisableMessage.text = GameData.UITextRepository.Instance.GetText(90109);

		NGUIService.AlignObjectsPositionWidth(0f, 0f, new UIWidget[] { FormationDisableAlignWidgets[0], FormationDisableAlignWidgets[1] });
	}

	public void OnClickNextTeam()
	{
		currentArenaTeam++;

		// Clamps at the last tab, so pressing next on tab 3 stays on tab 3.
		if (currentArenaTeam >= 3)
		{
			currentArenaTeam = 3;
		}

		for (int i = 1; i <= TeamSelectButtons.Length; ++i)
		{
			SetTeamSelectTab(i, i == currentArenaTeam);
		}
	}

	/// <summary>
	/// Overridden with an empty body, so the compare button does nothing on the arena panel.
	/// </summary>
	public override void OnClickShowComparePopup()
	{
	}

	public override void OnClickStartCombat()
	{
		var recommendTeam = GamePlayer.Instance.ArenaComponent.GetRecommendTeam(mOpponentTeamId);

		// The follow-up steps run only when SendArenaBattle returns true; otherwise nothing else
		// happens.
		if (GamePlayer.Instance.ArenaComponent.SendArenaBattle(recommendTeam.AccountNo, (int)tactics.Order, recommendTeam.ArenaRank))
		{
			TapjoyManager.SetTapjoyCustomEventPvpStanceParam(tactics.Order.ToString());

			GamePlayer.Instance.ArenaComponent.EnemyAccountName = recommendTeam.UserName;

			SceneManager.Instance.ShowNetLoading(true);
		}
	}

	public void OnClickTeamSelect()
	{
		// UIButton.current is the NGUI button whose click is being handled; without one, the tabs
		// stay as they are.
		if (UIButton.current == null)
		{
			return;
		}

		for (int i = 1; i <= TeamSelectButtons.Length; ++i)
		{
			// Selects the tab whose Button object fired the click and deselects all others.
			SetTeamSelectTab(i, UIButton.current.gameObject == TeamSelectButtons[i - 1].Button);
		}
	}

	public override void OnClickTeamManage()
	{
		MessagingSystem.Instance.TriggerMessage(new ShowArenaTeamManageMessage());
	}

	private void SetTeamSelectTab(int teamNo, bool selected)
	{
		TeamSelectButtons[teamNo - 1].Button.SetActive(!selected);
		TeamSelectButtons[teamNo - 1].SelectedButton.SetActive(selected);

		if (selected)
		{
			currentArenaTeam = teamNo;

			MessagingSystem.Instance.TriggerMessage(new ArenaCombatSetupTeamChanged(teamNo));

			InitAnalysisPanel(showMyTeamTarget);

			// Wraps text 90008, formatted with the team number, inside text 90018.
			ArenaTeamName.text = GameData.UITextRepository.Instance.GetText(90018, new string[] { GameData.UITextRepository.Instance.GetText(90008, new string[] { currentArenaTeam.ToString() }) });
			// Tabs 1 and 2 offer the next button, and only tab 3 offers the start button.
			NextTeamButton.SetActive(teamNo != 3);
			StartCombatButton.SetActive(teamNo == 3);
		}
	}

	protected override void InitAnalysisPanel(bool showMyTeamTarget)
	{
		base.InitAnalysisPanel(showMyTeamTarget);
		// Rebuilds the match setting for the current team before the analysis panel reads it.
		SetMatchSetting();

		var recommendTeam = GamePlayer.Instance.ArenaComponent.GetRecommendTeam(mOpponentTeamId);

		// An opponent with no arena team list has no enemy team to analyse.
		if (recommendTeam.ArenaTeamList == null)
		{
			return;
		}

		// Per-hero IsSlotBlind flags for the selected enemy team are passed as the visibility
		// list.
		List<bool> visibleList = new List<bool>(recommendTeam.ArenaTeamList[currentArenaTeam - 1].Select(hero => hero.IsSlotBlind));

		AnalysisPanel.Init(GamePlayer.Instance.CurrentMatchSetting, showMyTeamTarget, visibleList);
	}

	private void SetMatchSetting()
	{
		MatchSetting matchSetting = MatchSettingUtility.CreateArenaSetting(mOpponentTeamId, currentArenaTeam);
		GamePlayer.Instance.CurrentMatchSetting = matchSetting;
	}
}
