/*
 * Drives one row of the quest list and defines QuestSelectMessage, which it sends when the row
 * becomes the active toggle, for QuestDetailUI to load that quest. Init stores the quest id and
 * refreshes the row from the player's MissionInfo and the table row. Refresh sets the object's
 * name, lock and completed markers, chapter and title text, and whether the collider accepts
 * touches. Selection state comes from the UIToggle on the same object; SetSelected and OnTouch
 * both switch the label colours and outline width between the on and off styles.
 */
using UnityEngine;

internal class QuestSelectMessage : BaseMessage
{
	public QuestSelectMessage(int questId)
	{
		// Carries the quest id from the touched list row to listeners such as QuestDetailUI.
		this.SelectedQuestId = questId;
	}

	public int SelectedQuestId
	{
        get;
		set;
	}
}

public class QuestListUnitNew : MonoBehaviour
{
	[SerializeField]
	private GameObject Lock;

	[SerializeField]
	private GameObject Completed;

	[SerializeField]
	private GameObject Selected;

	[SerializeField]
	private UILabel ChapterLabel;

	[SerializeField]
	private UILabel QuestTitle;

	[SerializeField]
	private Color32 ChapterLabel_Off;

	[SerializeField]
	private Color32 ChapterLabel_Off_Outline;

	[SerializeField]
	private Color32 ChapterLabel_On;

	[SerializeField]
	private Color32 ChapterLabel_On_Outline;

	[SerializeField]
	private Color32 QuestTitle_Off;

	[SerializeField]
	private Color32 QuestTitle_Off_Outline;

	[SerializeField]
	private Color32 QuestTitle_On;

	[SerializeField]
	private Color32 QuestTitle_On_Outline;

	private int QuestId
	{
        get;
		set;
	}

    public void Init(int questId)
	{
        this.QuestId = questId;
		this.Refresh();
	}

	public void Refresh()
	{
        // Read with the indexer instead of TryGetValue, so the id is expected to be present.
        MissionInfo info = GamePlayer.Instance.MissionComponent.QuestMissionDic[QuestId];
        MissionTable table = MissionCSVRepository.Instance.Find(this.QuestId);
		if (info == null || table == null)
		{
			return;
		}
		// Zero-padding to three digits makes name order follow sort order up to 999, e.g. order 7
		// gives "QuestOrder_007".
		base.name = string.Format("QuestOrder_{0}", table.SortingOrder.ToString("D3"));
		// A row is locked unless its quest is completed or is the current quest.
		this.Lock.SetActive(!info.IsCompleted && !(GamePlayer.Instance.MissionComponent.CurrentQuestId == this.QuestId));
		// The completed mark needs both completion and a claimed reward; a completed but unclaimed
		// quest shows neither lock nor mark.
		this.Completed.SetActive(info.IsCompleted && info.IsReward);
		this.SetTitle(table);
		this.SetChapterLabel(info, table);
		this.SetCollider(table);
	}

	public void SetSelected(bool bSelected)
	{
		UIToggle component = base.gameObject.GetComponent<UIToggle>();
		// Sets the toggle value directly and updates both label styles to match.
		component.value = bSelected;
		this.SetChapterLabelEffect(bSelected);
		this.SetTitleLabelEffect(bSelected);
	}

	private void SetChapterLabel(MissionInfo info, MissionTable table)
	{
		string text = string.Empty;
		// The current quest gets the 70113 suffix, a completed one gets 70114, and any other quest
		// gets none.
		if (info.MissionId == GamePlayer.Instance.MissionComponent.CurrentQuestId)
		{
			text = GameData.UITextRepository.Instance.GetText(70113);
		}
		else
		{
			text = (info.IsCompleted ? GameData.UITextRepository.Instance.GetText(70114) : string.Empty);
		}
		// The suffix is appended to the chapter text built from text 70112 and the sort order.
		this.ChapterLabel.text = string.Format("{0}{1}", string.Format(GameData.UITextRepository.Instance.GetText(70112), table.SortingOrder), text);
	}

	private void SetChapterLabelEffect(bool bSelect)
	{
		this.ChapterLabel.color = ((!bSelect) ? this.ChapterLabel_Off : this.ChapterLabel_On);
		this.ChapterLabel.effectColor = ((!bSelect) ? this.ChapterLabel_Off_Outline : this.ChapterLabel_On_Outline);
		// The selected style uses a 2-pixel outline and the unselected style a 1-pixel outline;
		// the title label does the same.
		this.ChapterLabel.effectDistance = ((!bSelect) ? new Vector2(1f, 1f) : new Vector2(2f, 2f));
	}

	private void SetTitle(MissionTable table)
	{
		this.QuestTitle.text = table.Title;
	}

	private void SetTitleLabelEffect(bool bSelect)
	{
		this.QuestTitle.color = ((!bSelect) ? this.QuestTitle_Off : this.QuestTitle_On);
		this.QuestTitle.effectColor = ((!bSelect) ? this.QuestTitle_Off_Outline : this.QuestTitle_On_Outline);
		this.QuestTitle.effectDistance = ((!bSelect) ? new Vector2(1f, 1f) : new Vector2(2f, 2f));
	}

	private void SetCollider(MissionTable table)
	{
		MissionTable missionTable = MissionCSVRepository.Instance.Find(GamePlayer.Instance.MissionComponent.CurrentQuestId);
		// Only rows at or before the current quest's order accept touches, e.g. with current order
		// 5, rows 1 to 5 are touchable and 6 onward are not. If the current quest has no table
		// row, every row is touchable.
		base.GetComponent<Collider>().enabled = (missionTable == null || table.SortingOrder <= missionTable.SortingOrder);
	}

	public void OnTouch()
	{
		// Looks up the active toggle of group 51 and compares its object with this row to see
		// whether this row is now selected.
		UIToggle activeToggle = UIToggle.GetActiveToggle(51);
		bool flag = activeToggle != null && activeToggle.gameObject.Equals(base.gameObject);
		this.SetChapterLabelEffect(flag);
		this.SetTitleLabelEffect(flag);
		// The label styles update on every touch, but the selection message is sent only when this
		// row is the active one.
		if (flag)
		{
			MessagingSystem.Instance.TriggerMessage(new QuestSelectMessage(this.QuestId));
		}
	}
}
