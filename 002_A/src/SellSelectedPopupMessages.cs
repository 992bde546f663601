/*
 * Messages for the bulk sale flow: one confirms the sell filter, the other asks to show the
 * selection popup with candidate indices.
 */
using System.Collections.Generic;
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;

internal class ConfirmSellFilterMessage : BaseMessage
{
	public ConfirmSellFilterMessage()
	{
	}

}

internal class ShowSellSelectedPopupMessage : BaseMessage
{
	public ShowSellSelectedPopupMessage(List<int> list)
	{
		SelectList = list;
	}

	/// <summary>
	/// Inventory indices to preview; CandidateList supplies at most 16.
	/// </summary>
	public List<int> SelectList { get; set; }
}
