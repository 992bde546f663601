/*
 * Holds the gold and magic stone points gained from selling equipment and formats them for
 * display. Each amount is shown only when positive, with its currency item name; when both are
 * positive, magic stone comes first, e.g. "5 <stone>, 100 <gold>".
 */
using Assets.GameClient.Script.Base;

class EquipmentSellMessage : BaseMessage
{
	public EquipmentSellMessage(int gold, int magic)
	{
		GainGold = gold;
		GainMagicStonePoint = magic;
	}

	public int GainGold { get; private set; }

	public int GainMagicStonePoint { get; private set; }

	public string GetGainString()
	{
		var magicGainLabel = GainMagicStonePoint > 0 ? string.Format("{0} {1}", GainMagicStonePoint, GameDataUtility.GetItemName((int)Assets.GameClient.Script.Base.ObjectKind.KIND_CURRENCY, (int)CurrencyType.CURRENCY_MAGICSTONEPOINT)) : string.Empty;
		var goldGainLabel = GainGold > 0 ? string.Format("{0} {1}", GainGold, GameDataUtility.GetItemName((int)Assets.GameClient.Script.Base.ObjectKind.KIND_CURRENCY, (int)CurrencyType.CURRENCY_GOLD)) : string.Empty;

		if (GainGold > 0)
		{
			if (GainMagicStonePoint > 0)
			{
				return string.Format("{0}, {1}", magicGainLabel, goldGainLabel);
			}

			return goldGainLabel;
		}
		else
		{
			if (GainMagicStonePoint > 0)
			{
				return magicGainLabel;
			}
		}

		// Reached when neither amount is positive, zero or negative alike.
		return string.Empty;
	}
}
