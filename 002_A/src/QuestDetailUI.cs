/*
 * Fills the detail panel for the quest selected in the quest list: chapter, title, progress, goal,
 * description, a rewarded marker, reward icons with name and grade stars, and the action buttons.
 * A QuestSelectMessage sets QuestId and its MissionTable row and then refreshes; enabling the
 * panel refreshes with whatever quest was last set. Refresh needs both the table row and the
 * player's MissionInfo, and otherwise leaves every widget as it was. The shortcut button hands off
 * to TutorialManager, and the reward button sends a reward request through SendManager.
 */
using VALMEBEX.GameLogic.Data;
using System.Collections.Generic;
using UnityEngine;

public class QuestDetailUI : MonoBehaviour
{
	[SerializeField]
	private UILabel Chapter;

	[SerializeField]
	private UILabel Title;

	[SerializeField]
	private UILabel Progress;

	[SerializeField]
	private UILabel Goal;

	[SerializeField]
	private UILabel Description;

	[SerializeField]
	private GameObject Rewarded;

	[SerializeField]
	private UIGrid RewardGrid;

	[SerializeField]
	private UILabel RewardItemName;

	[SerializeField]
	private GameObject[] RewardGradeStars;

	[SerializeField]
	private GameObject ButtonShorcut;

	[SerializeField]
	private GameObject ButtonGetReward;

	[SerializeField]
	private GameObject ButtonRewarded;

	[SerializeField]
	private string RewardIconPref = "Prefab/UI/Scene/SceneCommon/Item/ItemIcon80";

	/// <summary>
	/// Pool of reward icon objects; it only grows, and unused entries are hidden instead of
	/// destroyed.
	/// </summary>
	private List<Transform> IconList = new List<Transform>();

	/// <summary>
	/// Defaults to 0 until a selection message arrives.
	/// </summary>
	private int QuestId
	{
        get;
		set;
	}

	private MissionTable MissionTable
	{
        get;
		set;
	}

