/*
 * Loads PVE area reward rows keyed by area and star count and serves the reward list for each
 * pair. PVEAreaRewardRepository.OnTheFly reads all rows once into a two-level dictionary, first by
 * area and then by star. Find loads on demand before looking up. HasData reports whether any area
 * has been loaded.
 */
using System.Collections.Generic;
using SQLite;
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class PVEAreaRewardTable
{
	public List<CommonItemObject> Rewards = new List<CommonItemObject>();


	public int Star { get; set; }
}


public class PVEAreaRewardCSV : ISQLiteData
{
	[CompositePrimaryKey]
	public int AreaId { get; set; }

	[CompositePrimaryKey]
	public int Star { get; set; }

	#region ISQLiteData

	[IgnoreAttribute]
	public bool IsValid { get { return AreaId != 0 && Star != 0; } }

	#endregion ISQLiteData


	public int Item1_Kind { get; set; }
	public int Item1_ObjectId { get; set; }
	public int Item1_Amount { get; set; }

	public int Item2_Kind { get; set; }
	public int Item2_ObjectId { get; set; }
	public int Item2_Amount { get; set; }

	public int Item3_Kind { get; set; }
	public int Item3_ObjectId { get; set; }
	public int Item3_Amount { get; set; }
}

namespace GameData
{
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

public class PVEAreaRewardRepository : SQLiteRepository, IDataRepository
{
	Dictionary<int, Dictionary<int, PVEAreaRewardTable>> rewardList = new Dictionary<int, Dictionary<int, PVEAreaRewardTable>>();

	#region Singleton.Class

	private static class Nested
	{
		internal static readonly PVEAreaRewardRepository instance = new PVEAreaRewardRepository();
	}

	private PVEAreaRewardRepository()
	{
	}

	public static PVEAreaRewardRepository Instance
	{
		get { return Nested.instance; }
	}

	#endregion Singleton.Class

	public override void OnTheFly()
	{
		// After one completed load the data is kept. If the query returns null the flag stays
		// unset, so the next call tries again.
		if (onTheFlyCompleted)
			return;

		var source = Battle.SqliteStore.Instance.Query<PVEAreaRewardCSV>();
		if (source == null)
			return;

		foreach (var csv in source)
		{
			if (csv == null || !csv.IsValid)
				continue;

			PVEAreaRewardTable table = new PVEAreaRewardTable();
			table.Star = csv.Star;
			// Item slots with kind 0 are skipped and the rest keep slot order, so kinds 5, 0, 7
			// give two rewards.
			if (csv.Item1_Kind != 0)
				table.Rewards.Add(new CommonItemObject(csv.Item1_Kind, csv.Item1_ObjectId, csv.Item1_Amount));
			if (csv.Item2_Kind != 0)
				table.Rewards.Add(new CommonItemObject(csv.Item2_Kind, csv.Item2_ObjectId, csv.Item2_Amount));
			if (csv.Item3_Kind != 0)
				table.Rewards.Add(new CommonItemObject(csv.Item3_Kind, csv.Item3_ObjectId, csv.Item3_Amount));

			Dictionary<int, PVEAreaRewardTable> byStar;
			if (!rewardList.TryGetValue(csv.AreaId, out byStar))
			{
				byStar = new Dictionary<int, PVEAreaRewardTable>();
				rewardList.Add(csv.AreaId, byStar);
			}
			// Assigning through the indexer means a later row with the same area and star replaces
			// the earlier one instead of throwing.
			byStar[csv.Star] = table;
		}

		onTheFlyCompleted = true;
	}

	/// <summary>
	/// The rewards of an area at this star count, or null.
	/// </summary>
	public PVEAreaRewardTable Find(int areaId, int star)
	{
		OnTheFly();
		Dictionary<int, PVEAreaRewardTable> byStar;
		PVEAreaRewardTable table = null;
		// Returns null when either the area or the star count has no entry. For example, area 4
		// loaded for stars 1 and 2 returns null when asked for star 3.
		if (rewardList.TryGetValue(areaId, out byStar))
			byStar.TryGetValue(star, out table);
		return table;
	}

	#region IDataRepository

	public void CheckValidity()
	{
	}

	public bool HasData
	{
		// Counts areas and does not load anything itself, so it reads false until OnTheFly or Find
		// has run.
		get { return rewardList != null && 0 < rewardList.Count; }
	}

	#endregion IDataRepository
}

}
