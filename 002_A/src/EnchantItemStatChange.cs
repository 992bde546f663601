/*
 * Shows one stat row comparing a stat before and after an enchant. The row holds the stat name,
 * the old value, the new value and the gain. For a hidden stat, the old value stays 0 and the new
 * value is the hidden stat's value. After the texts are set, the label pairs are narrowed when
 * they would be too wide.
 */
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using UnityEngine;

public class EnchantItemStatChange : MonoBehaviour
{
	[SerializeField]
	private UILabel PropertyName;

	[SerializeField]
	private UILabel OldPropertyValue;

	[SerializeField]
	private UILabel NewPropertyValue;

	[SerializeField]
	private UILabel ChangedPropertyValue;

	public void SetStat(PlayerEquipItem equipItem, ItemData itemData, int enchantCount, int newEnchantCount, bool hiddenStat)
	{
		ItemStatType itemStatType = itemData.DefaultStatType;
		float num = 0f;
		float num2 = 0f;
		float num3 = 0f;
		if (hiddenStat)
		{
			itemStatType = itemData.HiddenStat.StatType;
			num2 = itemData.HiddenStat.Value;
		}
		else
		{
			// The old value uses the item's current EnchantCount; the new value uses
			// newEnchantCount.
			num = EnchantStatPerCount.CalcValue(itemData, equipItem.EnchantCount);
			num2 = EnchantStatPerCount.CalcValue(itemData, newEnchantCount);
		}
		// For a hidden stat, the old value is 0, so the gain equals the whole hidden value.
		num3 = num2 - num;
		this.PropertyName.text = GameDataUtility.GetItemStatName(itemStatType, false);
		this.OldPropertyValue.text = GameDataUtility.GetItemValueString(itemStatType, num, true);
		this.NewPropertyValue.text = GameDataUtility.GetItemValueString(itemStatType, num2, true);
		this.ChangedPropertyValue.text = "(+" + GameDataUtility.GetItemValueString(itemStatType, num3, true) + ")";
		this.AdjustWidth(this.PropertyName, this.OldPropertyValue);
		this.AdjustWidth(this.NewPropertyValue, this.ChangedPropertyValue);
	}

	/// <summary>
	/// Caps the combined width of two labels at 200 and splits it by their current widths. Example:
	/// widths 150 and 100 sum to 250, so they become 120 and 80 and shrink their content to fit.
	/// </summary>
	private void AdjustWidth(UILabel l1, UILabel l2)
	{
		int num = l1.width + l2.width;
		if (num > 200)
		{
			l1.overflowMethod = UILabel.Overflow.ShrinkContent;
			l2.overflowMethod = UILabel.Overflow.ShrinkContent;
			float num2 = (float)l1.width / (float)num;
			float num3 = (float)l2.width / (float)num;
			l1.width = (int)(200f * num2);
			l2.width = (int)(200f * num3);
		}
	}
}
