/*
 * Client-side singleton that maps raid group rows read from SQLite into RaidGroupTable objects
 * through Translate. The one instance lives in a nested class whose static constructor runs the
 * first time Instance is read.
 */
using VALMEBEX.GameLogic.Data;

/// <summary>
/// 레이드 그룹 정보 클라이언트 측 repository.
/// </summary>
public class RaidDataRepository : SQLiteRepository<int, RaidCSV, RaidGroupTable>, IDataRepository
{
    #region singleton

    private RaidDataRepository()
    {
    }

    public static RaidDataRepository Instance
    {
        get { return Nested.instance; }
    }

    private class Nested
    {
        static Nested()
        {
            instance = new RaidDataRepository();
        }

        // ReSharper disable once MemberHidesStaticFromOuterClass
        internal static readonly RaidDataRepository instance;
    }

    #endregion

    /// <summary>
    /// ISQLiteData를 RaidGroupTable으로 번역. OnTheFly()에서 테이블 리스트를 초기화 할 때 번역하여 추가한다.
    /// </summary>
    public override RaidGroupTable Translate(RaidCSV clientCsv)
    {
        var table = new RaidGroupTable();
        table.RaidGroupId = clientCsv.RaidGroupId;
        table.RaidType = clientCsv.RaidType;
        table.BossCount = clientCsv.BossCount;
        table.MaxPlayer = clientCsv.MaxPlayer;
        table.PlayHour = clientCsv.PlayHour;

        // Clearing first and then adding all six boss columns leaves BossIds with exactly six
        // entries in column order, unused slots included, so index 0 is always BossID1 and index 5
        // is BossID6.
        table.BossIds.Clear();
        table.BossIds.Add(clientCsv.BossID1);
        table.BossIds.Add(clientCsv.BossID2);
        table.BossIds.Add(clientCsv.BossID3);
        table.BossIds.Add(clientCsv.BossID4);
        table.BossIds.Add(clientCsv.BossID5);
        table.BossIds.Add(clientCsv.BossID6);

        return table;
    }



}
