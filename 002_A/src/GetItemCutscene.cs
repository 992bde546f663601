/*
 * Plays a reward cutscene with a title, one icon per item, lines of text and a closing text, each
 * revealed on its own timer. The public ShowGetItemCutscene resolves a message box record, falling
 * back to id 10005, and formats its contents with the argument. The private overload then either
 * hides the cutscene and advances a waiting tutorial step when there are no items, or shows the
 * title, stores the list and text, hides the icons and schedules a sound. OnPreItemAniFinished
 * starts all the timed reveals. OnTouchToFinish is ignored until the last delay has passed.
 */
using System.Collections;
using System.Collections.Generic;
using VALMEBEX.GameLogic;
using UnityEngine;

public class GetItemCutscene : CutsceneBase
{
	[SerializeField]
	private UILabel TitleLabel = null;
	[SerializeField]
	private UILabel TitleLabelSubFX = null;

	[SerializeField]
	private UILabel[] TextListLabels = null;

	[SerializeField]
	private GameObject EndText = null;

	[SerializeField]
	private UIGrid ItemGrid = null;
	[SerializeField]
	private GameObject GetItemCutsceneIconPrefab = null;

	[SerializeField]
	private Animator CutsceneAnimator = null;
	[SerializeField]
	private GameObject[] ObjectListToHideOnDisable = null; // 종료시 비활성화
	[SerializeField]
	private GameObject[] TweenerObjectListToResetOnDisable = null; // 종료시 트위너 리셋

	[SerializeField]
	private float SoundDelayOnStart = 1.0f;

	/// <summary>
	/// Stored by ShowGetItemCutscene and read later by OnPreItemAniFinished.
	/// </summary>
	private List<CommonObjectInfo> ItemList = null;
	private string StrText = string.Empty;
	/// <summary>
	/// Base offset added to every reveal delay.
	/// </summary>
	private float InitialDelayForAniEnd = 0.0f;
	/// <summary>
	/// Seconds between successive reveals. With a 0 offset, 3 items and 2 labels, the icons appear
	/// at 0, 0.3 and 0.6 s, the labels at 0.9 and 1.2 s, and the end text and touch readiness come
	/// at 1.5 s.
	/// </summary>
	private float ItemIconDisplayInterval = 0.3f;
	/// <summary>
	/// Reset to false on every show and set to true only by SetEventTriggerEnabled; it gates
	/// OnTouchToFinish.
	/// </summary>
	private bool ReadyToFinish = false;

	public void ShowGetItemCutscene(int messageboxId, string messageArg, List<CommonObjectInfo> itemList)
	{
		MessageBoxCSV messageCSV = GameData.MessageBoxRepository.Instance.Find(messageboxId);
		if (messageCSV == null)
		{
			messageCSV = GameData.MessageBoxRepository.Instance.Find(10005);
		}

		// Contents is used as a format string, with messageArg as argument {0}.
		ShowGetItemCutscene(messageCSV.Title, string.Format(messageCSV.Contents, messageArg), itemList);
	}

	private void ShowGetItemCutscene(string strTitle, string strText, List<CommonObjectInfo> itemList)
	{
		ReadyToFinish = false;

		// A null or empty list shows nothing, but a tutorial step waiting on this cutscene is
		// still advanced.
		if (itemList == null || itemList.Count <= 0)
		{
			// GameObject에 Animation 있으므로 비활성화 호출 가능
			gameObject.SetActive(false);

			if (TutorialManager.Instance.GetCurrentStep() != null &&
				TutorialManager.Instance.GetCurrentStep().type == Assets.GameClient.Script.Data.TutorialStepType.wait_reward_cutscene)
			{
				TutorialManager.Instance.AdvanceStep(false);
			}
		}
		else
		{
			gameObject.SetActive(true);

			SetTitle(strTitle);

			this.ItemList = itemList;
			this.StrText = strText;

			// Passing null hides every existing icon cell; the cells are filled later from
			// OnPreItemAniFinished.
			SetItemIconList(null);

			StartCoroutine(PlaySound(SoundDelayOnStart));
		}
	}

	IEnumerator PlaySound(float delay)
	{
		yield return new WaitForSeconds(delay);
		SoundEffectManager.Instance.PlayClip("sfx_reward_public", true);
	}

	private void SetTitle(string strTitle)
	{
		TitleLabel.text = strTitle;
		TitleLabelSubFX.text = strTitle;
	}

