/*
 * Provides league grade rows through the generic LocaleCSVRepository base. It supplies the query
 * that fetches a grade's localised text by LeagueGradeId and the placeholder used when that text
 * is missing. Holder creates the single instance.
 */
using VALMEBEX.GameLogic.Data;

namespace A
{
  /// <summary>
  /// 콜로세움 등급 저장소
  /// </summary>
  public class LeagueGradeRepository : LocaleCSVRepository<int, LeagueGradeCSV>
  {
    private LeagueGradeRepository()
    {
    }

    public override string LocaleQuery(LocaleCSVData sourceCSV)
    {
      var csv = sourceCSV as LeagueGradeCSV;
      if (csv != null)
      {
        return string.Format("select * from {0} where LeagueGradeId = {1}", localeTable, csv.LeagueGradeId);
      }
      return string.Empty;
    }

    public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
    {
      var csv = sourceCSV as LeagueGradeCSV;
      if (csv != null)
      {
        // For grade 3 and column title this yields "<LeagueGradeCSV:title.3>". Rows of other types
        // yield an empty string.
        return string.Format("<{0}:{1}.{2}>", typeof (LeagueGradeCSV).Name, column, csv.LeagueGradeId);
      }
      return string.Empty;
    }

    public static LeagueGradeRepository Instance
    {
      get { return Holder.instance; }
    }

    private class Holder
    {
      internal static readonly LeagueGradeRepository instance;

      static Holder()
      {
        instance = new LeagueGradeRepository();
      }
    }
  }
}