	private void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof(QuestSelectMessage), new MessageHandlerDelegate(this.HandleQuestSelectMessage));
	}

	private void OnDestroy()
	{
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(QuestSelectMessage), new MessageHandlerDelegate(this.HandleQuestSelectMessage));
		}
	}

	private bool HandleQuestSelectMessage(BaseMessage msg)
	{
        // Any non-selection message is ignored, but true is still returned.
        if (msg is QuestSelectMessage)
		{
			SetQuestId(( ( QuestSelectMessage )msg).SelectedQuestId);
		}
		return true;
	}

	private void OnEnable()
	{
		this.Refresh();
	}

	private void SetQuestId(int questId)
	{
        QuestId = questId;
		this.MissionTable = MissionCSVRepository.Instance.Find(QuestId);
		this.Refresh();
	}

	private void Refresh()
	{
        MissionInfo missionInfo;
        // A missing entry leaves missionInfo null, which stops the refresh below.
        GamePlayer.Instance.MissionComponent.QuestMissionDic.TryGetValue(QuestId, out missionInfo);
		if (this.MissionTable == null || missionInfo == null)
		{
			return;
		}
		// All setters below rely on MissionTable and missionInfo being non-null, which the check
		// above ensures.
		this.SetChapter();
		this.SetTitle();
		this.SetProgress(missionInfo);
		this.SetGoal();
		this.SetDescription();
		this.SetRewarded(missionInfo);
		this.SetRewardList();
		this.SetButtons(missionInfo);
	}

	private void SetChapter()
	{
		this.Chapter.text = string.Format(GameData.UITextRepository.Instance.GetText(70112), (this.MissionTable == null) ? 0 : this.MissionTable.SortingOrder);
	}

	private void SetTitle()
	{
		this.Title.text = ((this.MissionTable == null) ? string.Empty : this.MissionTable.Title);
	}

	private void SetProgress(MissionInfo info)
	{
		int goalCount = this.MissionTable.GoalCount;
		int num;
		// A completed quest counts as having reached its goal, whatever its stored count.
		if (info.IsCompleted)
		{
			num = goalCount ;
		}
		else
		{
			num = info.Count;
		}
		int num2 = num;
		// Progress text is cleared once the quest is rewarded or the goal is reached. For example,
		// goal 10 with count 4 fills text 70203 with 4 and 10.
		if (info.IsReward || num2 >= goalCount)
		{
			this.Progress.text = string.Empty;
		}
		else
		{
			this.Progress.text = string.Format(GameData.UITextRepository.Instance.GetText(70203), num2, goalCount);
		}
	}

	private void SetGoal()
	{
		this.Goal.text = string.Format(GameData.UITextRepository.Instance.GetText(70115), this.MissionTable.QuestGoal);
	}

	private void SetDescription()
	{
		this.Description.text = this.MissionTable.Description;
	}

	private void SetRewarded(MissionInfo info)
	{
		int goalCount = this.MissionTable.GoalCount;
		int num;
		if (info.IsCompleted)
		{
			num = goalCount ;
		}
		else
		{
			num = info.Count;
		}
		int num2 = num;
		// Uses the same condition that clears the progress text, so exactly one of the two is
		// visible.
		this.Rewarded.SetActive(info.IsReward || num2 >= goalCount);
	}

	private void SetRewardList()
	{
		// Icons are instantiated only for rewards beyond the current pool, e.g. a pool of 3 and 5
		// rewards adds 2.
		if (this.IconList.Count < this.MissionTable.RewardList.Count)
		{
			GameObject original = ResourceWrapper.Load<GameObject>(this.RewardIconPref);
			for (int i = this.IconList.Count; i < this.MissionTable.RewardList.Count; i++)
			{
				GameObject gameObject = NGUITools.AddChild(this.RewardGrid.gameObject, original);
				this.IconList.Add(gameObject.transform);
			}
		}
		if (this.MissionTable.RewardList.Count > 0)
		{
			// Only the first reward supplies the name and stars; if its lookup fails, they keep
			// their previous values.
			CommonItemObject commonItemObject = this.MissionTable.RewardList[0];
			if (commonItemObject != null)
			{
				if (commonItemObject.Kind == 6)
				{
					ItemData itemData = ItemDataRepository.Instance.Find(commonItemObject.ObjectId);
					if (itemData != null)
					{
						this.RewardItemName.text = itemData.LocalEquipName;
						for (int i = 0; i < this.RewardGradeStars.Length; i++)
						{
							// Star i is on when i is below the grade, e.g. grade 3 with five stars
							// turns on the first three.
							this.RewardGradeStars[i].SetActive(i < (int)itemData.Grade);
						}
					}
				}
				else if (commonItemObject.Kind == 1)
				{
					HeroClientCSV heroData = HeroClientCSVRepository.Instance.Find(commonItemObject.ObjectId);
					if (heroData != null)
					{
						this.RewardItemName.text = heroData.localname;
						for (int i = 0; i < this.RewardGradeStars.Length; i++)
						{
							this.RewardGradeStars[i].SetActive(i < heroData.default_grade);
						}
					}
				}
				else
				{
					CommonObjectTableCSV commonObjectData = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find((int) commonItemObject.Kind, commonItemObject.ObjectId);
					if (commonObjectData != null)
					{
						// Kind 2 rewards show a name but no stars at all.
						bool bHorizontalGrade = commonItemObject.Kind == 2;
						this.RewardItemName.text = commonObjectData.Name;
						for (int j = 0; j < this.RewardGradeStars.Length; j++)
						{
							this.RewardGradeStars[j].SetActive(!bHorizontalGrade && j < commonObjectData.Grade);
						}
					}
				}
			}
		}
		// After the growth step the pool is at least as long as the reward list, so this walks the
		// whole pool. It shows and fills the first RewardList.Count icons and hides the rest; e.g.
		// a pool of 3 with 1 reward shows 1 icon and hides 2.
		for (int i = Mathf.Max(this.IconList.Count, this.MissionTable.RewardList.Count), j = 0; j < i; j++)
		{
			if (j < this.MissionTable.RewardList.Count)
			{
				this.IconList[j].gameObject.SetActive(true);
                // Each shown icon is refilled and gets a tooltip handler for its reward on every
                // refresh.
                NGUIService.SetCommonIcon(this.IconList[j], this.MissionTable.RewardList[j]);
                ItemIconUI itemIcon = this.IconList[j].GetComponent<ItemIconUI>();
				itemIcon.AddTooltipHandler(this.MissionTable.RewardList[j]);
			}
			else
			{
				this.IconList[j].gameObject.SetActive(false);
			}
		}
		// Repositions the grid after icons are toggled so the visible icons are laid out.
		this.RewardGrid.Reposition();
	}

	private void SetButtons(MissionInfo info)
	{
        // The shortcut appears only for the player's current quest while it is unfinished.
        this.ButtonShorcut.SetActive(QuestId == GamePlayer.Instance.MissionComponent.CurrentQuestId && info != null && !info.IsCompleted);
		// The claim button appears only for a completed quest that has not been rewarded, and the
		// rewarded button only after the reward.
		this.ButtonGetReward.SetActive(info != null && info.IsCompleted && !info.IsReward);
		this.ButtonRewarded.SetActive(info != null && info.IsReward);
	}

	public void OnButtonShortcut()
	{
		// Does nothing while a tutorial is already running or no quest is loaded.
		if (this.MissionTable == null || TutorialManager.Instance.GetCurrentTutorialId() > 0)
		{
			return;
		}
		// The parent is hidden only when it is a QuestPopupUI, so the tutorial can run without the
		// popup over it.
		if (base.transform.parent.GetComponent<QuestPopupUI>() != null)
		{
			base.transform.parent.gameObject.SetActive(false);
		}
		string empty = string.Empty;
		// The out string receives a reason when the requirements fail, and it is shown in place of
		// the fixed fallback text when not empty.
		if (TutorialManager.Instance.CheckCustomRequirements(this.MissionTable.TutorialId, out empty))
		{
			TutorialManager.Instance.SetCurrentTutorialId(this.MissionTable.TutorialId);
			TutorialManager.Instance.ProcessTutorial();
		}
		else
		{
			SceneManager.Instance.ShowConfirmPopup("가이드 퀘스트", (!string.IsNullOrEmpty(empty)) ? empty : "조건을 만족하지 못했습니다.\n완료 조건을 다시 한 번 확인해 보세요.", null, string.Empty, null, Assets.GameClient.Script.Base.CurrencyType.CURRENCY_NONE, 0, null, false, false);
		}
	}

	public void OnButtonGetReward()
	{
		CommonItemObject commonItemObject;
        // If the rewards cannot be received, the out parameter gives the item shown in the error
        // message and no request is sent.
        if (GamePlayer.Instance.CanReceiveItemList(MissionTable.RewardList, false, out commonItemObject))
		{
			// The loading indicator is shown before the reward request is sent.
			SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
			SendManager.SendMissionQuestReward(QuestId);
		}
		else
		{
			SceneManager.Instance.ShowCommonItemReceiveErrorMessage(commonItemObject);
		}
	}
}
