namespace GameData
{
using System.Collections.Generic;
using System.Linq;

public partial class PVEEnemySetRepository
{
	/// <summary>
	/// Groups the PVEEnemySetCSV rows by EnemySetId into one PVEEnemySetTable each, heroes in EnemyIdx order
	/// (HeroIndex = EnemyIdx - 1). A set's ally_hp_up is its WaveEndHPRecovery.
	/// </summary>
	public override void OnTheFly()
	{
		if (onTheFlyCompleted)
			return;

		var source = Battle.SqliteStore.Instance.Query<PVEEnemySetCSV>();
		if (source == null)
			return;

		foreach (var csv in source.Where(row => row != null && row.IsValid).OrderBy(row => row.EnemySetId).ThenBy(row => row.EnemyIdx))
		{
			PVEEnemySetTable table;
			if (!enemySetList.TryGetValue(csv.EnemySetId, out table))
			{
				table = new PVEEnemySetTable();
				table.WaveEndHPRecovery = csv.ally_hp_up;
				enemySetList.Add(csv.EnemySetId, table);
			}
			VALMEBEX.GameLogic.Data.HeroSetting setting = HeroSettingFactory.ToEnemySetting(csv.hero_id, csv.hero_lvl, csv.hero_grade, csv.condition, csv.scale, csv.boss,
				new int[] { csv.skill_lvl_1, csv.skill_lvl_2, csv.skill_lvl_3 },
				new int[] { csv.equip_id_1, csv.equip_id_2, csv.equip_id_3, csv.equip_id_4, csv.equip_id_5 },
				new int[] { csv.equip_enchant_1, csv.equip_enchant_2, csv.equip_enchant_3, csv.equip_enchant_4, csv.equip_enchant_5 });
			setting.HeroIndex = csv.EnemyIdx - 1;
			table.Heroes.Add(setting);
		}

		onTheFlyCompleted = true;
	}

	/// <summary>
	/// One enemy set, or null when the id has none.
	/// </summary>
	public PVEEnemySetTable Find(int enemySetId)
	{
		OnTheFly();
		PVEEnemySetTable table;
		return enemySetList.TryGetValue(enemySetId, out table) ? table : null;
	}
}

}
