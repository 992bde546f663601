/*
 * Currency and amount for one enchant step, built from an EnchantCostCSV row.
 */
using Assets.GameClient.Script.Base;

public class EnchantCostTable
{
    public EnchantCostTable()
    {
    }

    public CurrencyType CurrencyType { get; set; }
    public int Amount { get; set; }
}
