/*
 * Holds one conquest row keyed by ConquestId. ConquestRepository.Translate turns it into a
 * ConquestTable, where several columns are renamed or reinterpreted. Name is localized by
 * ConquestId.
 */
using VALMEBEX.GameLogic.Data;
using Assets.GameClient.Script.Data;
using SQLite;

public class ConquestCSV : LocaleCSVData, ISQLiteData<int>
{
    [PrimaryKey]
    public int ConquestId { get; set; }
    [LocaleText]
    public string Name { get; set; }
    public string ImagePath { get; set; }

    /// <summary>
    /// An int flag: any nonzero value becomes true in ConquestTable.IsEnabled.
    /// </summary>
    public int IsEnabled { get; set; }

    public int OpenRank { get; set; }
    public float OpenTime { get; set; }

    public int ReopenType { get; set; }
    /// <summary>
    /// How this is read depends on ReopenType. Normal uses it as minutes, while Daily truncates it
    /// to a DayOfWeek number from Sunday as 0.
    /// </summary>
    public float ReopenTime { get; set; }

    public int MaxHeroCount { get; set; }
    public int Power { get; set; }

    public int PlayTime { get; set; }

    /// <summary>
    /// Each weakness must be empty or a HeroTypes name. Empty means no entry, and other unknown
    /// text makes Translate throw.
    /// </summary>
    public string Weakness1 { get; set; }
    public string Weakness2 { get; set; }

    public int MaxFriendCount { get; set; }
    public int HeroExp { get; set; }
    
    public int Reward1_Kind { get; set; }
    public int Reward1_ObjectId { get; set; }
    public int Reward1_Amount { get; set; }
    
    public int Reward2_Kind { get; set; }
    public int Reward2_ObjectId { get; set; }
    public int Reward2_Amount { get; set; }
    
    public int Reward3_Kind { get; set; }
    public int Reward3_ObjectId { get; set; }
    public int Reward3_Amount { get; set; }

    public int SocialPoint { get; set; }

    public int Rank { get; set; }
    public int MinutePerCash { get; set; }

    [Ignore]
    public int PrimaryKey
    {
        get { return ConquestId; }
    }

    [Ignore]
    public bool IsValid
    {
        get { return ConquestId != 0; }
    }
}
