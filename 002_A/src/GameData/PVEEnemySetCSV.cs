/*
 * Loads PVE enemy set rows and groups them into PVEEnemySetTable objects, one per EnemySetId, each
 * holding the HeroSetting list built for its enemies. PVEEnemySetRepository.OnTheFly reads the
 * table once, keeps only valid rows and converts each through HeroSettingFactory.ToEnemySetting.
 * Find loads on demand and returns the set or null.
 */
using System.Collections.Generic;
using UnityEngine;
using SQLite;
using VALMEBEX.GameLogic.Data;

public class PVEEnemySetTable
{
	public PVEEnemySetTable()
	{
		WaveEndHPRecovery = 0;
		// Heroes starts empty, and because its setter is private it can only be filled through the
		// list itself.
		Heroes = new List<HeroSetting>();
	}

	/// <summary>
	/// 一回終了ごとに一回復する場合の、回復率です。
	/// </summary>
	public int WaveEndHPRecovery { get; set; }

	public List<HeroSetting> Heroes { get; private set; }
}


public class PVEEnemySetCSV : ISQLiteData
{
	[CompositePrimaryKey]
	public int EnemySetId { get; set; }

	[CompositePrimaryKey]
	public int EnemyIdx { get; set; }

	#region ISQLiteData

	[IgnoreAttribute]
	public bool IsValid { get { return EnemySetId != 0 && 0 < EnemyIdx && hero_id != 0; } }

	#endregion ISQLiteData

	public int ally_hp_up { get; set; }
	public int team_power { get; set; }
	public int hero_id { get; set; }
	public float scale { get; set; }
	public int boss { get; set; }
	public int hero_lvl { get; set; }
	public int hero_grade { get; set; }
	public int skill_lvl_1 { get; set; }
	public int skill_lvl_2 { get; set; }
	public int skill_lvl_3 { get; set; }
	public int equip_id_1 { get; set; }
	public int equip_enchant_1 { get; set; }
	public int equip_id_2 { get; set; }
	public int equip_enchant_2 { get; set; }
	public int equip_id_3 { get; set; }
	public int equip_enchant_3 { get; set; }
	public int equip_id_4 { get; set; }
	public int equip_enchant_4 { get; set; }
	public int equip_id_5 { get; set; }
	public int equip_enchant_5 { get; set; }
	public int condition { get; set; }
}

namespace GameData
{
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.GameLogic.Data;

public class PVEEnemySetRepository : SQLiteRepository, IDataRepository
{
	Dictionary<int, PVEEnemySetTable> enemySetList = new Dictionary<int, PVEEnemySetTable>();

	#region Singleton.Class

	private static class Nested
	{
		internal static readonly PVEEnemySetRepository instance = new PVEEnemySetRepository();
	}

	private PVEEnemySetRepository()
	{
	}

	public static PVEEnemySetRepository Instance
	{
		get { return Nested.instance; }
	}

	#endregion Singleton.Class

	#region IDataRepository

	public void CheckValidity()
	{
	}

	public bool HasData
	{
		// Counts loaded sets only and does not trigger loading itself.
		get { return enemySetList != null && 0 < enemySetList.Count; }
	}

	#endregion IDataRepository

	/// <summary>
	/// Groups the PVEEnemySetCSV rows by EnemySetId into one PVEEnemySetTable each, heroes in EnemyIdx order
	/// (HeroIndex = EnemyIdx - 1). A set's ally_hp_up is its WaveEndHPRecovery.
	/// </summary>
	public override void OnTheFly()
	{
		if (onTheFlyCompleted)
			return;

		var source = Battle.SqliteStore.Instance.Query<PVEEnemySetCSV>();
		// A null query result returns without setting the flag, so the load is retried on the next
		// call.
		if (source == null)
			return;

		// Sorting by set and then by index puts each set's heroes in ascending EnemyIdx, whatever
		// order the query returns.
		foreach (var csv in source.Where(row => row != null && row.IsValid).OrderBy(row => row.EnemySetId).ThenBy(row => row.EnemyIdx))
		{
			PVEEnemySetTable table;
			if (!enemySetList.TryGetValue(csv.EnemySetId, out table))
			{
				table = new PVEEnemySetTable();
				// This is taken from the set's first row, the one with the lowest EnemyIdx;
				// ally_hp_up on the remaining rows is not read.
				table.WaveEndHPRecovery = csv.ally_hp_up;
				enemySetList.Add(csv.EnemySetId, table);
			}
			// Skill levels, equipment ids and enchants are passed in slot order, with
			// equip_enchant_n at the same array position as equip_id_n.
			VALMEBEX.GameLogic.Data.HeroSetting setting = HeroSettingFactory.ToEnemySetting(csv.hero_id, csv.hero_lvl, csv.hero_grade, csv.condition, csv.scale, csv.boss,
				new int[] { csv.skill_lvl_1, csv.skill_lvl_2, csv.skill_lvl_3 },
				new int[] { csv.equip_id_1, csv.equip_id_2, csv.equip_id_3, csv.equip_id_4, csv.equip_id_5 },
				new int[] { csv.equip_enchant_1, csv.equip_enchant_2, csv.equip_enchant_3, csv.equip_enchant_4, csv.equip_enchant_5 });
			// List position and HeroIndex can differ. Indexes 1 and 3 give HeroIndex 0 and 2 at
			// list positions 0 and 1, and rows with a repeated index are both added.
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
