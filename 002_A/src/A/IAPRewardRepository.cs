using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

namespace A
{
  /// <summary>
  /// 인앱 결제 확률형 지급 정보 저장소
  /// </summary>
  public class IAPRewardRepository : SQLiteRepository, IDataRepository
  {
    /// <summary>
    /// Keyed by ProductId, so each product has at most one reward entry.
    /// </summary>
    private Dictionary<int, IAPRewardTable> rewardTable;

    private IAPRewardRepository()
    {
      rewardTable = new Dictionary<int, IAPRewardTable>();
    }

    public ICollection<int> ProductIds
    {
      // Both accessors load on first use; HasData does not, so it stays false until one of them
      // has been called.
      get { OnTheFly(); return rewardTable.Keys; }
    }

    public ICollection<IAPRewardTable> Rewards
    {
      get { OnTheFly(); return rewardTable.Values; }
    }

    public void CheckValidity()
    {
    }

    public bool HasData
    {
      get { return rewardTable != null && rewardTable.Count > 0; }
    }

    public static IAPRewardRepository Instance
    {
      get { return Holder.instance; }
    }

    private class Holder
    {
      internal static readonly IAPRewardRepository instance;

      static Holder()
      {
        instance = new IAPRewardRepository();
      }
    }
  }
}
