using VALMEBEX.GameLogic.Data;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// 룬 정보를 담고 있는 리포지토리.
/// </summary>
public class RuneRepository : LocaleCSVRepository<int, RuneCsv>
{
    #region singleton
    private RuneRepository()
    {
    }

    public static RuneRepository Instance
    {
        get { return Nested.instance; }
    }

    private class Nested
    {
        static Nested()
        {
            instance = new RuneRepository();
        }

        // ReSharper disable once MemberHidesStaticFromOuterClass
        internal static readonly RuneRepository instance;
    }

    #endregion

    /// <summary>
    /// Builds the query for this rune's row in the locale table. Any other CSV type gives an empty
    /// string.
    /// </summary>
    public override string LocaleQuery(LocaleCSVData sourceCSV)
    {
        var csv = sourceCSV as RuneCsv;
        if (csv != null)
        {
            return string.Format("select * from {0} where RuneID = {1}", localeTable, csv.RuneID);
        }

        return string.Empty;
    }

    public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
    {
        var csv = sourceCSV as RuneCsv;
        if (csv != null)
        {
            // Placeholder for missing text, for example "<RuneCsv:Name.1001>", so untranslated
            // entries show up on screen.
            return string.Format("<{0}:{1}.{2}>", typeof(RuneCsv).Name, column, csv.RuneID);
        }

        return string.Empty;
    }

    /// <summary>
    /// The runes of this grade and type (the ones a piece of that grade and type can assemble into), by id.
    /// </summary>
    public List<RuneCsv> GetRunes(int grade, int type)
    {
        OnTheFly();
        return this.dataTable.Values.Where(csv => csv.RuneGrade == grade && csv.RuneType == type).OrderBy(csv => csv.RuneID).ToList();
    }

    /// <summary>
    /// The first rune (by id) of this grade and type, or null.
    /// </summary>
    public RuneCsv GetRune(int grade, int type)
    {
        return GetRunes(grade, type).FirstOrDefault();
    }
}
