using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;

public partial class SpecterChaseEnemySetRepository
{
    /// <summary>
    /// The enemy hero of one set row: id, level, grade, boss flag, scale, condition and the five
    /// equipment columns (equip_id_N in ItemSlot N); null when the set id has no row.
    /// </summary>
    public HeroSetting GetForHeroSetting(int enemySetId)
    {
        SpecterChaseEnemySetCSV csv = Find(enemySetId);
        if (csv == null)
            return null;

        HeroSetting setting = new HeroSetting(csv.hero_id);
        setting.Level = csv.hero_lvl;
        setting.Grade = csv.hero_grade;
        setting.IsBoss = csv.boss != 0;
        setting.ScaleModifier = csv.scale > 0f ? csv.scale : 1.0f;
        setting.Condition = (HeroCondition)csv.condition;

        int[,] equips = { { csv.equip_id_1, csv.equip_enchant_1 }, { csv.equip_id_2, csv.equip_enchant_2 }, { csv.equip_id_3, csv.equip_enchant_3 },
            { csv.equip_id_4, csv.equip_enchant_4 }, { csv.equip_id_5, csv.equip_enchant_5 } };
        for (int i = 0; i < 5; ++i)
        {
            if (equips[i, 0] != 0)
                setting.ItemTable[(ItemSlot)(i + 1)] = new ItemSetting() { ItemId = equips[i, 0], EnchantCount = equips[i, 1] };
        }
        return setting;
    }
}
