/*
 * Holds one row of the common object table, identified by the (Kind, ObjectId) pair. Name and
 * Description are marked LocaleText, so CommonObjectTableRepository replaces them through its
 * locale query before storing the row.
 */
using VALMEBEX.GameLogic.Data;
using SQLite;
using System.Collections.Generic;

public class CommonObjectTableCSV : LocaleCSVData, ISQLiteData
{
    public CommonObjectTableCSV()
    {
    }

    /// <summary>
    /// Pair used as the dictionary key in CommonObjectTableRepository; Kind comes first.
    /// </summary>
    public KeyValuePair<int, int> GenerateKey()
    {
        return new KeyValuePair<int, int>(Kind, ObjectId);
    }
    [CompositePrimaryKey]
    public int Kind { get; set; }
    [CompositePrimaryKey]
    public int ObjectId { get; set; }

    [Ignore]
    public bool IsValid
    {
        // Both key parts must be nonzero. A row with Kind 3 and ObjectId 0 is skipped when
        // loading.
        get { return Kind != 0 && ObjectId != 0; }
    }

    public int Grade { get; set; }
    public int Option1 { get; set; }
    public int Option2 { get; set; }
    public int Option3 { get; set; }
    [LocaleText]
    public string Name { get; set; }
    [LocaleText]
    public string Description { get; set; }
    public int IsSellable { get; set; }
    public int SellCurrencyType { get; set; }
    public int SellAmount { get; set; }
    public string IconName { get; set; }
    public int SortingOrder { get; set; }
    public int Stack { get; set; }
}