	private void SetTextList(string strText, int itemCount)
	{
		// Each line of the text feeds one label; null or empty text blanks every label.
		string[] strTextList = string.IsNullOrEmpty(strText) ? null : strText.Split('\n');

		SetTextList(strTextList, itemCount);
	}

	private void SetTextList(string[] strTextList, int itemCount)
	{
		for (int i = 0; i < TextListLabels.Length; i++)
		{
			if (TextListLabels[i] == null)
			{
				continue;
			}

			// Labels beyond the number of lines get an empty string.
			TextListLabels[i].text = strTextList != null && i < strTextList.Length ? strTextList[i] : string.Empty;

			// Label i appears after itemCount + i intervals, so every label follows all the icons.
			StartCoroutine(GameObjectService.SetActiveGameObject(TextListLabels[i].gameObject, InitialDelayForAniEnd + ItemIconDisplayInterval * (itemCount + i)));
		}
	}

	private void ShowEndText(int itemCount)
	{
		if (EndText == null)
		{
			return;
		}

		// Uses the same delay as SetEventTriggerEnabled, so the end text appears when touch
		// becomes accepted.
		StartCoroutine(GameObjectService.SetActiveGameObject(EndText.gameObject, InitialDelayForAniEnd + ItemIconDisplayInterval * (itemCount + TextListLabels.Length)));
	}

	private void SetItemIconList(List<CommonObjectInfo> itemList)
	{
		if (ItemGrid == null)
		{
			return;
		}

		// The grid only grows: surplus cells are never destroyed, and the loop below hides them.
		if (itemList != null && ItemGrid.transform.childCount < itemList.Count)
		{
			// ei is fixed before the loop as the number of missing cells; with 2 children and 5
			// items, 3 are added.
			for (int i = 0, ei = itemList.Count - ItemGrid.transform.childCount; i < ei; i++)
			{
				NGUITools.AddChild(ItemGrid.gameObject, GetItemCutsceneIconPrefab);
			}
		}

		for (int i = 0; i < ItemGrid.transform.childCount; i++)
		{
			GameObject gameObject = ItemGrid.transform.GetChild(i).gameObject;

			if (itemList != null && i < itemList.Count)
			{
				gameObject.SetActive(true);
				// Icon i is revealed after i intervals.
				GetItemCutsceneIcon.SetItemCutsceneIcon(gameObject, itemList[i], InitialDelayForAniEnd + i * ItemIconDisplayInterval);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}

		// Lays out the grid again after cells are shown or hidden.
		ItemGrid.Reposition();
	}

	IEnumerator SetEventTriggerEnabled(int itemCount)
	{
		yield return new WaitForSeconds(InitialDelayForAniEnd + ItemIconDisplayInterval * (itemCount + TextListLabels.Length));

		ReadyToFinish = true;
		yield return true;
	}

	public override void OnTouchToFinish()
	{
		// Touches that arrive before the reveal timers finish are dropped.
		if (ReadyToFinish == false)
		{
			return;
		}

		if (ObjectListToHideOnDisable != null)
		{
			for (int i = 0; i < ObjectListToHideOnDisable.Length; i++)
			{
				if (ObjectListToHideOnDisable[i] == null)
				{
					continue;
				}

				ObjectListToHideOnDisable[i].SetActive(false);
			}
		}

		// reset tweens
		if (TweenerObjectListToResetOnDisable != null)
		{
			for (int i = 0; i < TweenerObjectListToResetOnDisable.Length; i++)
			{
				NGUIService.ResetTweens(TweenerObjectListToResetOnDisable[i]);
			}
		}

		MessagingSystem.Instance.TriggerMessage(new SceneMainPopupMessage());

		base.OnTouchToFinish();

		// The same tutorial step type check as in the empty-list path, run after the base finish.
		if (TutorialManager.Instance.GetCurrentStep() != null &&
				TutorialManager.Instance.GetCurrentStep().type == Assets.GameClient.Script.Data.TutorialStepType.wait_reward_cutscene)
		{
			TutorialManager.Instance.AdvanceStep(false);
		}

		GamePlayer.Instance.MissionComponent.CheckAndShowQuestCompletePopup();
	}
	
	public void OnPreItemAniFinished()
	{
		// A missing list counts as zero items, so the text timers start right at the offset.
		int itemCount = ItemList == null ? 0 : ItemList.Count;

		SetTextList(StrText, itemCount);
		ShowEndText(itemCount);

		StartCoroutine(SetEventTriggerEnabled(itemCount));

		// Runs after the text timers are started; all delays count from this call.
		SetItemIconList(ItemList);
	}
}
