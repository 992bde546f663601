/*
 * Turns each hero level-up row into a HeroLevelupTable holding the level and a per-grade
 * experience list. Everything else comes from the generic SQLiteRepository base, and Holder's
 * static constructor creates the single instance.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

namespace A
{
  /// <summary>
  /// 영웅 레벨업 저장소
  /// </summary>
  public class HeroLevelupRepository : SQLiteRepository<int, HeroLevelupCSV, HeroLevelupTable>, IDataRepository
  {
    private HeroLevelupRepository()
    {
    }

    public override HeroLevelupTable Translate(HeroLevelupCSV csv)
    {
      var clientCSV = new HeroLevelupTable();
      clientCSV.Level = csv.level;
      clientCSV.ExpForGrade = new List<int>();
      // Index 0 holds 0 so that ExpForGrade[g] is the experience for grade g; for example,
      // ExpForGrade[3] is exp_grade_3. The list always has 7 entries.
      clientCSV.ExpForGrade.Add(0);
      clientCSV.ExpForGrade.Add(csv.exp_grade_1);
      clientCSV.ExpForGrade.Add(csv.exp_grade_2);
      clientCSV.ExpForGrade.Add(csv.exp_grade_3);
      clientCSV.ExpForGrade.Add(csv.exp_grade_4);
      clientCSV.ExpForGrade.Add(csv.exp_grade_5);
      clientCSV.ExpForGrade.Add(csv.exp_grade_6);

      return clientCSV;
    }

    public static HeroLevelupRepository Instance
    {
      get { return Holder.instance; }
    }

    private class Holder
    {
      internal static readonly HeroLevelupRepository instance;

      static Holder()
      {
        instance = new HeroLevelupRepository();
      }
    }
  }
}
