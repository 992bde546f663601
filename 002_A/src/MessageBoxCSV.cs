using VALMEBEX.GameLogic.Data;
using A;

/// <summary>
/// 메세지 박스
/// </summary>
public class MessageBoxCSV : LocaleCSVData, ISQLiteData, ISQLiteData<int>
{
  public MessageBoxCSV()
  {
  }

  [SQLite.PrimaryKey]
  public int MessageBoxId { get; set; }

  /// <summary>
  /// 설명
  /// </summary>
  public string Description { get; set; }

  /// <summary>
  /// 타이틀
  /// </summary>
  [LocaleText]
  public string Title { get; set; }

  /// <summary>
  /// 본문
  /// </summary>
  [LocaleText]
  public string Contents { get; set; }

  /// <summary>
  /// OK 버튼 텍스트
  /// </summary>
  [LocaleText]
  public string Ok { get; set; }

  /// <summary>
  /// Cencel 버튼 텍스트
  /// </summary>
  [LocaleText]
  public string Cancel { get; set; }

  [Battle.Computed]
  [SQLite.Ignore]
  public int PrimaryKey
  {
    get { return MessageBoxId; }
  }

  [Battle.Computed]
  [SQLite.Ignore]
  public bool IsValid
  {
    // Id 0 marks an empty row.
    get { return MessageBoxId != (default(int)); }
  }
}
