using System.Collections.Generic;
using SQLite;
using UnityEngine;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// Rewards for one area at one star level.
/// </summary>
public class PVEAreaRewardTable
{
	public List<CommonItemObject> Rewards = new List<CommonItemObject>();


	public int Star { get; set; }
}


/// <summary>
/// Keyed by the pair AreaId and Star. There can be up to three item slots per row.
/// </summary>
public class PVEAreaRewardCSV : ISQLiteData
{
	[CompositePrimaryKey]
	public int AreaId { get; set; }

	[CompositePrimaryKey]
	public int Star { get; set; }

	#region ISQLiteData

	/// <summary>
	/// Both key parts must be non-zero. A star of 0 is never a valid row.
	/// </summary>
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
	/// <summary>
	/// Outer key and inner key form a two-level lookup. HasData depends only on the outer count.
	/// </summary>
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

	#region IDataRepository

	public bool HasData
	{
		get { return rewardList != null && 0 < rewardList.Count; }
	}

	#endregion IDataRepository
}

}
