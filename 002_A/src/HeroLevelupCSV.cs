/*
 * Maps one hero level-up row: a level key and the experience needed at that level for grades 1 to
 * 6, which HeroLevelupRepository copies into a list.
 */
using VALMEBEX.GameLogic.Data;
using A;

/// <summary>
/// 영웅 레벨업
/// </summary>
public class HeroLevelupCSV : ISQLiteData, ISQLiteData<int>
{
  public HeroLevelupCSV()
  {
  }

  [SQLite.PrimaryKey]
  public int level { get; set; }

  [Battle.Computed]
  [SQLite.Ignore]
  public bool IsValid
  {
    // Level 0 marks a row invalid.
    get { return level != (default(int)); }
  }

  public int exp_grade_1 { get; set; }

  public int exp_grade_2 { get; set; }

  public int exp_grade_3 { get; set; }

  public int exp_grade_4 { get; set; }

  public int exp_grade_5 { get; set; }

  public int exp_grade_6 { get; set; }

  [Battle.Computed]
  [SQLite.Ignore]
  public int PrimaryKey
  {
    get { return level; }
  }
}
