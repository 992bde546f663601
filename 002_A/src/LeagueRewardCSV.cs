/*
 * Maps one league reward bracket, keyed jointly by grade, reward type and minimum rank, with a
 * maximum rank and three item slots of kind, object id and amount.
 */
using System;
using VALMEBEX.GameLogic.Data;
using A;

/// <summary>
/// Rank별 보상 정보
/// </summary>
public class LeagueRewardCSV : ISQLiteData
{
  public LeagueRewardCSV()
  {
  }

  [CompositePrimaryKey]
  public int GradeId { get; set; }

  [CompositePrimaryKey]
  public int Type { get; set; }

  [CompositePrimaryKey]
  public int RankMIN { get; set; }

  [SQLite.Ignore]
  [Battle.Computed]
  public bool IsValid
  {
    // Type is part of the key but is not checked here; only GradeId and RankMIN must be nonzero.
    get { return GradeId != (default(int)) && RankMIN != (default(int)); }
  }

  public int RankMAX { get; set; }

  public int Item1_Kind { get; set; }

  public int Item1_ObjectId { get; set; }

  public int Item1_Amount { get; set; }

  public int Item2_Kind { get; set; }

  public int Item2_ObjectId { get; set; }

  public int Item2_Amount { get; set; }

  public int Item3_Kind { get; set; }

  public int Item3_ObjectId { get; set; }

  public int Item3_Amount { get; set; }
}
