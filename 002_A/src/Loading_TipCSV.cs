using VALMEBEX.GameLogic.Data;
using A;

/// <summary>
/// 로딩 팁
/// </summary>
public class Loading_TipCSV : LocaleCSVData, ISQLiteData
{
  public Loading_TipCSV()
  {
  }

  [SQLite.PrimaryKey]
  public int LoadingId { get; set; }

  /// <summary>
  /// The delimiter attribute sits on IsValid, while SceneTypes holds the scene list as text.
  /// </summary>
  [Battle.Computed]
  [SQLite.Ignore]
  [CSVDelimiter(";")]
  public bool IsValid
  {
    get { return LoadingId != (default(int)); }
  }

  /// <summary>
  /// 노출될 씬
  /// </summary>
  public string SceneTypes { get; set; }

  /// <summary>
  /// 팁 내용
  /// </summary>
  [LocaleText]
  public string Text { get; set; }
}
