/*
 * Holds the league reward-judging rows and looks up a bonus ratio for a match outcome. Translate
 * converts each text-typed row into a LeagueGoldCsvEx and records in CheckParameters which
 * conditions the row fills in. Each public Get…Ratio method chooses one combination of conditions
 * and passes FindRatio a predicate. FindRatio scans rows in ascending id and returns the first row
 * whose condition set is exactly that combination and whose predicate holds. The ratio returned is
 * the column selected by the team-power comparison.
 */
using System;
using VALMEBEX.GameLogic.Data;
using Assets.GameClient.Script.Data;

namespace A
{
  /// <summary>
  /// 리그전 보상 판정 테이블 저장소
  /// </summary>
  public class LeagueGoldRepository : SQLiteRepository<int, LeagueGoldCSV, LeagueGoldCsvEx>, IDataRepository
  {
    private LeagueGoldRepository()
    {
    }

    public override LeagueGoldCsvEx Translate(LeagueGoldCSV clientCsv)
    {
      var clientCSV = new LeagueGoldCsvEx();
      clientCSV.id = clientCsv.Id;
      clientCSV.CheckParameters = LeagueGoldParameters.None;
      clientCSV.uiLine = clientCsv.Type;
      // Convert.ToInt32 turns a null string into 0 but throws on non-numeric text.
      clientCSV.Result = Convert.ToInt32(clientCsv.Result);
      // Result "0" takes the killed-hero count and "1" the living-hero count. Any other value,
      // null included, sets both Result and HeroCount to -1.
      if (clientCsv.Result == "0")
      {
        clientCSV.HeroCount = Convert.ToInt32(clientCsv.KillHero);
      }
      else if (clientCsv.Result == "1")
      {
        clientCSV.HeroCount = Convert.ToInt32(clientCsv.LiveHero);
      }
      else
      {
        clientCSV.Result = -1;
        clientCSV.HeroCount = -1;
      }
      clientCSV.BattleTimeMin = Convert.ToInt32(clientCsv.MinSec);
      clientCSV.BattleTimeMax = Convert.ToInt32(clientCsv.MaxSec);
      clientCSV.UseCard = Convert.ToInt32(clientCsv.UseCard);
      clientCSV.CardCountered = Convert.ToInt32(clientCsv.UseCount);
      clientCSV.HeroMaxKill = Convert.ToInt32(clientCsv.HeroMaxKill);
      // Slots 0 to 4 hold Excellent through Poor, and FindRatio reads slot (int)compare.
      clientCSV.BonusRatio[0] = clientCsv.Excellent;
      clientCSV.BonusRatio[1] = clientCsv.Good;
      clientCSV.BonusRatio[2] = clientCsv.Fair;
      clientCSV.BonusRatio[3] = clientCsv.Bad;
      clientCSV.BonusRatio[4] = clientCsv.Poor;

      // A condition is flagged whenever its column is non-null. For example, a row with Result
      // "1", LiveHero "3" and the rest null gets Result | HeroCount.
      if (clientCsv.Result != null)
      {
        clientCSV.CheckParameters |= LeagueGoldParameters.Result;
      }
      if (clientCsv.KillHero != null || clientCsv.LiveHero != null)
      {
        clientCSV.CheckParameters |= LeagueGoldParameters.HeroCount;
      }
      // Battle time is flagged only when both bounds are present.
      if (clientCsv.MinSec != null && clientCsv.MaxSec != null)
      {
        clientCSV.CheckParameters |= LeagueGoldParameters.BattleTime;
      }
      if (clientCsv.UseCard != null)
      {
        clientCSV.CheckParameters |= LeagueGoldParameters.UseCard;
      }
      if (clientCsv.UseCount != null)
      {
        clientCSV.CheckParameters |= LeagueGoldParameters.CardCountered;
      }
      if (clientCsv.HeroMaxKill != null)
      {
        clientCSV.CheckParameters |= LeagueGoldParameters.HeroMaxKill;
      }

      return clientCSV;
    }

    /// <summary>
    /// The bonus ratio of the first row (by id) that checks exactly these conditions and matches;
    /// index is that row's UI line. No row gives ratio 0 and index 0.
    /// </summary>
    private float FindRatio(LeagueGoldParameters checks, Func<LeagueGoldCsvEx, bool> match, LeagueGoldTeamPowerCompare compare, out int index)
    {
      OnTheFly();
      // Keys are copied and sorted so the first match is the lowest id, not whichever entry the
      // dictionary happens to enumerate first.
      var keys = new System.Collections.Generic.List<int>(dataTable.Keys);
      keys.Sort();
      foreach (int key in keys)
      {
        LeagueGoldCsvEx row = dataTable[key];
        // This is an equality test, not a subset test: a row that also checks HeroCount never
        // answers GetResultRatio.
        if (row.CheckParameters == checks && match(row))
        {
          index = row.uiLine;
          return row.BonusRatio[(int)compare];
        }
      }
      index = 0;
      return 0f;
    }

    public float GetResultRatio(int result, LeagueGoldTeamPowerCompare compare, out int index)
    {
      return FindRatio(LeagueGoldParameters.Result, row => row.Result == result, compare, out index);
    }

    public float GetHeroResultRatio(int result, int heroCount, LeagueGoldTeamPowerCompare compare, out int index)
    {
      return FindRatio(LeagueGoldParameters.Result | LeagueGoldParameters.HeroCount, row => row.Result == result && row.HeroCount == heroCount, compare, out index);
    }

    public float GetPlayTimeRatio(int result, int playTime, LeagueGoldTeamPowerCompare compare, out int index)
    {
      // Both bounds are inclusive; for example, bounds 60 and 120 match play times 60 through 120.
      return FindRatio(LeagueGoldParameters.Result | LeagueGoldParameters.BattleTime, row => row.Result == result && row.BattleTimeMin <= playTime && playTime <= row.BattleTimeMax, compare, out index);
    }

    public float GetUseCardRatio(int useCard, LeagueGoldTeamPowerCompare compare, out int index)
    {
      return FindRatio(LeagueGoldParameters.UseCard, row => row.UseCard == useCard, compare, out index);
    }

    public float GetUseCountRatio(int useCount, LeagueGoldTeamPowerCompare compare, out int index)
    {
      return FindRatio(LeagueGoldParameters.CardCountered, row => row.CardCountered == useCount, compare, out index);
    }

    public float GetKillCountRatio(int heroMaxKill, LeagueGoldTeamPowerCompare compare, out int index)
    {
      return FindRatio(LeagueGoldParameters.HeroMaxKill, row => row.HeroMaxKill == heroMaxKill, compare, out index);
    }

    public static LeagueGoldRepository Instance
    {
      get { return Holder.instance; }
    }

    private class Holder
    {
      internal static readonly LeagueGoldRepository instance;

      static Holder()
      {
        instance = new LeagueGoldRepository();
      }
    }
  }
}
