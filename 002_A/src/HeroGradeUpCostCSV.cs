/*
 * Maps one hero grade-up cost row, keyed jointly by grade-up type and hero grade, with its
 * material and currency costs. The constructor starts every column at 0.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using A;

/// <summary>
/// 영웅 승급 비용 정보
/// </summary>
public class HeroGradeUpCostCsv : ISQLiteData
{
  public HeroGradeUpCostCsv()
  {
    GradeUpType = 0;
    HeroGrade = 0;
    MaterialKind = 0;
    MaterialObjectId = 0;
    MaterialAmount = 0;
    CurrencyObjectId = 0;
    CurrencyAmount = 0;
  }

  [CompositePrimaryKey]
  public int GradeUpType { get; set; }

  [CompositePrimaryKey]
  public int HeroGrade { get; set; }

  [SQLite.Ignore]
  [Battle.Computed]
  public bool IsValid
  {
    // Both key parts must be nonzero; for example, type 1 with grade 0 is invalid.
    get { return GradeUpType != (default(int)) && HeroGrade != (default(int)); }
  }

  public int MaterialKind { get; set; }

  public int MaterialObjectId { get; set; }

  public int MaterialAmount { get; set; }

  public int CurrencyObjectId { get; set; }

  public int CurrencyAmount { get; set; }

  /// <summary>
  /// Returns the pair the repository's dictionary uses as its key.
  /// </summary>
  public KeyValuePair<int, int> GenerateKey()
  {
    return new KeyValuePair<int, int>(GradeUpType, HeroGrade);
  }
}
