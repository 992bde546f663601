using VALMEBEX.GameLogic.Data;

/// <summary>
/// An equipment item's default stat at an enchant count: each enchant adds a fixed share of the
/// item's base value.
/// </summary>
public static class EnchantStatPerCount
{
	public const float RatePerCount = 0.05f;

	public static float CalcValue(ItemData itemData, int enchantCount)
	{
		return itemData.DefaultStatValue * (1f + RatePerCount * enchantCount);
	}
}
