/*
 * Holds one raid group row, keyed by RaidGroupId, with six fixed boss id columns. A RaidGroupId of
 * 0 marks the row invalid, and the SQLite mapping ignores IsValid and PrimaryKey.
 */
using SQLite;
using VALMEBEX.GameLogic.Data;

public class RaidCSV : VALMEBEX.GameLogic.Data.ISQLiteData, VALMEBEX.GameLogic.Data.ISQLiteData<int>
{
    [PrimaryKey]
    public int RaidGroupId { get; set; }
    [SQLite.IgnoreAttribute]
    [CreateOnLoadAttribute( CreateOnLoad.Lifecycle.RUNTIME_STATIC, CreateOnLoad.Hierarchy.PARENT_SECOND_ONLY )]
    public bool IsValid { get { return RaidGroupId != 0; } }

    public string RaidType { get; set; }
    public int BossCount { get; set; }
    public int MaxPlayer { get; set; }
    public int PlayHour { get; set; }

    /// <summary>
    /// Six fixed columns; RaidGroupTable keeps boss ids in a list instead.
    /// </summary>
    public int BossID1 { get; set; }
    public int BossID2 { get; set; }
    public int BossID3 { get; set; }
    public int BossID4 { get; set; }
    public int BossID5 { get; set; }
    public int BossID6 { get; set; }
    
    [IgnoreAttribute]
    [CreateOnLoadAttribute( CreateOnLoad.Lifecycle.RUNTIME_STATIC, CreateOnLoad.Hierarchy.PARENT_SECOND_ONLY )]
    public int PrimaryKey { get { return RaidGroupId; } }
}
