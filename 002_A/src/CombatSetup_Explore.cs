/*
 * Runs the PvE stage variant, where mOpponentTeamId is used as the stage id for the stage tables.
 * Init sets up cards, formation, compare popup, enemy labels, the energy-based start button, the
 * repeat toggle, a story check and any marathon event UI. While the panel is enabled, the
 * battlefield is hidden and energy increases refresh the start button. A start, from a click or
 * from SetAuto after one second, checks CanExplore, sets the repeat count, rebuilds the match
 * setting and sends the stage request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class CombatSetup_Explore : CombatSetupBase
{
	#region StartExplore

	[SerializeField]
	private PveStageStartButton ButtonStartStage;

	#endregion StartExplore

	#region StageRepeat

	[SerializeField]
	private GameObject ToggleStageRepeat;
	[SerializeField]
	private GameObject StageRepeatCheck;

	#endregion StageRepeat

	/**マラソンイベントUIをマルチ出すためには先に要素設置した後呼出しなので、prefabをInspectorで連結する. */
	[SerializeField]
	private GameObject MarathonEventUIPosition;

	[SerializeField]
	private GameObject MarathonEventUIPrefab;

	/// <summary>
	/// True when the stage has at least three clear stars, which makes the repeat toggle available.
	/// </summary>
	private bool bRepeatEnable = false;

	/// <summary>
	/// The player's repeat choice, stored in client data under "stage_repeat" as "1" or "0".
	/// </summary>
	private bool bStageRepeat = false;

	private MarathonEventUI marathon;

	protected override void OnEnable()
	{
		base.OnEnable();
		// Paired with OnDisable, which shows the battlefield again and removes the energy handler.
		MessagingSystem.Instance.TriggerMessage(new HideBattlefieldMessage(true));

		GamePlayer.Instance.EnergyIncreased += GamePlayer_EnergyIncreased;
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		MessagingSystem.Instance.TriggerMessage(new HideBattlefieldMessage(false));

		GamePlayer.Instance.EnergyIncreased -= GamePlayer_EnergyIncreased;
	}

	private void GamePlayer_EnergyIncreased(object sender, EnergyChangedEventArgs e)
	{
		ButtonStartStage.Init(e.Energy);
	}

	public void Init(int teamId)
	{
		Init(teamId, MatchTypes.PvE);

		SetPveCards();

		cardSelect.Open(MatchTypes.PvE, teamId);

		SetFormation.Init(MatchTypes.PvE);
		FormationBuffInfo.Init(MatchTypes.PvE);
		ComparePopup.SetParameter(MatchTypes.PvE, teamId);

		SetEnemyTeamInfo();

		ButtonStartStage.Init(mOpponentTeamId, GamePlayer.Instance.CurrentEnergy);

		// Hidden first so the toggle stays hidden when no stage data is found.
		ToggleStageRepeat.SetActive(false);

		PVEStageTable stageData = PVEStageCSVRepository.Instance.Find(mOpponentTeamId);
		if (stageData != null)
		{
			// A stage cleared with three or more stars allows repeat; for example, 2 stars gives
			// false and keeps the toggle hidden.
			bRepeatEnable = GamePlayer.Instance.PVEComponent.GetStageClearStar(stageData.idStage) >= 3 ? true : false;
			ToggleStageRepeat.SetActive(bRepeatEnable);

			bStageRepeat = GamePlayer.Instance.GetClientStringData("stage_repeat").Equals("1");
			StageRepeatCheck.SetActive(bStageRepeat);
		}

		StoryManager.Instance.CheckStory(teamId, 2);

		SetMarathonEventUI(stageData);
	}

	public void SetAuto()
	{
		// Starts the coroutine below, which waits one second and then starts the battle as an
		// automatic run.
		StartCoroutine(ReserveAutoStart());
	}

	// 입력된 스테이지에서 적팀의 모습을 갱신한다
	private void SetEnemyTeamInfo()
	{
		// 스테이지 정보를 직접 읽어들여 팀정보를 만들고 그 정보로 얻어내도록 내용 수정

		PVEStageTable stageData = PVEStageCSVRepository.Instance.Find(mOpponentTeamId);

		PVEEnemySetTable enemyCommand = null;

		if (stageData != null)
		{
			// Uses the stage's first team id to find the enemy set.
			PVEEnemySetTable command = GameData.PVEEnemySetRepository.Instance.Find(stageData.teamId[0]);
			// 팀 구성이 스테이지 정보에 있는지 확인
			if (command != null && 0 < stageData.teamId.Count)
				enemyCommand = command;
		}


		EnemyTeamInfo.TeamName.text = GameData.UITextRepository.Instance.GetText(stageData.team_name_id);
		// Computes enemy power from the enemy set and the stage's first formation.
		EnemyTeamInfo.TeamPower.text = GameDataUtility.GetNumberString(GameDataUtility.GetEnemyTeamBattlePower(enemyCommand, stageData.formations[0]));

		NGUIService.AlignObjectsPositionWidth(0f, 0f, new UIWidget[] { EnemyTeamInfo.TeamPowerAlignWidgets[0], EnemyTeamInfo.TeamPowerAlignWidgets[1] });
	}

	protected override void InitAnalysisPanel(bool isMyTeam)
	{
		base.InitAnalysisPanel(isMyTeam);

		// Rebuilds the match setting so the analysis reflects the current cards and tactic order.
		SetMatchSetting();

		AnalysisPanel.Init(GamePlayer.Instance.CurrentMatchSetting, isMyTeam);
	}

	IEnumerator ReserveAutoStart()
	{
		yield return new WaitForSeconds(1f);
		ProcessStartCombat(true);
	}

	public override void OnClickStartCombat()
	{
		ProcessStartCombat(false);
	}

	public void OnClickStageRepeat()
	{
		bStageRepeat = !bStageRepeat;
		StageRepeatCheck.SetActive(bStageRepeat);

		GamePlayer.Instance.SetClientStringData("stage_repeat", bStageRepeat ? "1" : "0");
	}

	private void ProcessStartCombat(bool bAuto)
	{
		if (GamePlayer.Instance.CanExplore(mOpponentTeamId))
		{
			if (bAuto)
			{
				// An automatic run uses up one of the remaining repeats and lifts the UI
				// interaction block.
				GamePlayer.Instance.PVEComponent.RepeatCount--;

				SceneManager.Instance.CancelBlockUIInteraction();
			}
			else
			{
				// A manual start sets 10 repeats only when the stage allows repeat and the check
				// is on; otherwise it sets 0.
				GamePlayer.Instance.PVEComponent.RepeatCount = (bRepeatEnable == true && bStageRepeat == true) ? 10 : 0;
			}

			// Rebuilds the match setting right before sending, so the latest cards and tactic
			// order go with the request.
			SetMatchSetting();
			SoundEffectManager.Instance.PlayClip("sfx_click_movescene");
			TapjoyManager.TrackTapjoyCustomEventPve(mOpponentTeamId, tactics.Order, tactics.InitialTargetHeroId);
			SendManager.SendPVEIsPossibleStage(mOpponentTeamId);
			SceneManager.Instance.ShowNetLoading(true);
		}
		else
		{
			// When the stage cannot be explored, only the cannot-execute sound plays.
			SoundEffectManager.Instance.PlayClip("sfx_ui_cannot_execute");
		}
	}

	// 팀 편성이 변경된 사항으로 MatchSetting에 변경된 정보를 다시 넣는다
	private void SetMatchSetting()
	{
		MatchSetting matchSetting = MatchSettingUtility.CreatePveSetting(mOpponentTeamId, SelectedCardIdList, tactics.Order);
		GamePlayer.Instance.CurrentMatchSetting = matchSetting;
	}

	private void SetMarathonEventUI(PVEStageTable stage)
	{
		// 진행 중인 마라톤 이벤트가 있다면
		if (GamePlayer.Instance.EventComponent.GetMarathonEventCount() > 0)
		{
			if (marathon == null)
			{
				// Created once and reused on later Init calls.
				marathon = NGUIService.AddChild<MarathonEventUI>(MarathonEventUIPosition, MarathonEventUIPrefab);
			}

			// 일단 첫 번째 마라톤 아이템을 넣는다
			IEnumerable<int> idList = GamePlayer.Instance.EventComponent.GetMarathonEventIdList();
			// Only the first active marathon event is shown.
			int eventId = idList.First();

			// 에너지 === 스테미너로 된 경우임
			marathon.Init(eventId, false, GamePlayer.Instance.PVEComponent.GetExploreConsumeEnergy(stage), 0);
		}
		else
		{
			// 만약 이벤트가 없는 상태라면 강제로 UI를 닫아버린다
			if (marathon != null)
			{
				marathon.gameObject.SetActive(false);
			}
		}
	}
}
