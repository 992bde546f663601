using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// Item questions asked by item id, answered from the item's ItemData.
/// </summary>
public static class ItemIdExtensions
{
	/// <summary>
	/// An id with no item data is for no hero type.
	/// </summary>
	public static bool IsForAHeroType(this int itemId, HeroTypes type)
	{
		ItemData itemData;
		return ItemDataRepository.Instance.TryGetValue(itemId, out itemData) && itemData != null && itemData.IsForThisHeroType(type);
	}
}
