/*
 * Maps one in-app purchase product row as read from the database.
 * IAPInformationRepository.Translate converts it into IAPInformationTable, parsing the text
 * category and event dates and turning the int columns Visible, BannerTag and RepeatType into a
 * bool and enums.
 */
using VALMEBEX.GameLogic.Data;
using A;

/// <summary>
/// 인앱결제 판매 정보
/// </summary>
public class IAPInformationCSV : LocaleCSVData, ISQLiteData, ISQLiteData<int>
{
  public IAPInformationCSV()
  {
  }

  [SQLite.PrimaryKey]
  public int ProductId { get; set; }

  public string TabCategory { get; set; }

  public int GroupId { get; set; }

  public string iOS_MarketId { get; set; }

  public string AOS_MarketId { get; set; }

  [LocaleText]
  public string Title { get; set; }

  [LocaleText]
  public string iOS_PriceText { get; set; }

  [LocaleText]
  public string AOS_PriceText { get; set; }

  public string Icon { get; set; }

  public int Visible { get; set; }

  public int BannerTag { get; set; }

  /// <summary>
  /// 아이템 종류
  /// </summary>
  public int Kind { get; set; }

  public int ObjectId { get; set; }

  public int Amount { get; set; }

  public int BonusAmount { get; set; }

  [LocaleText]
  public string EventTitle { get; set; }

  /// <summary>
  /// Event dates are text that DateTime.Parse reads. An empty value leaves the table's date at its
  /// default.
  /// </summary>
  public string EventStart { get; set; }

  public string EventEnd { get; set; }

  public int ExpireDay { get; set; }

  public int RepeatCount { get; set; }

  public int RepeatType { get; set; }

  public string RewardTableCSV { get; set; }

  [SQLite.Ignore]
  [Battle.Computed]
  public int PrimaryKey
  {
    get { return ProductId; }
  }

  [Battle.Computed]
  [SQLite.Ignore]
  public bool IsValid
  {
    // ProductId 0 marks the row invalid.
    get { return ProductId != (default(int)); }
  }
}
