/*
 * Singleton repository of enemy set rows, built on the base SQLiteRepository keyed by EnemyId.
 * GetForHeroSetting turns one row into a HeroSetting through HeroSettingFactory.ToEnemySetting.
 */
using VALMEBEX.GameLogic.Data;

public partial class SpecterChaseEnemySetRepository : SQLiteRepository<int, SpecterChaseEnemySetCSV>, IDataRepository
{
    private SpecterChaseEnemySetRepository()
        : base()
    {
    }

    public static SpecterChaseEnemySetRepository Instance
    {
        get
        {
            return SpecterChaseEnemySetRepository.Nested.instance;
        }
    }

    private class Nested
    {
        internal static readonly SpecterChaseEnemySetRepository instance;

        static Nested()
        {
            SpecterChaseEnemySetRepository.Nested.instance = new SpecterChaseEnemySetRepository();
        }
    }

    /// <summary>
    /// The enemy hero of one set row; null when the id has no row.
    /// </summary>
    public HeroSetting GetForHeroSetting(int enemyId)
    {
        // Uses the base class's Find for the row.
        SpecterChaseEnemySetCSV csv = Find(enemyId);
        if (csv == null)
            return null;

        // The arrays are built index by index, so equipment id and enchant at the same position
        // belong together, and skill levels run from slot 1 to slot 3.
        return HeroSettingFactory.ToEnemySetting(csv.hero_id, csv.hero_lvl, csv.hero_grade, csv.condition, csv.scale, csv.boss,
            new int[] { csv.skill_lvl_1, csv.skill_lvl_2, csv.skill_lvl_3 },
            new int[] { csv.equip_id_1, csv.equip_id_2, csv.equip_id_3, csv.equip_id_4, csv.equip_id_5 },
            new int[] { csv.equip_enchant_1, csv.equip_enchant_2, csv.equip_enchant_3, csv.equip_enchant_4, csv.equip_enchant_5 });
    }
}
