/*
 * Holds one row keyed by HeroGrade. A zero grade is invalid, and ConquestGradeInfoRepository keeps
 * only PointPerHeroGrade.
 */
using SQLite;
using VALMEBEX.GameLogic.Data;

public class ConquestGradeInfoCSV : ISQLiteData<int>
{
    public ConquestGradeInfoCSV()
    {
    }

    [PrimaryKey]
    public int HeroGrade { get; set; }

    [Ignore]
    public bool IsValid
    {
        get { return HeroGrade != 0; }
    }

    public float PointPerHeroGrade { get; set; }

    [Ignore]
    public int PrimaryKey
    {
        get { return HeroGrade; }
    }
}
