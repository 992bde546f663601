/*
 * One reward row read from SQLite: a raid group, a reward type with a RangeMin to RangeMax band,
 * and up to six Kind, ObjectId and Amount reward slots. RaidRewardRepository skips rows that fail
 * IsValid and reads the slots in order until the first Kind of 0.
 */
using VALMEBEX.GameLogic.Data;
using SQLite;

/// <summary>
/// 레이드 보상 CSV
/// </summary>
public class RaidRewardCSV : ISQLiteData
{
    [Indexed]
    public int RaidGroupId { get; set; }

    /// <summary>
    /// Not a table column; a RaidGroupId of 0 marks a blank row.
    /// </summary>
    [Ignore]
    public bool IsValid
    {
        get { return RaidGroupId != 0; }
    }

    public int RewardType { get; set; }
    public float RangeMin { get; set; }
    public float RangeMax { get; set; }
    public int Kind1 { get; set; }
    public int ObjectId1 { get; set; }
    public int Amount1 { get; set; }
    public int Kind2 { get; set; }
    public int ObjectId2 { get; set; }
    public int Amount2 { get; set; }
    public int Kind3 { get; set; }
    public int ObjectId3 { get; set; }
    public int Amount3 { get; set; }
    public int Kind4 { get; set; }
    public int ObjectId4 { get; set; }
    public int Amount4 { get; set; }
    public int Kind5 { get; set; }
    public int ObjectId5 { get; set; }
    public int Amount5 { get; set; }
    public int Kind6 { get; set; }
    public int ObjectId6 { get; set; }
    public int Amount6 { get; set; }
}
