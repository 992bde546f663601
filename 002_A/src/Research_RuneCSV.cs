/*
 * One row of rune research for each research level, with the change counts and costs for grades 1
 * to 3 and two unlock flags stored as 0 or non-zero.
 */
using VALMEBEX.GameLogic.Data;
using SQLite;
using UnityEngine;
public class Research_RuneCSV : ISQLiteData<int>
{
    [PrimaryKey]
    public int ResearchLevel { get; set; }
    [Ignore]
    public bool IsValid { get { return ResearchLevel != 0;} }
    public int AccountRank { get; set; }
    public int TotalResearchLevel { get; set; }
    public int UpgradePoint { get; set; }
    public int Grade1_Change_Count { get; set; }
    public int Grade2_Change_Count { get; set; }
    public int Grade3_Change_Count { get; set; }
    public int Grade1_Cost { get; set; }
    public int Grade2_Cost { get; set; }
    public int Grade3_Cost { get; set; }
    public int EnableClassChoice { get; set; }
    public int EnableHeroChoice { get; set; }
    /// <summary>
    /// Not a column; exposes ResearchLevel as the row key.
    /// </summary>
    [Ignore]
    public int PrimaryKey { get { return ResearchLevel; } }
}
