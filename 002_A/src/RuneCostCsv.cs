/*
 * Price row for rune work, keyed by the pair of cost type and rune grade; RuneCostRepository.Find
 * matches both.
 */
using VALMEBEX.GameLogic.Data;
using SQLite;

/// <summary>
/// 룬 강화 비용 정보 CSV
/// </summary>
public class RuneCostCsv : ISQLiteData
{
    [CompositePrimaryKey]
    public int CostType { get; set; }
    [CompositePrimaryKey]
    public int RuneGrade { get; set; }

    [Ignore]
    public bool IsValid { get { return CostType != 0 && RuneGrade != 0; } }

    public int PriceCurrencyType { get; set; }
    public int PriceAmount { get; set; }
}
