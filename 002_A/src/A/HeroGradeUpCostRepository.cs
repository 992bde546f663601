using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

namespace A
{
  /// <summary>
  /// 영웅 승급 비용 정보 저장소
  /// </summary>
  public class HeroGradeUpCostRepository : SQLiteRepository, IDataRepository
  {
    /// <summary>
    /// Keyed by the same (GradeUpType, HeroGrade) pair that HeroGradeUpCostCsv.GenerateKey returns.
    /// </summary>
    private Dictionary<KeyValuePair<int,int>, HeroGradeUpCostCsv> costTable;

    private HeroGradeUpCostRepository()
    {
      costTable = new Dictionary<KeyValuePair<int,int>, HeroGradeUpCostCsv>();
    }

    public bool HasData
    {
      // This is false until the table holds at least one row, and also false after a load that
      // produced no rows.
      get { return costTable != null && costTable.Count > 0; }
    }

    public static HeroGradeUpCostRepository Instance
    {
      get { return Holder.instance; }
    }

    /// <summary>
    /// The instance is built on first access to Instance, through the nested class's static
    /// constructor.
    /// </summary>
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
