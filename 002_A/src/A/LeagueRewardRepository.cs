using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

namespace A
{
  /// <summary>
  /// Rank별 보상 정보 저장소
  /// </summary>
  public class LeagueRewardRepository : SQLiteRepository, IDataRepository
  {
    /// <summary>
    /// Each grade id maps to a list of reward brackets.
    /// </summary>
    private Dictionary<int, List<LeagueRewardTable>> rewardTable;

    private LeagueRewardRepository()
    {
      rewardTable = new Dictionary<int, List<LeagueRewardTable>>();
    }

    public bool HasData
    {
      get { return rewardTable != null && rewardTable.Count > 0; }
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
