/*
 * Currency and amount for one enchant-limit raise, the value type EnchantMaxUpCostRepository
 * stores.
 */
using Assets.GameClient.Script.Base;

public class EnchantMaxUpCostTable
{
    public EnchantMaxUpCostTable()
    {
    }

    public CurrencyType CurrencyType { get; set; }
    public int Amount { get; set; }
}
