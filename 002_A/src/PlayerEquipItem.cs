/*
 * Models one owned equipment item. Its static data is loaded lazily from ItemDataRepository by
 * ItemId, and its enchant, equip and lock state lives on the instance. CalcStatus recomputes a
 * flags status whenever the enchant count, equipped hero or lock changes, and HasStatus tests that
 * status. GetEnchantGaugeValue previews how added XP would raise the enchant level, using the
 * item's enchant table.
 */
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using System;

/// <summary>
/// Each value is a separate bit, so several states can be combined in one value.
/// </summary>
[System.Flags]
public enum ItemStatus
{
    None = 0,
    LimitBreakable = 1,
    Enchantable = 2,
    Equipped = 4,
    Locked = 8,
    CanElevate = 16,
}

internal static class ItemStatusExtensions
{
    /// <summary>
    /// True only when every bit in target is set; a target of None always returns true.
    /// </summary>
    public static bool HasItemStatus(this ItemStatus status, ItemStatus target)
    {
        return (status & target) == target;
    }
}

public class PlayerEquipItem
{
	int enchantCount;
    int heroIndex;
    bool isLocked;
    ItemData itemData;
    private ItemStatus itemStatus;

	public PlayerEquipItem(int itemIndex, int itemId)
	{
		ItemIndex = itemIndex;
		ItemId = itemId;
		enchantCount = 0;
		EnchantXP = 0;
		// This is the default enchant cap; CalcStatus runs last so it sees these values.
		EnchantCountMax = 20;
		heroIndex = 0;
		isLocked = false;
        CalcStatus();
	}

    public PlayerEquipItem(PlayerEquipItem item)
    {
        ItemIndex = item.ItemIndex;
        ItemId = item.ItemId;
        enchantCount = item.EnchantCount;
        EnchantXP = item.EnchantXP;
        EnchantCountMax = item.EnchantCountMax;
        heroIndex = item.EquipedHeroIndex;
        isLocked = item.isLocked;
        CalcStatus();
    }

	public int ItemIndex { get; private set; }

	public int ItemId { get; private set; }

	public int EnchantCount {
		get{ return enchantCount; }
		set { enchantCount = value; CalcStatus(); }
	}

	/// <summary>
	/// Setting EnchantCountMax or EnchantXP does not rerun CalcStatus, so the status reflects a new
	/// cap only after a later change to count, hero or lock.
	/// </summary>
	public int EnchantCountMax { get; set; }

	public int EnchantXP { get; set; }

	public int EquipedHeroIndex
    {
		get { return heroIndex; }
		set { heroIndex = value; CalcStatus(); }
	}

    public bool IsLocked
    {
        get { return isLocked; }
        set { isLocked = value; CalcStatus(); }
    }

	ItemData ItemData
	{
		get
		{
			if (this.itemData == null)
			{
				// A successful lookup is stored in itemData so later reads skip the repository; a
				// miss returns ItemData.Invalid.
				if(ItemDataRepository.Instance.TryGetValue(ItemId, out itemData))
				{
					return itemData;
				}
				return ItemData.Invalid;
			}

			return this.itemData;
		}
	}

	public ItemSlot Slot { get { return ItemData.ItemSlot; } }
	
	public ItemGrade Grade { get { return ItemData.Grade; } }
	public bool IsEnchantable { get { return ItemData.IsEnchantable; } }
    public bool CanEquip { get { return !IsEnchantable; } }

    public bool CanElevate { get { return ItemDataRepository.Instance.Find(ItemData.ElevationId) != null; } }

    public string IconName { get { return ItemData.IconName; } }
	public string LocalEquipName { get { return ItemData.LocalEquipName; } }
    public bool IsEnchantMaterial { get { return !IsEnchantable && ItemData.Origin == ItemOrigin.LimitBreak; } }

    public int EnchantFeedXP { get { return ItemData.EnchantFeedXP; } }

