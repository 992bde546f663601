using System.Collections.Generic;
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;
using SQLite;

/// <summary>
/// Crafting or enchant cost, keyed by (EnchantLevel, EquipmentGrade).
/// </summary>
public class EnchantCostCSV : ISQLiteData
{
    public EnchantCostCSV()
    {
    }

    [CompositePrimaryKey]
    public int EnchantLevel { get; set; }          //	제작 또는 강화 레벨
    [CompositePrimaryKey]
    public int EquipmentGrade { get; set; }        //	장비 등급

    /// <summary>
    /// Only the grade is checked. EnchantLevel 0 is a legal key value.
    /// </summary>
    [Ignore]
    public bool IsValid
    {
        get { return EquipmentGrade != 0; }
    }

    public int CurrencyType { get; set; }          //	제작 또는 강화 재화
    public int Amount { get; set; }                //	제작 또는 강화 비용

    /// <summary>
    /// The key order is (level, grade), which is the reverse of EnchantMaxUpCostCSV's order.
    /// Lookups must build the pair in this same order.
    /// </summary>
    public KeyValuePair<int, int> GenerateKey()
    {
        return new KeyValuePair<int, int>(EnchantLevel, EquipmentGrade);
    }
}
