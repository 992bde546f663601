/*
 * Loads rune research rows in ascending ResearchLevel order, translates each into a
 * RuneResearchTable and keeps them by level in mContents. While loading, it records the levels at
 * which class choice and hero choice turn on. Both level properties call OnTheFly before
 * returning, so reading either one triggers the load.
 */
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;

public class RuneResearchTableRepository : SQLiteRepository<int, Research_RuneCSV, RuneResearchTable>, IDataRepository
{
    /// <summary>
    /// Research level to its translated row; a repeated level replaces the earlier entry.
    /// </summary>
    private Dictionary<int, RuneResearchTable> mContents = new Dictionary<int, RuneResearchTable>();

    private RuneResearchTableRepository()
    {
    }

    // 클래스 선택을 처음으로 해금하는 레벨
    public int ClassEnabledLevel { get { OnTheFly(); return classEnabledLevel; } set { classEnabledLevel = value; } }
    // 히어로 선택을 처음으로 해금하는 레벨
    public int HeroEnabledLevel { get { OnTheFly(); return heroEnabledLevel; } set { heroEnabledLevel = value; } }
    private int classEnabledLevel, heroEnabledLevel;
    
    #region singleton

    public static RuneResearchTableRepository Instance
    {
        get { return Nested.instance; }
    }

    private class Nested
    {
        static Nested()
        {
            instance = new RuneResearchTableRepository();
        }

        // ReSharper disable once MemberHidesStaticFromOuterClass
        internal static readonly RuneResearchTableRepository instance;
    }

    #endregion

    public override RuneResearchTable Translate(Research_RuneCSV csv)
    {
        if (csv == null)
        {
            return null;
        }
        
        var table = new RuneResearchTable();
        table.ResearchLevel = csv.ResearchLevel;
        table.AccountRank = csv.AccountRank;
        table.UpgradePoint = csv.UpgradePoint;
        table.TotalResearchLevel = csv.TotalResearchLevel;
        table.GradeChangeCount.Clear();
        table.GradeChangeCount.Add(RuneGrade.Grade01, csv.Grade1_Change_Count);
        table.GradeChangeCount.Add(RuneGrade.Grade02, csv.Grade2_Change_Count);
        table.GradeChangeCount.Add(RuneGrade.Grade03, csv.Grade3_Change_Count);
        table.GradeCost.Clear();
        table.GradeCost.Add(RuneGrade.Grade01, csv.Grade1_Cost);
        table.GradeCost.Add(RuneGrade.Grade02, csv.Grade2_Cost);
        table.GradeCost.Add(RuneGrade.Grade03, csv.Grade3_Cost);
        // Any non-zero CSV value enables the choice, so 1 and 2 both give true.
        table.EnableClassChoice = (csv.EnableClassChoice != 0);
        table.EnableHeroChoice = (csv.EnableHeroChoice != 0);

        return table;
    }

    public override void OnTheFly()
    {
        if (onTheFlyCompleted)
        {
            return;
        }

        // The ascending order matters, because the unlock-level tracking below compares each row
        // with the one before it.
        const string sqlQuery = "select * from Research_RuneCSV order by ResearchLevel asc";
        var csvList = Battle.SqliteStore.Instance.Query<Research_RuneCSV>(sqlQuery);
        if (csvList == null)
        {
            return;
        }
        
        // Each flag holds whether the previous valid row had the choice enabled; both start false,
        // so a first row with the choice enabled is recorded.
        bool isFirstClass = false;
        bool isFirstHero = false;
        foreach (var csv in csvList)
        {
            if (csv == null || !csv.IsValid)
            {
                continue;
            }
            var researchTable = Translate(csv);
            if (mContents.ContainsKey(csv.ResearchLevel))
            {
                mContents[csv.ResearchLevel] = researchTable;
            }
            else
            {
                mContents.Add(csv.ResearchLevel, researchTable);
            }
            
            // A level is recorded only where the choice turns on after a row without it. For
            // levels 1 to 5 flagged off, on, on, off, on, the value is first 2 and then 5, because
            // each later switch overwrites it.
            if (!isFirstClass && researchTable.EnableClassChoice)
            {
                ClassEnabledLevel = researchTable.ResearchLevel;
            }

            if(!isFirstHero && researchTable.EnableHeroChoice)
            {
                HeroEnabledLevel = researchTable.ResearchLevel;
            }
            isFirstClass = researchTable.EnableClassChoice;
            isFirstHero = researchTable.EnableHeroChoice;
        }
        
        onTheFlyCompleted = true;
    }
}
