/*
 * Holds one enchant cost entry, keyed by a cost type and an enchant level. Kind, ObjectId and
 * Amount describe what that step costs. Rows with cost type 0 are invalid.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using SQLite;

public class SkinEnchantCostTypeCSV : ISQLiteData
{
    [CompositePrimaryKey]
    public int EnchantCostTypeId { set; get; }

    [CompositePrimaryKey]
    public int EnchantLevel { set; get; }

    public int Kind { set; get; }

    public int ObjectId { set; get; }

    public int Amount { set; get; }

    [Ignore]
    [Battle.Computed]
    public bool IsValid
    {
        get
        {
            return EnchantCostTypeId != 0;
        }
    }

    /// <summary>
    /// KeyValuePair is a struct compared by value, so equal pairs find the same dictionary entry.
    /// </summary>
    public KeyValuePair<int, int> GenerateKey()
    {
        return new KeyValuePair<int, int>(this.EnchantCostTypeId, this.EnchantLevel);
    }
}