    public override string ToString()
    {
        return string.Format("idItem[{0}], idClass[{1}], EnchantCount[{2}], EnchantXP[{3}], EquippedHeroId[{4}]",ItemIndex.ToString(),ItemId.ToString(),EnchantCount.ToString(),EnchantXP.ToString(),EquipedHeroIndex.ToString());
    }

	/// <summary>
	/// Returns the XP needed to reach the next level from currentEnchantCount, read from the item's
	/// enchant table; returns 0 when the item, table or entry is missing.
	/// </summary>
	public int GetNextEnchantMaxXP(int currentEnchantCount)
	{
		ItemData data = ItemDataRepository.Instance.Find(ItemId);
		if (data != null)
		{
            EnchantTable enchantTable = EnchantTableSQLiteRepository.Instance.Find(data.EnchantType);

			if (enchantTable != null)
			{
				if (enchantTable.MaxTable.ContainsKey(currentEnchantCount + 1))
				{
					return enchantTable.MaxTable[currentEnchantCount + 1];
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Example: with EnchantXP 30, a next max of 100 and additiveXP 150, the total is 180, and one
	/// level up leaves 80. If the following max is 120, the gauge is 80/120 ≈ 0.67 and
	/// finalEnchantCount rises by 1. Reaching the cap of EnchantCountMax plus limitBreakCount, or a
	/// next max of 0 or below, returns 1.
	/// </summary>
	public float GetEnchantGaugeValue(int additiveXP, int limitBreakCount, out int finalEnchantCount)
	{
		finalEnchantCount = EnchantCount;

		float currentXP = EnchantXP;
		int maxEnchantXP = GetNextEnchantMaxXP(finalEnchantCount);

		if (maxEnchantXP <= 0) return 1f;

		if (additiveXP > 0)
		{		
			currentXP += additiveXP;
			while(currentXP >= maxEnchantXP)
			{
				currentXP -= maxEnchantXP;
				finalEnchantCount += 1;
				maxEnchantXP = GetNextEnchantMaxXP(finalEnchantCount);

                if (finalEnchantCount >= EnchantCountMax + limitBreakCount)
				{
					break;
				}
			}
		}

        if (Grade < ItemGrade.Legendary && finalEnchantCount >= EnchantCountMax + limitBreakCount)
        {
            return 1f;
        }

        if (finalEnchantCount >= EnchantCountMax + limitBreakCount)
		{
			return 1f;
		}
		else
		{
			return currentXP / maxEnchantXP;
		}
	}

    private ItemStatus ItemStatus { get { return itemStatus; } }

    public bool HasStatus(ItemStatus status)
    {
        return itemStatus.HasItemStatus(status);
    }

    private void CalcStatus()
    {
        this.itemStatus = ItemStatus.None;

        // Legendary and higher grades can be limit broken, which sets their enchant limit at 25
        // instead of EnchantCountMax.
        if (Grade >= ItemGrade.Legendary)
        {
            this.itemStatus |= ItemStatus.LimitBreakable;
        }

        if (EquipedHeroIndex > 0)
        {
            this.itemStatus |= ItemStatus.Equipped;
        }

        if (IsLocked)
        {
            this.itemStatus |= ItemStatus.Locked;
        }

        if (IsEnchantable)
        {
            if (itemStatus.HasItemStatus(ItemStatus.LimitBreakable))
            {
                if (EnchantCount < 25)
                {
                    this.itemStatus |= ItemStatus.Enchantable;
                }
            }
            else
            {
                if (EnchantCount < EnchantCountMax)
                {
                    this.itemStatus |= ItemStatus.Enchantable;
                }
            }
        }

        // The CanElevate flag needs the item to be not enchantable and exactly at EnchantCountMax;
        // the CanElevate property instead checks that an elevation target exists.
        if (!itemStatus.HasItemStatus(ItemStatus.Enchantable) && // 강화가능할 땐 강화가 우선
            EnchantCount == EnchantCountMax)
        {
            this.itemStatus |= ItemStatus.CanElevate;
        }
    }
}
