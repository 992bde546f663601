using System.Collections.Generic;
using VALMEBEX.GameLogic.Items;

public partial class GamePlayer
{
	/// <summary>
	/// The best item for one of the hero's slots: the free items of that slot and the one the hero
	/// wears, ranked with no defence priority against the items in the hero's other slots; 0 when
	/// there is none.
	/// </summary>
	public static int GetMostRecommendedItemIdx(PlayerHero hero, ItemSlot slot)
	{
		var candidates = Instance.InvenEquipComponent.GetEquips(slot, false, false, true);
		KeyValuePair<int, PlayerEquipItem> worn = GetCurrentEquipedItem(hero, slot);
		if (worn.Key != 0)
		{
			candidates.Add(worn.Key, worn.Value);
		}

		// ItemIdList's order: weapon, helmet, armor, shoes, accessory.
		ItemSlot[] slots = { ItemSlot.Weapon, ItemSlot.Helmet, ItemSlot.Armor, ItemSlot.Shoes, ItemSlot.Accessory };
		IList<int> itemIds = hero.ItemIdList;
		var equippedItemIds = new List<KeyValuePair<ItemSlot, int>>();
		for (int i = 0; i < slots.Length; i++)
		{
			equippedItemIds.Add(new KeyValuePair<ItemSlot, int>(slots[i], itemIds[i]));
		}

		return GetMostRecommendedItemIdx(candidates, slot, SortingService.RecommendationPriority.None, hero.HeroId, equippedItemIds);
	}
}
