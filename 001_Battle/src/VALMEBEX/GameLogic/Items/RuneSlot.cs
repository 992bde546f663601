/*
 * Numbers rune slots 1 to 9 implicitly, with None as 0.
 */
namespace VALMEBEX.GameLogic.Items
{
	public enum RuneSlot
	{
		None,
		Slot01,
		Slot02,
		Slot03,
		Slot04,
		Slot05,
		Slot06,
		Slot07,
		Slot08,
		Slot09
	}
}
