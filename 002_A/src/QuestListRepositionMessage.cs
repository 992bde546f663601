/*
 * Message carrying one int, mSelected, set by its constructor.
 */
using UnityEngine;

internal class QuestListRepositionMessage : BaseMessage
{
	public QuestListRepositionMessage(int selected)
	{
		this.mSelected = selected;
	}

	public int mSelected
	{
        get;
		set;
	}
}
