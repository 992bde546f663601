/*
 * Loads rank-based league reward rows once from the SQLite store and groups them by league grade.
 * Each row becomes a LeagueRewardTable with its reward type, rank range and up to three items.
 * Find triggers the load itself and returns the whole list for a grade, and Holder creates the
 * single instance.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

namespace A
{
  /// <summary>
  /// Rank별 보상 정보 저장소
  /// </summary>
  public class LeagueRewardRepository : SQLiteRepository, IDataRepository
  {
    private Dictionary<int, List<LeagueRewardTable>> rewardTable;

    private LeagueRewardRepository()
    {
      rewardTable = new Dictionary<int, List<LeagueRewardTable>>();
    }

    public void CheckValidity()
    {
    }

    public bool HasData
    {
      get { return rewardTable != null && rewardTable.Count > 0; }
    }

    public override void OnTheFly()
    {
      if (onTheFlyCompleted)
        return;

      var source = Battle.SqliteStore.Instance.Query<LeagueRewardCSV>();
      // A null result returns before the flag is set, so the next call retries the query.
      if (source == null)
        return;

      foreach (var csv in source)
      {
        if (csv == null || !csv.IsValid)
          continue;

        LeagueRewardTable table = new LeagueRewardTable();
        table.Type = (LeagueRewardType)csv.Type;
        table.RankMin = csv.RankMIN;
        table.RankMax = csv.RankMAX;
        // Item slots with kind 0 count as empty and are skipped.
        if (csv.Item1_Kind != 0)
          table.ItemList.Add(new CommonItemObject(csv.Item1_Kind, csv.Item1_ObjectId, csv.Item1_Amount));
        if (csv.Item2_Kind != 0)
          table.ItemList.Add(new CommonItemObject(csv.Item2_Kind, csv.Item2_ObjectId, csv.Item2_Amount));
        if (csv.Item3_Kind != 0)
          table.ItemList.Add(new CommonItemObject(csv.Item3_Kind, csv.Item3_ObjectId, csv.Item3_Amount));

        List<LeagueRewardTable> list;
        // The first row of a grade creates its list and later rows append to it. Brackets
        // therefore keep the order the query returned them in, and none are dropped.
        if (!rewardTable.TryGetValue(csv.GradeId, out list))
        {
          list = new List<LeagueRewardTable>();
          rewardTable.Add(csv.GradeId, list);
        }
        list.Add(table);
      }

      onTheFlyCompleted = true;
    }

    /// <summary>
    /// The reward brackets of one league grade, or null when it has none.
    /// </summary>
    public List<LeagueRewardTable> Find(int gradeId)
    {
      OnTheFly();
      List<LeagueRewardTable> list;
      rewardTable.TryGetValue(gradeId, out list);
      return list;
    }

    public static LeagueRewardRepository Instance
    {
      get { return Holder.instance; }
    }

    private class Holder
    {
      internal static readonly LeagueRewardRepository instance;

      static Holder()
      {
        instance = new LeagueRewardRepository();
      }
    }
  }
}
