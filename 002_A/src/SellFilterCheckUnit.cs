/*
 * One toggle in the sell filter popup. Clicking it flips its check mark and sends the category,
 * the option value and the new state in a SellFilterChangedMessage, which SellFilterPopup uses to
 * update its selection.
 */
using UnityEngine;

class SellFilterChangedMessage : BaseMessage
{
	public SellFilterChangedMessage(SellFilterPopup.SellFilterType type, int selection, bool bSelected)
	{
		Type = type;
		SelectionOrder = selection;
		IsSelected = bSelected;
	}

	public SellFilterPopup.SellFilterType Type { get; set; }
	public int SelectionOrder { get; set; }
	public bool IsSelected { get; set; }
}

public class SellFilterCheckUnit : MonoBehaviour
{
	[SerializeField]
	GameObject Selected;

	SellFilterPopup.SellFilterType Type;
	/// <summary>
	/// Option value that is added to or removed from the popup's list for Type.
	/// </summary>
	int SelectionOrder = 0;

	public void Init(SellFilterPopup.SellFilterType type, int selection, bool bSelected)
	{
		Type = type;
		SelectionOrder = selection;
		Selected.SetActive(bSelected);
	}

	public void OnClickSelection()
	{
		Selected.SetActive(!Selected.activeSelf);
		MessagingSystem.Instance.TriggerMessage(new SellFilterChangedMessage(Type, SelectionOrder, Selected.activeSelf));
	}
}
