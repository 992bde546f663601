/*
 * Loads hero grade-up cost rows from the SQLite store once, into a dictionary keyed by the pair
 * (grade-up type, hero grade), and serves lookups by that pair. Find triggers the load itself, and
 * the single instance is created by the nested Holder's static constructor.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

namespace A
{
  /// <summary>
  /// 영웅 승급 비용 정보 저장소
  /// </summary>
  public class HeroGradeUpCostRepository : SQLiteRepository, IDataRepository
  {
    private Dictionary<KeyValuePair<int,int>, HeroGradeUpCostCsv> costTable;

    private HeroGradeUpCostRepository()
    {
      costTable = new Dictionary<KeyValuePair<int,int>, HeroGradeUpCostCsv>();
    }

    public void CheckValidity()
    {
    }

    public bool HasData
    {
      get { return costTable != null && costTable.Count > 0; }
    }

    public override void OnTheFly()
    {
      if (onTheFlyCompleted)
        return;

      var source = Battle.SqliteStore.Instance.Query<HeroGradeUpCostCsv>();
      // A null result returns before the completed flag is set, so the next call runs the query
      // again.
      if (source == null)
        return;

      foreach (var data in source)
      {
        // Rows with either key part zero are skipped. On a duplicate key the first row wins,
        // because Dictionary.Add would throw on the second.
        if (data != null && data.IsValid && !costTable.ContainsKey(data.GenerateKey()))
          costTable.Add(data.GenerateKey(), data);
      }

      onTheFlyCompleted = true;
    }

    /// <summary>
    /// The cost of raising a hero of this grade-up type from the given grade, or null.
    /// </summary>
    public HeroGradeUpCostCsv Find(int gradeUpType, int heroGrade)
    {
      OnTheFly();
      HeroGradeUpCostCsv data;
      costTable.TryGetValue(new KeyValuePair<int, int>(gradeUpType, heroGrade), out data);
      return data;
    }

    public static HeroGradeUpCostRepository Instance
    {
      get { return Holder.instance; }
    }

    private class Holder
    {
      internal static readonly HeroGradeUpCostRepository instance;

      static Holder()
      {
        instance = new HeroGradeUpCostRepository();
      }
    }
  }
}
