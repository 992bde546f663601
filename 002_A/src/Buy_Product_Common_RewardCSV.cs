/*
 * Maps one in-app purchase reward row: a ProductId key, a daily flag and three day-1 reward slots
 * of kind, object id and amount. IAPRewardRepository turns these slots into an item list.
 */
using VALMEBEX.GameLogic.Data;
using A;

/// <summary>
/// 인앱 결제 확률형 지급 정보
/// </summary>
public class Buy_Product_Common_RewardCSV : ISQLiteData, ISQLiteData<int>
{
  public Buy_Product_Common_RewardCSV()
  {
  }

  [SQLite.PrimaryKey]
  public int ProductId { get; set; }

  public int IsDaily { get; set; }

  public int Day1_Kind1 { get; set; }

  public int Day1_ObjectId1 { get; set; }

  public int Day1_Amount1 { get; set; }

  public int Day1_Kind2 { get; set; }

  public int Day1_ObjectId2 { get; set; }

  public int Day1_Amount2 { get; set; }

  public int Day1_Kind3 { get; set; }

  public int Day1_ObjectId3 { get; set; }

  public int Day1_Amount3 { get; set; }

  [SQLite.Ignore]
  [Battle.Computed]
  public int PrimaryKey
  {
    get { return ProductId; }
  }

  [SQLite.Ignore]
  [Battle.Computed]
  public bool IsValid
  {
    // ProductId 0 marks the row invalid, and invalid rows are skipped when loading.
    get { return ProductId != (default(int)); }
  }
}
