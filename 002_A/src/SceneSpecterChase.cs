/*
 * Drives the stage chase screen. It builds one stage unit under each child of StageUnitPosParent,
 * asks the server for the chase list, and reacts to MessagingSystem messages by refreshing the
 * units, the reset ticket label, the stage reward panel and the enemy panel. Awake attaches the
 * listeners and OnDestroy detaches the same delegates. Player state comes from
 * GamePlayer.Instance.SpecterChaseComponent and stage rows come from SpecterChaseCSVRepository.
 * Each server request goes through SendManager after the net loading indicator is shown, and a
 * received list may offer to resume a stored match through a popup.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using VALMEBEX.GameLogic.Data;
using Assets.GameClient.Script.Base;

public class SceneSpecterChase : SceneBase
{
	[SerializeField] private GameObject FirstTimeTutorialCover;
	[SerializeField] private UILabel ResetTicketRefillTimer;
	[SerializeField] private UILabel ResetTicketCount;
	[SerializeField] private Transform StageUnitPosParent;
	[SerializeField] private UIScrollBar ScrollBar;
	[SerializeField] private SpecterChaseStageClearRewardInfo RewardInfo;
	[SerializeField] private SceneSpecterEnemyInfo EnemyInfo;

	[SerializeField] private GameObject CheatButtonGroup;
	[SerializeField] private GameObject TurnOnCheatButton;
	[SerializeField] private GameObject CheatButtons;

	[SerializeField] private GameObject SpecterChaseStageUnitPrefab;

	/// <summary>
	/// Filled once by BuildStageUnitList in child order. RefreshStageUnitList pairs index i with
	/// the i-th table row after sorting by StageId.
	/// </summary>
	private List<SpecterChaseStageUnit> StageUnitList = new List<SpecterChaseStageUnit>();

	/// <summary>
	/// Holds the match setting from the moment ProcessContinue shows its popup until ContinueStage
	/// uses it or CancelContinue clears it.
	/// </summary>
	private MatchSetting tempMatchSetting;

	/// <summary>
	/// Listeners are attached in Awake, so they exist before Start sends the list request.
	/// </summary>
	private void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof(SpecterChaseStageUnitSelectedMessage), HandleSpecterChaseStageUnitSelectedMessage);
		MessagingSystem.Instance.AttachListener(typeof(SpecterChaseListReceivedMessage), HandleSpecterChaseListReceivedMessage);
		MessagingSystem.Instance.AttachListener(typeof(SpecterChaseResetMessage), HandleSpecterChaseResetMessage);
		MessagingSystem.Instance.AttachListener(typeof(SpecterChaseRewardReceivedMessage), HandleSpecterChaseRewardReceivedMessage);
		MessagingSystem.Instance.AttachListener(typeof(SpecterChaseEnemyInfoShowMessage), HandleSpecterChaseEnemyInfoShowMessage);

		MessagingSystem.Instance.AttachListener(typeof(CheatMessage), HandleCheatMessage);
	}

	protected override void Start()
	{
		InitScene();
		CommonUIManager.Instance.ShowTopAccountPanel();

		SceneManager.Instance.ShowNetLoading(true);
		SendManager.SendSpecterChaseList();

		if (CheatButtonGroup)
		{
			CheatButtonGroup.SetActive(false);
		}

		Init();

		SoundEffectManager.Instance.PlayBGM();

		// A tutorial already in progress is resumed. Otherwise the matched tutorial id is started
		// when it is positive, and with neither nothing happens.
		if (TutorialManager.Instance.GetCurrentTutorialId() > 0)
		{
			TutorialManager.Instance.ProcessTutorial();
		}
		else if (TutorialManager.Instance.GetMatchedTutorialId() > 0)
		{
			TutorialManager.Instance.StartTutorial(TutorialManager.Instance.GetMatchedTutorialId());
		}
	}

	private void OnDestroy()
	{
		// Detaching is skipped when the MessagingSystem singleton is no longer alive, so Instance
		// is not touched then.
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(SpecterChaseStageUnitSelectedMessage), HandleSpecterChaseStageUnitSelectedMessage);
			MessagingSystem.Instance.DetachListener(typeof(SpecterChaseListReceivedMessage), HandleSpecterChaseListReceivedMessage);
			MessagingSystem.Instance.DetachListener(typeof(SpecterChaseResetMessage), HandleSpecterChaseResetMessage);
			MessagingSystem.Instance.DetachListener(typeof(SpecterChaseRewardReceivedMessage), HandleSpecterChaseRewardReceivedMessage);
			MessagingSystem.Instance.DetachListener(typeof(SpecterChaseEnemyInfoShowMessage), HandleSpecterChaseEnemyInfoShowMessage);
			MessagingSystem.Instance.DetachListener(typeof(CheatMessage), HandleCheatMessage);
		}
	}

	/// <summary>
	/// Each handler returns true when the message has the expected type and was used, and false
	/// otherwise. A stage click only updates the reward panel here, because each stage unit handles
	/// its own highlight.
	/// </summary>
	private bool HandleSpecterChaseStageUnitSelectedMessage(BaseMessage msg)
	{
		var message = msg as SpecterChaseStageUnitSelectedMessage;

		if (message != null)
		{
			SetStageInfo(message.StageId);
			return true;
		}

		return false;
	}

	private bool HandleSpecterChaseListReceivedMessage(BaseMessage msg)
	{
		var message = msg as SpecterChaseListReceivedMessage;

		// The tutorial cover follows the server's first-time flag. The units and the ticket label
		// are refreshed before any pending match is offered for continuation.
		if (message != null)
		{
			FirstTimeTutorialCover.SetActive(message.IsFirstTime);
			RefreshStageUnitList();
			SetResetTicketCount();
			ProcessContinue(message.ContinueMatchSetting);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Reset and reward messages carry nothing that is read here. They only re-read player state,
	/// and a reset also hides the first-time cover.
	/// </summary>
	private bool HandleSpecterChaseResetMessage(BaseMessage msg)
	{
		FirstTimeTutorialCover.SetActive(false);
		RefreshStageUnitList();
		SetResetTicketCount();
		return true;
	}

	private bool HandleSpecterChaseRewardReceivedMessage(BaseMessage msg)
	{
		RefreshStageUnitList();
		return true;
	}

	private bool HandleSpecterChaseEnemyInfoShowMessage(BaseMessage msg)
	{
		var message = msg as SpecterChaseEnemyInfoShowMessage;

		if (message != null)
		{
			// Show runs before Init because Init hides the panel again when the slot or the hero
			// does not match.
			EnemyInfo.Show();
			EnemyInfo.Init(message.StageId, message.SlotIndex, message.HeroId);
			return true;
		}

		return false;
	}

	private bool HandleCheatMessage(BaseMessage msg)
	{
		SceneManager.Instance.ShowNetLoading(true);
		SendManager.SendSpecterChaseList();
		return true;
	}

	/// <summary>
	/// Units start locked and both side panels start hidden. Their real states come later from
	/// RefreshStageUnitList.
	/// </summary>
	private void Init()
	{
		BuildStageUnitList();
		SetResetTicketCount();

		RewardInfo.gameObject.SetActive(false);
		EnemyInfo.gameObject.SetActive(false);
	}

	/// <summary>
	/// The ticket label is rewritten on every physics step, so it follows ResetTicketCount without
	/// needing a message.
	/// </summary>
	private void FixedUpdate()
	{
		SetResetTicketCount();
	}

	/// <summary>
	/// Creates one unit per child of StageUnitPosParent, in child order. A child whose instantiated
	/// prefab lacks SpecterChaseStageUnit gets no entry, which shifts the indices of later units.
	/// </summary>
	private void BuildStageUnitList()
	{
		for (var i = 0; i < StageUnitPosParent.childCount; i++)
		{
			var posParent = StageUnitPosParent.GetChild(i);

			if (posParent != null)
			{
				var stageUnit = NGUITools.AddChild(posParent.gameObject, SpecterChaseStageUnitPrefab).GetComponent<SpecterChaseStageUnit>();

				if (stageUnit != null)
				{
					StageUnitList.Add(stageUnit);
					stageUnit.SetStatus(SpecterChaseStageStatus.Locked);
				}
			}
		}
	}

	/// <summary>
	/// Maps the sorted table rows onto units by index, shows opened stages and hides the rest, then
	/// selects one stage and scrolls to it. While EnemyGroupId is 0 it does nothing, so the units
	/// keep their built locked state.
	/// </summary>
	private void RefreshStageUnitList()
	{
		if (GamePlayer.Instance.SpecterChaseComponent.EnemyGroupId == 0)
		{
			return;
		}

		var ids = SpecterChaseCSVRepository.Instance.Ids;
		var currentStage = GamePlayer.Instance.SpecterChaseComponent.GetCurrentStage();
		var tableList = new List<SpecterChaseTable>();

		foreach (var id in ids)
		{
			var table = SpecterChaseCSVRepository.Instance.Find(id);

			if (table != null)
			{
				tableList.Add(table);
			}
		}

		// Sorting makes unit i show the i-th lowest StageId, whatever order the repository
		// returns.
		tableList.Sort((SpecterChaseTable a, SpecterChaseTable b) =>
		{
			return a.StageId.CompareTo(b.StageId);
		});

		var currentIndex = int.MinValue;
		var rewardIndex = int.MinValue;

		for (var i = 0; i < StageUnitList.Count; i++)
		{
			var table = (tableList.Count > i) ? tableList[i] : null;
			var stageUnit = StageUnitList[i];

			// A unit is hidden when it is past the number of rows, or when its row has IsOpened at
			// 0 or below.
			if (tableList.Count > i && table.IsOpened > 0)
			{
				var stageId = table.StageId;
				// With currentStage 0 the first unit counts as current; otherwise the unit whose
				// StageId equals currentStage does. Lower ids are passed as completed, so
				// currentStage 3 marks stages 1 and 2 as completed.
				var isCurrent = (currentStage == 0) ? 
					(i == 0) : (stageId == currentStage);
				var isRewardAvailable = GamePlayer.Instance.SpecterChaseComponent.IsStageRewardAvailable(stageId);

				stageUnit.gameObject.SetActive(true);
				stageUnit.Init(stageId, GamePlayer.Instance.SpecterChaseComponent.IsBossStage(table.StageId),
					isCurrent, (stageId < currentStage), isRewardAvailable);

				if (isCurrent)
				{
					currentIndex = i;
				}

				// Because i only rises, this keeps the last unit with a claimable reward. Rewards
				// at indices 1 and 4 give 4.
				if (isRewardAvailable && rewardIndex < i)
				{
					rewardIndex = i;
				}
			}
			else
			{
				stageUnit.gameObject.SetActive(false);
			}
		}

		// Without any claimable reward, the current stage is selected instead. If neither was
		// found, no unit is selected.
		if (rewardIndex < 0)
		{
			rewardIndex = currentIndex;
		}

		if (rewardIndex < 0)
		{
			return;
		}

		// Only this unit is marked here. Init above already cleared the selection on each shown
		// unit.
		StageUnitList[rewardIndex].SetSelected(true);
		SetStageInfo(tableList[rewardIndex].StageId);

		// A higher index moves the scroll bar toward 0. Index 4 with 10 ids gives 1 - 0.4 = 0.6,
		// and index 0 gives 1.
		ScrollBar.value = 1f - ((float)rewardIndex / (float)ids.Count);
	}

	/// <summary>
	/// A non-null setting means an unfinished match. The popup calls ContinueStage or
	/// CancelContinue by method name, so renaming either method breaks the popup buttons.
	/// </summary>
	private void ProcessContinue(MatchSetting setting)
	{
		if (setting != null)
		{
			tempMatchSetting = setting;
			SceneManager.Instance.ShowOkCancelPopup(28004, new EventDelegate(this, "ContinueStage"), new EventDelegate(this, "CancelContinue"));
		}
	}

	/// <summary>
	/// Copies the current stage and the stored match setting onto GamePlayer before switching to
	/// the battle scene.
	/// </summary>
	private void ContinueStage()
	{
		GamePlayer.Instance.selectedStage = GamePlayer.Instance.SpecterChaseComponent.GetCurrentStage();
		GamePlayer.Instance.CurrentMatchSetting = tempMatchSetting;

		SceneManager.Instance.ChangeScene("SceneBattleChase");
	}

	/// <summary>
	/// Clears the stored setting and sends the rebirth cancel request.
	/// </summary>
	private void CancelContinue()
	{
		tempMatchSetting = null;

		SendManager.SendSpecterChaseRebirthCancel();
	}

	private void SetResetTicketCount()
	{
		var count = GamePlayer.Instance.SpecterChaseComponent.ResetTicketCount;

		ResetTicketCount.text = count.ToString();
	}

	/// <summary>
	/// isLocked is true for a stage that is neither cleared nor current. The panel is left
	/// untouched while EnemyGroupId is 0, and a missing table row makes RewardInfo hide itself.
	/// </summary>
	private void SetStageInfo(int stageId)
	{
		var table = SpecterChaseCSVRepository.Instance.Find(stageId);
		var isCompleted = GamePlayer.Instance.SpecterChaseComponent.IsStageCleared(stageId);
		var isRewardAvailable = GamePlayer.Instance.SpecterChaseComponent.IsStageRewardAvailable(stageId);
		var isCurrent = GamePlayer.Instance.SpecterChaseComponent.IsCurrentStage(stageId);

		if (GamePlayer.Instance.SpecterChaseComponent.EnemyGroupId != 0)
		{
			RewardInfo.gameObject.SetActive(true);
			RewardInfo.Init(table, !isCompleted && !isCurrent, isCompleted, isRewardAvailable);
		}
	}

	public void OnClickTurnOnCheats()
	{
		TurnOnCheatButton.SetActive(false);
		CheatButtons.SetActive(true);
	}

	/// <summary>
	/// With no tickets only a notice popup appears. Otherwise confirmation is skipped when the
	/// current stage has no enemies, or when it is cleared with no reward left to claim. The popup
	/// reaches ConfirmReset by method name.
	/// </summary>
	public void OnClickReset()
	{
		if (GamePlayer.Instance.SpecterChaseComponent.ResetTicketCount <= 0)
		{
			SceneManager.Instance.ShowConfirmPopup(28001, string.Empty, string.Empty);
		}
		else
		{
			var needConfirm = true;
			var currentStage = GamePlayer.Instance.SpecterChaseComponent.GetCurrentStage();

			if (GamePlayer.Instance.SpecterChaseComponent.GetStageEnemyList(currentStage).Count <= 0)
			{
				needConfirm = false;
			}

			if (GamePlayer.Instance.SpecterChaseComponent.IsStageCleared(currentStage) &&
				!GamePlayer.Instance.SpecterChaseComponent.IsStageRewardAvailable(currentStage))
			{
				needConfirm = false;
			}

			if (needConfirm)
			{
				SceneManager.Instance.ShowOkCancelPopup(28003, new EventDelegate(this, "ConfirmReset"));
			}
			else
			{
				ConfirmReset();
			}
		}
	}

	/// <summary>
	/// Cheat commands go to the server as text. The stage-clear command below targets the current
	/// stage id.
	/// </summary>
	public void OnClickCheatTicket()
	{
		SceneManager.Instance.ShowNetLoading(true);
		SendManager.SendCheat("TOWN SPECTER_RESET_TICKET 1");
	}

	public void OnClickCheatClear()
	{
		SceneManager.Instance.ShowNetLoading(true);

		var stageId = GamePlayer.Instance.SpecterChaseComponent.GetCurrentStage();

		SendManager.SendCheat("SPECTER STAGE_CLEAR " + stageId);
	}

	/// <summary>
	/// Switches to SceneMain right after sending, without waiting for a reply.
	/// </summary>
	public void OnClickCheatInit()
	{
		SceneManager.Instance.ShowNetLoading(true);
		SendManager.SendCheat("SPECTER RESET_ALL");
		SceneManager.Instance.ChangeScene("SceneMain");
	}

	private void ConfirmReset()
	{
		SceneManager.Instance.ShowNetLoading(true);
		SendManager.SendSpecterChaseReset();
	}
}
