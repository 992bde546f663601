/*
 * Loads in-app purchase reward rows once from the SQLite store and turns each into an
 * IAPRewardTable keyed by ProductId, with up to three day-1 reward items. ProductIds and Rewards
 * load on first access, and Holder creates the single instance.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

namespace A
{
  /// <summary>
  /// 인앱 결제 확률형 지급 정보 저장소
  /// </summary>
  public class IAPRewardRepository : SQLiteRepository, IDataRepository
  {
    private Dictionary<int, IAPRewardTable> rewardTable;

    private IAPRewardRepository()
    {
      rewardTable = new Dictionary<int, IAPRewardTable>();
    }

    public ICollection<int> ProductIds
    {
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

    public override void OnTheFly()
    {
      if (onTheFlyCompleted)
        return;

      var source = Battle.SqliteStore.Instance.Query<Buy_Product_Common_RewardCSV>();
      // A null result returns before the flag is set, so the load is retried on the next access.
      if (source == null)
        return;

      foreach (var csv in source)
      {
        if (csv == null || !csv.IsValid)
          continue;

        IAPRewardTable table = new IAPRewardTable();
        table.ProductId = csv.ProductId;
        table.IsDaily = csv.IsDaily != 0;
        // A slot whose kind is 0 counts as empty and is left out, so RewardList holds 0 to 3
        // items.
        if (csv.Day1_Kind1 != 0)
          table.RewardList.Add(new CommonItemObject(csv.Day1_Kind1, csv.Day1_ObjectId1, csv.Day1_Amount1));
        if (csv.Day1_Kind2 != 0)
          table.RewardList.Add(new CommonItemObject(csv.Day1_Kind2, csv.Day1_ObjectId2, csv.Day1_Amount2));
        if (csv.Day1_Kind3 != 0)
          table.RewardList.Add(new CommonItemObject(csv.Day1_Kind3, csv.Day1_ObjectId3, csv.Day1_Amount3));

        // The indexer overwrites, so a repeated ProductId keeps the last row read.
        rewardTable[csv.ProductId] = table;
      }

      onTheFlyCompleted = true;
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
