/*
 * Holds one max-enchant cost row keyed by EquipmentGrade and EnchantMax. Both must be nonzero for
 * the row to be valid, and GenerateKey returns them as a pair in that order.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic;
using SQLite;

public class EnchantMaxUpCostCSV : ISQLiteData
{
    public EnchantMaxUpCostCSV()
    {
    }

    [CompositePrimaryKey]
    public int EquipmentGrade { get; set; }		//	장비 등급
    [CompositePrimaryKey]
    public int EnchantMax { get; set; }			//	강화 한계치

    [Ignore]
    public bool IsValid
    {
        get { return EquipmentGrade != 0 && EnchantMax != 0; }
    }

    public int CurrencyType { get; set; }		//	강화한계치 재화
    public int CurrencyAmount { get; set; }		//	강화한계치 재화 비용

    /// <summary>
    /// Grade comes first, so grade 2 with limit 10 gives (2, 10), which differs from (10, 2).
    /// </summary>
    public KeyValuePair<int, int> GenerateKey()
    {
        return new KeyValuePair<int, int>(EquipmentGrade, EnchantMax);
    }
}
