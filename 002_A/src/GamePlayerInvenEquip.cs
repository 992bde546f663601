/*
 * Keeps the player's equipment inventory as a dictionary from each item's server index to a
 * PlayerEquipItem. SyncEquipInven rebuilds the whole dictionary from server data through
 * AddEquipment, then has GamePlayer sync equip indexes and queues an InventorySyncedMessage. Later
 * calls patch entries in place (enchant values, equipped hero) or add and remove single items. An
 * EquipedHeroIndex of 0 marks an unequipped item. Count, IsEquipInvenAvailable, GetEquips and
 * GetUpequipCount use it to tell bag items from equipped ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using VALMEBEX.GameLogic.Items;
using VALMEBEX.GameLogic.Data;

public class GamePlayerInvenEquip
{
	/// <summary>
	/// One entry per server index. AddEquipment overwrites an existing key, so re-adding the same
	/// index replaces the item object.
	/// </summary>
	private Dictionary<int, PlayerEquipItem> equipItemDict = new Dictionary<int, PlayerEquipItem>();
	public GamePlayerInvenEquip()
	{ }

	// 클리어.
	public void Clear()
	{
		equipItemDict.Clear();
	}

	// 장비 인벤 동기
	public void SyncEquipInven(List<GameData.EquipmentData> equips)
	{
		// Clears before the null check, so syncing a null list leaves an empty inventory. The sync
		// call and the message are then skipped.
		equipItemDict.Clear();

		if (equips == null)
			return;

		for (int i = 0; i < equips.Count; i++)
		{
			PlayerEquipItem equipment = new PlayerEquipItem(equips[i].Idx, equips[i].EquipmentId);
			equipment.EquipedHeroIndex = equips[i].HeroIdx;
			equipment.EnchantCount = equips[i].Enchant;
			equipment.EnchantCountMax = equips[i].MaxEnchant;
			equipment.EnchantXP = equips[i].XP;
			// Only the exact string "Y" locks the item. Any other value, including null, gives
			// false.
			equipment.IsLocked = (equips[i].Lock == "Y" ? true : false);
			AddEquipment(equips[i].Idx, equipment);
		}
		// Runs once after the loop, when the dictionary holds every synced item. The message is
		// queued after it.
		GamePlayer.Instance.SyncEquipIndexes();
		MessagingSystem.Instance.QueueMessage(new InventorySyncedMessage());
	}

	/// <summary>
	/// Returns every key, equipped items included. Count below, by contrast, counts unequipped
	/// items only.
	/// </summary>
	public IEnumerable<int> Indexes
	{
		get { return this.equipItemDict.Keys; }
	}
	public int Count
	{
		get
		{
			// For example, 10 items with 3 equipped gives 7.
			return equipItemDict.Where(pair => pair.Value.EquipedHeroIndex == 0).Count();
		}
	}

	// itemIndex가 item의 서버 측고유 식별자.
	public void AddEquipment(int itemIndex, PlayerEquipItem equipItem, bool trackForTapjoy = false)
	{
		// Remove-then-Add makes this an overwrite; Add alone would throw on a duplicate index.
		if (equipItemDict.ContainsKey(itemIndex))
			equipItemDict.Remove(itemIndex);

		equipItemDict.Add(itemIndex, equipItem);

		// Tracking happens only on request and only when the item table has the ItemId. An origin
		// outside the five cases leaves the category empty before the grade is appended. For
		// example, a Raid item of grade 5 becomes "레이드5성". The event id joins hero type, category,
		// "C_" plus ItemId, and the common info string with semicolons.
		if (trackForTapjoy)
		{
			VALMEBEX.GameLogic.Data.ItemData itemData = VALMEBEX.GameLogic.Data.ItemDataRepository.Instance.Find(equipItem.ItemId);

			if (itemData != null)
			{
				string type = itemData.SpecialOptionHeroType.ToString();
				string category = string.Empty;

				switch (itemData.Origin)
				{
					case VALMEBEX.GameLogic.Data.ItemOrigin.PvEStage:
						category = "탐험";
						break;
					case VALMEBEX.GameLogic.Data.ItemOrigin.Raid:
						category = "레이드";
						break;
					case VALMEBEX.GameLogic.Data.ItemOrigin.Mileage:
						category = "마일리지";
						break;
					case VALMEBEX.GameLogic.Data.ItemOrigin.Gacha:
						category = "전설";
						break;
					case VALMEBEX.GameLogic.Data.ItemOrigin.LimitBreak:
						category = "한계돌파";
						break;
				}

				category += (int)itemData.Grade + "성";

				string evid = string.Format("{0};{1};{2};{3}",	type,
																category,
																"C_" + itemData.ItemId,
																TapjoyManager.GetCommonInfoString(false) );
				TapjoyManager.TrackItemEvent(TapjoyManager.CustomEventItemCategory.Equipment_Acquire, GamePlayer.Instance.PlayerRank.ToString(), evid);
			}
		}
	}
	public bool RemoveEquipment(int itemIndex)
	{
		return equipItemDict.Remove(itemIndex);
	}

	// includeEquipped: 장착한 장비인지, includeEquipsForEnchant강화 목적으로 선택되는지, 
	public Dictionary<int, PlayerEquipItem> GetEquips(ItemSlot equipSlotIndex, bool includeEquipped, bool includeEquipsForEnchant, bool includeLocked = true)
	{
		Dictionary<int, PlayerEquipItem> items = new Dictionary<int, PlayerEquipItem>();

		// Filters in sequence. Items missing from the item table are dropped, and equipped items
		// are kept only with includeEquipped. ItemSlot.None matches every slot, and
		// non-enchantable items pass only with includeEquipsForEnchant. Locked items pass only
		// with includeLocked. The returned dictionary is new, but its values are the same
		// PlayerEquipItem objects, so edits through them change the inventory.
		foreach (KeyValuePair<int, PlayerEquipItem> pair in equipItemDict)
		{
			if (VALMEBEX.GameLogic.Data.ItemDataRepository.Instance.Find(pair.Value.ItemId) == null)
				continue;

			VALMEBEX.GameLogic.Data.ItemData itemData = VALMEBEX.GameLogic.Data.ItemDataRepository.Instance.Find(pair.Value.ItemId);

			if (includeEquipped || pair.Value.EquipedHeroIndex == 0)    // 장착한 장비는 제외하는 경우 장착한 장비는 보여주지 않는다.
			{
				if (equipSlotIndex == ItemSlot.None || equipSlotIndex == itemData.ItemSlot)
				{
					// 전체 목록 요청의 경우(equipSlotIndex == 0) 또는 인덱스에 해당하는 장비인 경우.
					if (itemData.IsEnchantable || includeEquipsForEnchant)
					{
						// 강화 가능 장비이거나 강화 목적으로 선택하는 경우만 보여준다.
						if (includeLocked || !pair.Value.IsLocked)
						{
							items.Add(pair.Key, pair.Value);
						}
					}
				}
			}
		}

		return items;
	}

	/// <summary>
	/// Matches on exact ItemId and ignores slot, enchantability and lock state. Items missing from
	/// the item table are still skipped.
	/// </summary>
	public Dictionary<int, PlayerEquipItem> GetEquipsWithSameId(int _itemId, bool includeEquipped)
	{
		Dictionary<int, PlayerEquipItem> items = new Dictionary<int, PlayerEquipItem>();

		foreach (KeyValuePair<int, PlayerEquipItem> pair in equipItemDict)
		{
			if (VALMEBEX.GameLogic.Data.ItemDataRepository.Instance.Find(pair.Value.ItemId) == null)
				continue;

			if(pair.Value.ItemId != _itemId)
				continue;

			if (includeEquipped || pair.Value.EquipedHeroIndex == 0)    // 장착한 장비는 제외하는 경우 장착한 장비는 보여주지 않는다.
			{
				items.Add(pair.Key, pair.Value);
			}
		}

		return items;
	}

	// itemIndex(서버 인벤 내 고유 식별자)로 장비 검색
	public PlayerEquipItem Find(int itemIndex)
	{
		// TryGetValue leaves item null on a miss, so an unknown index returns null.
		PlayerEquipItem item = null;
		TryGetPlayerEquipItem(itemIndex, out item);
		return item;
	}

	// itemIndex로 인벤토리에서 PlayerEquipItem.
	public bool TryGetPlayerEquipItem(int itemIndex, out PlayerEquipItem equipItem)
	{
		return equipItemDict.TryGetValue(itemIndex, out equipItem);
	}

	/// <summary>
	/// An unknown index is ignored silently; nothing is added.
	/// </summary>
	public void UpdateEquipmentEnchant(int itemIndex, int enchantCount, int enchantXP, int maxEnchant)
	{
		if (equipItemDict.ContainsKey(itemIndex))
		{
			equipItemDict[itemIndex].EnchantCount = enchantCount;
			equipItemDict[itemIndex].EnchantXP = enchantXP;
			equipItemDict[itemIndex].EnchantCountMax = maxEnchant;
		}
	}
	public void SetEquipmentEquipped(int itemIndex, int heroIndex)
	{
		if (equipItemDict.ContainsKey(itemIndex))
		{
			// Passing 0 marks the item unequipped, which brings it back into Count and the
			// capacity check.
			equipItemDict[itemIndex].EquipedHeroIndex = heroIndex;
		}
	}
	public bool TryGetEquippedHero(int itemIndex, out int heroIndex)
	{
		if (equipItemDict.ContainsKey(itemIndex))
		{
			heroIndex = equipItemDict[itemIndex].EquipedHeroIndex;
			return true;
		}
		// Outputs 0 on a miss, which is the same value as an unequipped item, so check the return
		// value.
		heroIndex = 0;
		return false;
	}
	public bool TryGetEquipmentItemId(int itemIndex, out int itemId)
	{
		if (equipItemDict.ContainsKey(itemIndex))
		{
			itemId = equipItemDict[itemIndex].ItemId;
			return true;
		}

		itemId = 0;
		return false;
	}

	/// <summary>
	/// 장비 인벤토리가 정원을 초과 했는지
	/// </summary>
	public bool IsEquipInvenAvailable()
	{
		// Equipped items do not use bag space. The check is strictly less than, so with
		// EquipInvenMax 100 and 100 unequipped items it returns false.
		int currWeight = equipItemDict.Values.Where(x => x.EquipedHeroIndex == 0).Count();
		return currWeight < GamePlayer.Instance.EquipInvenMax;
	}

	// 장착한 영웅의 세트 아이템 효과.
	public Dictionary<int, int> GetAppliedEquipSet(int heroIndex, bool bIncludeOneItem = false)
	{
		Dictionary<int, int> appliedSets = new Dictionary<int, int>();
		PlayerHero hero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(heroIndex);
		if (hero == null)
			return appliedSets;

		List<int> itemids = new List<int>();
		for (int i = 0; i < hero.ItemIndexList.Count; i++)
		{
			int itemIndex = hero.ItemIndexList[i];
			if (itemIndex == 0)
				continue;

			if (equipItemDict.ContainsKey(itemIndex) == false)
				continue;

			if (equipItemDict[itemIndex].EquipedHeroIndex != heroIndex)
				continue;

			itemids.Add(equipItemDict[itemIndex].ItemId);
		}
		return GameDataUtility.GetAppliedEquipSet(itemids.ToArray(), bIncludeOneItem);
	}

	// 영웅이 장착하고 있는 장비 아이템목록.
	public IEnumerable<int> GetEquipItemIdsByHeroIndex(int heroIndex)
	{
		// Lazy LINQ query: it is evaluated when enumerated, so it reflects the dictionary at that
		// time. Changing the dictionary during enumeration throws. A heroIndex of 0 yields the
		// unequipped items.
		return equipItemDict.Where(keyValuePair => keyValuePair.Value.EquipedHeroIndex == heroIndex).Select(keyValuePair => keyValuePair.Value.ItemId);
	}

	public bool IsAnyEquipNew(bool includeEquipped)
	{
		for (int i = 0; i < equipItemDict.Count; i++)
		{
			if (includeEquipped)
			{
				// Indexing Keys and Values with the same i pairs them correctly because both
				// enumerate in the same order on an unmodified Dictionary. Each ElementAt call
				// walks from the start.
				if (equipItemDict.Values.ElementAt(i).EquipedHeroIndex != 0)
					continue;
			}

			if (GamePlayer.Instance.IsEquipNew(equipItemDict.Keys.ElementAt(i)))
				return true;
		}
		return false;
	}

	public int GetUpequipCount(ItemSlot slot)
	{
		// Counts unequipped, enchantable items in the given slot.
		return equipItemDict.Values.Count(item => item.EquipedHeroIndex == 0 && item.Slot == slot && item.IsEnchantable);
	}
}
