/*
 * Maps one row of the league reward-judging table. The condition columns are strings so a row can
 * leave them null, and LeagueGoldRepository.Translate uses that to decide which conditions the row
 * checks.
 */
using System;
using VALMEBEX.GameLogic.Data;
using A;

namespace Assets.GameClient.Script.Data
{
  /// <summary>
  /// 리그전 보상 판정 테이블
  /// </summary>
  public class LeagueGoldCSV : ISQLiteData, ISQLiteData<int>
  {
    public LeagueGoldCSV()
    {
    }

    [SQLite.PrimaryKey]
    public int Id { get; set; }

    [SQLite.Ignore]
    [Battle.Computed]
    public bool IsValid
    {
      // A row with Id 0 is invalid.
      get { return Id != (default(int)); }
    }

    public int Type { get; set; }

    public string Result { get; set; }

    public string MinSec { get; set; }

    public string MaxSec { get; set; }

    public string LiveHero { get; set; }

    public string KillHero { get; set; }

    public string UseCard { get; set; }

    public string UseCount { get; set; }

    public string HeroMaxKill { get; set; }

    /// <summary>
    /// These five ratio columns fill BonusRatio slots 0 to 4 in this order.
    /// </summary>
    public float Excellent { get; set; }

    public float Good { get; set; }

    public float Fair { get; set; }

    public float Bad { get; set; }

    public float Poor { get; set; }

    [SQLite.Ignore]
    [Battle.Computed]
    public int PrimaryKey
    {
      get { return Id; }
    }
  }
}
