/*
 * Names the five equipment slots, weapon through accessory, after None at zero.
 */
namespace VALMEBEX.GameLogic.Items
{
	public enum ItemSlot
	{
		None,
		Weapon,
		Helmet,
		Armor,
		Shoes,
		Accessory,
	}
}
