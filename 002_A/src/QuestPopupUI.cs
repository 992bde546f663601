/*
 * Drives a full-screen quest list popup, with one list row per entry in the player's quest mission
 * dictionary, keyed by quest id. Each time the panel is enabled it either rebuilds every row or
 * refreshes the existing rows, then initialises the attached progress panel. Quest update and
 * reposition messages lead to RefreshAndRepositionList, which refreshes the rows, marks the
 * current quest as selected and re-lays out the table one frame later. Quest reward messages play
 * a received-items cutscene. A current quest id of 0 hides the popup instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class QuestPopupUI : PanelBase
{
	[SerializeField]
	UIScrollView	ListScroll;
	[SerializeField]
	UITable			ListTable;

	[SerializeField]
	GameObject		QuestUnitPref;

	[SerializeField]
	QuestProgressUI	ProgressUI;

	/// <summary>
	/// Maps quest id to its row; CreateList and RefreshAndRepositionList share it, and InitList
	/// compares its size with the quest dictionary to decide whether to rebuild.
	/// </summary>
	Dictionary<int, QuestListUnitNew>	QuestUnitList	= new Dictionary<int, QuestListUnitNew>();

	private void Awake() 
	{
		panelType = PanelType.FullScreen;

		// Listeners are attached in Awake and detached in OnDestroy, so they stay active while the
		// panel is disabled.
		MessagingSystem.Instance.AttachListener(typeof(QuestListRepositionMessage), HandleQuestListRepositionMessage);
		MessagingSystem.Instance.AttachListener(typeof(QuestRewardMessage), HandleQuestRewardMessage);
		MessagingSystem.Instance.AttachListener(typeof(QuestUpdateMessage), HandleQuestUpdateMessage);		
	}

	private void OnDestroy()
	{
		// During shutdown the messaging singleton may already be gone, so detaching is skipped
		// rather than recreating or touching it.
		if (MessagingSystem.IsAlive) 
		{
			MessagingSystem.Instance.DetachListener(typeof(QuestListRepositionMessage), HandleQuestListRepositionMessage);
			MessagingSystem.Instance.DetachListener(typeof(QuestRewardMessage), HandleQuestRewardMessage);
			MessagingSystem.Instance.DetachListener(typeof(QuestUpdateMessage), HandleQuestUpdateMessage);
		}
	}

	/// <summary>
	/// Each handler returns true only when the message has the expected type; the update handler
	/// returns true without checking.
	/// </summary>
	bool HandleQuestListRepositionMessage(BaseMessage msg)
	{
		QuestListRepositionMessage data = msg as QuestListRepositionMessage;
		if(data != null)
		{
			RefreshAndRepositionList(data.mSelected);
			return true;
		}
		return false;
	}

	bool HandleQuestRewardMessage(BaseMessage msg)
	{
		QuestRewardMessage data = msg as QuestRewardMessage;
		if(data != null)
		{
			SceneManager.Instance.ShowReceivedObjectsCutscenes(data.RewardList, 19002, string.Empty, false);
			return true;
		}
		return false;
	}

	bool HandleQuestUpdateMessage(BaseMessage msg)
	{
		RefreshAndRepositionList(GamePlayer.Instance.MissionComponent.CurrentQuestId);
		return true;
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		InitList();
		ProgressUI.Init();
	}

	//====================================================
	//	Quest Init
	//====================================================
	void InitList()
	{
		int	count	= GamePlayer.Instance.MissionComponent.QuestMissionDic.Count;

		// A changed quest count is the only trigger for a rebuild; with an equal count the
		// existing rows are reused even if their ids differ.
		if(count != QuestUnitList.Count)
		{
			CreateList();
		}
		else
		{
			RefreshAndRepositionList(GamePlayer.Instance.MissionComponent.CurrentQuestId);
		}

	}

	void CreateList()
	{
		// Old rows are destroyed and the map cleared first, so every row in the map belongs to the
		// current build.
		NGUIService.DestroyAllChildUI(ListTable.transform);
		QuestUnitList.Clear();

		ListTable.gameObject.SetActive(false);

		Transform	selectItem	= null;	
		List<int>	keyList		= new List<int>(GamePlayer.Instance.MissionComponent.QuestMissionDic.Keys);
		int			questId		= GamePlayer.Instance.MissionComponent.CurrentQuestId;

		// Keys come from a dictionary, so Add below cannot meet a duplicate. A prefab instance
		// without a QuestListUnitNew stays as a child but is not tracked.
		for(int i=0; i<keyList.Count; ++i)
		{
			//====================================================
			//	Create
			//====================================================
			GameObject		unit		= NGUITools.AddChild(ListTable.gameObject, QuestUnitPref);
			QuestListUnitNew	unitObj		= unit.GetComponent<QuestListUnitNew>();

			if(unitObj)
			{
				//====================================================
				//	Init
				//====================================================
				unitObj.Init(keyList[i]);

				unitObj.SetSelected(questId == keyList[i]);

				if(questId == keyList[i])
				{
					// Stays null when no key matches the current quest; SetScrollPos then leaves
					// the scroll position alone.
					selectItem = unitObj.transform;
				}

				QuestUnitList.Add(keyList[i], unitObj);
			}
		}

		ListTable.gameObject.SetActive(true);

		// Both coroutines start in the same frame. Reposition lays out the table at the first end
		// of frame, and SetScrollPos waits a second end of frame so the row positions it reads are
		// already laid out.
		StartCoroutine(Reposition(true));
		StartCoroutine(SetScrollPos(selectItem));
	}

	public void RefreshAndRepositionList(int questId)
	{
		// Id 0 means there is no current quest, so the popup closes and the review step is
		// requested.
		if(questId != 0)
		{
			foreach(KeyValuePair<int, QuestListUnitNew> obj in QuestUnitList)
			{
				obj.Value.Refresh();
			}

			if(QuestUnitList.ContainsKey(questId))
			{
				QuestUnitList[questId].SetSelected(true);
			}

			// StartCoroutine cannot run on an inactive object, so the re-layout is skipped while
			// the panel is hidden.
			if(gameObject.activeSelf)
			{
				StartCoroutine(Reposition(false));
			}
		}
		else
		{
			gameObject.SetActive(false);
			GamePlayer.Instance.MissionComponent.SetShowReview();
		}
	}

	IEnumerator Reposition(bool bResetScrollViewPos)
	{
		yield return new WaitForEndOfFrame();

		ListTable.Reposition();

		if(bResetScrollViewPos)	ListScroll.ResetPosition();
	}

	IEnumerator SetScrollPos(Transform target)
	{
		yield return new WaitForEndOfFrame();

		yield return new WaitForEndOfFrame();

		if(target == null)	yield break;

		UIWidget	targetWidget			= target.GetComponent<UIWidget>();
		Vector3		fitValue				= new Vector3(0.0f, targetWidget.height / 2, 0.0f);		
		// The view moves by the row's position plus half its height, and clipOffset moves by the
		// opposite amount, keeping the clip region in place. Example: a row at y = -300 with
		// height 100 gives a fit of 50, the view y rises by 250, and clipOffset.y falls by 250.
		ListScroll.transform.localPosition	= ListScroll.transform.localPosition - target.localPosition - fitValue;
		Vector4		posLimit				= ListScroll.panel.clipOffset;
		posLimit.y							+= target.transform.localPosition.y + fitValue.y;
		ListScroll.panel.clipOffset			= posLimit;
	}
}
