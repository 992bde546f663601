/*
 * Exposes hero skill-upgrade rows keyed by int through the generic SQLiteRepository base, adding
 * only a private constructor and a single instance that Holder creates.
 */
using VALMEBEX.GameLogic.Data;

namespace A
{
  /// <summary>
  /// 영웅 스킬 강화 저장소
  /// </summary>
  public class HeroSkillUpgradeRepository : SQLiteRepository<int, HeroSkillUpgradeCSV>, IDataRepository
  {
    private HeroSkillUpgradeRepository()
    {
    }

    public static HeroSkillUpgradeRepository Instance
    {
      get { return Holder.instance; }
    }

    private class Holder
    {
      internal static readonly HeroSkillUpgradeRepository instance;

      static Holder()
      {
        instance = new HeroSkillUpgradeRepository();
      }
    }
  }
}
