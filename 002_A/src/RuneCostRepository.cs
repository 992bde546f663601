using VALMEBEX.GameLogic.Data;


/// <summary>
/// 룬 강화 가격 정보를 담는 리포지토리.
/// </summary>
public class RuneCostRepository : SQLiteRepository<RuneCostCsv>, IDataRepository
{
    #region singleton

    /// <summary>
    /// Has no members of its own; all lookups come from the base SQLiteRepository over RuneCostCsv
    /// rows.
    /// </summary>
    private RuneCostRepository()
    {
    }

    /// <summary>
    /// The price of this kind of rune work for a rune grade, or null.
    /// </summary>
    public RuneCostCsv Find(RuneCostType costType, int runeGrade)
    {
        OnTheFly();
        foreach (RuneCostCsv csv in dataList)
        {
            if (csv.CostType == (int)costType && csv.RuneGrade == runeGrade)
                return csv;
        }
        return null;
    }

    public static RuneCostRepository Instance
    {
        get { return Nested.instance; }
    }

    private class Nested
    {
        static Nested()
        {
            instance = new RuneCostRepository();
        }

        // ReSharper disable once MemberHidesStaticFromOuterClass
        internal static readonly RuneCostRepository instance;
    }

    #endregion
}
