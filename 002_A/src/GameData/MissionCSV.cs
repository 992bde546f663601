/*
 * Defines the mission row read from SQLite, converts it into the MissionTable that game code uses,
 * and gathers mission ids. MissionRepository.Translate maps one MissionCSV to a MissionTable: it
 * turns integer flags into booleans, packs up to three reward slots into a list and splits the
 * RunDay text into days. The locale overrides let the base repository fetch and label Title and
 * Description by MissionId. MissionData merges this repository's ids with those of
 * EventMissionRepository.
 */
using System;
using System.Collections.Generic;
using SQLite;
using UnityEngine;
using VALMEBEX;
using VALMEBEX.GameLogic.Data;

public class MissionCSV : LocaleCSVData, ISQLiteData, ISQLiteData<int>
{
	[PrimaryKey]
	public int MissionId { get; set; }
	public int SortingOrder { get; set; }
	
	[LocaleText]
	public string Title { get; set; }
	[LocaleText]
	public string Description { get; set; }
	public int PrevMissionId { get; set; }
	public int Category { get; set; }
	public int groupid { get; set; }
	public int GoalType { get; set; }
	public int IsHero { get; set; }
	public int IsCountType { get; set; }
	public int GoalCount { get; set; }
	public int IsDisplayGoalCount { get; set; }
	public string RunDay { get; set; }

	public int RewardKind1 { get; set; }
	public int RewardObjectId1 { get; set; }
	public int RewardAmount1 { get; set; }

	public int RewardKind2 { get; set; }
	public int RewardObjectId2 { get; set; }
	public int RewardAmount2 { get; set; }

	public int RewardKind3 { get; set; }
	public int RewardObjectId3 { get; set; }
	public int RewardAmount3 { get; set; }

	#region ISQLiteData

	[IgnoreAttribute]
	public bool IsValid	{ get { return MissionId != 0; } }
	[IgnoreAttribute]
	public int PrimaryKey { get { return MissionId; } }

	#endregion ISQLiteData
}

namespace GameData
{
using System;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

public class MissionRepository : LocaleCSVRepository<int, MissionCSV, MissionTable>
{
	#region Singleton.Class

	private static class Nested
	{
		internal static readonly MissionRepository instance = new MissionRepository();
	}

	private MissionRepository()
	{
	}

	public static MissionRepository Instance
	{
		get { return Nested.instance; }
	}

	#endregion Singleton.Class

	#region Overriding

	public override MissionTable Translate(MissionCSV csv)
	{
		MissionTable table = new MissionTable();

		table.MissionId = csv.MissionId;
		table.SortingOrder = csv.SortingOrder;
		table.Title = csv.Title;
		table.Description = csv.Description;
		table.PrevMissionId = csv.PrevMissionId;
		table.Category = (MissionCategory)csv.Category;
		table.GroupId = csv.groupid;
		table.GoalType = csv.GoalType;
		table.IsHero = csv.IsHero > 0;
		table.IsCountType = csv.IsCountType > 0;
		// The goal count is kept only when IsDisplayGoalCount is positive and is otherwise forced
		// to 1, so GoalCount 5 with IsDisplayGoalCount 0 yields 1.
		table.GoalCount = csv.IsDisplayGoalCount > 0 ? csv.GoalCount : 1;
		// Reward slots are read in order 1 to 3, and a slot is kept only when its kind is
		// positive, so kinds 4, 0, 2 give a two-entry list holding slots 1 and 3.
		table.RewardList.Clear();
		if(csv.RewardKind1 > 0)
		{
			var itemObj = new CommonItemObject();
			itemObj.Kind = csv.RewardKind1;
			itemObj.ObjectId = csv.RewardObjectId1;
			itemObj.Amount = csv.RewardAmount1;

			table.RewardList.Add(itemObj);
		}
		if(csv.RewardKind2 > 0)
		{
			var itemObj = new CommonItemObject();
			itemObj.Kind = csv.RewardKind2;
			itemObj.ObjectId = csv.RewardObjectId2;
			itemObj.Amount = csv.RewardAmount2;

			table.RewardList.Add(itemObj);
		}
		if(csv.RewardKind3 > 0)
		{
			var itemObj = new CommonItemObject();
			itemObj.Kind = csv.RewardKind3;
			itemObj.ObjectId = csv.RewardObjectId3;
			itemObj.Amount = csv.RewardAmount3;

			table.RewardList.Add(itemObj);
		}

		// RunDays never returns null, so after translation RunDayList is at least an empty list.
		table.RunDayList = RunDays(csv.RunDay);

		return table;
	}

	/// <summary>The days of a RunDay value ("0,1,2": DayOfWeek numbers).</summary>
	public static List<DayOfWeek> RunDays(string runDay)
	{
		// Entries that fail int.TryParse are dropped and the rest keep their order. Surrounding
		// spaces are accepted, so "1, x,3" gives Monday and Wednesday, and null or empty input
		// gives an empty list.
		var dayList = new List<DayOfWeek>();
		if (!string.IsNullOrEmpty(runDay))
		{
			var dayArr = runDay.Split(',');

			int day;
			foreach (var dayString in dayArr)
			{
				if (int.TryParse(dayString, out day))
				{
					dayList.Add((DayOfWeek)day);
				}
			}
		}
		return dayList;
	}

	public override string LocaleQuery(LocaleCSVData sourceCSV)
	{
		var csv = sourceCSV as MissionCSV;
		if (csv != null)
		{
			// Matches the locale row on MissionId, so id 12 gives "... where MissionId = 12". A
			// null row or a non-MissionCSV row yields an empty string.
			return string.Format("select * from {0} where MissionId = {1}", localeTable, csv.MissionId);
		}

		return string.Empty;
	}

	public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
	{
		var csv = sourceCSV as MissionCSV;
		if (csv != null)
		{
			// The Title column of row 12 falls back to "<MissionCSV:Title.12>".
			return string.Format("<{0}:{1}.{2}>", typeof(MissionCSV).Name, column, csv.MissionId);
		}

		return string.Empty;
	}

	#endregion Overriding

	#region Member

	public System.Collections.Generic.ICollection<int> Ids
	{
		get
		{
			// OnTheFly is called before the keys of dataTable are read.
			OnTheFly();
			return dataTable.Keys;
		}
	}

	#endregion Member
}

}

public class MissionTable
{
	/// <summary>
	/// Starts empty and is filled by Translate from the reward slots whose kind is positive.
	/// </summary>
	public List<CommonItemObject> RewardList = new List<CommonItemObject>();

	public int MissionId { get; set; }

	public int SortingOrder { get; set; }

	public string Title { get; set; }

	public string QuestGoal { get; set; }

	public string Description { get; set; }

	public int PrevMissionId { get; set; }

	public MissionCategory Category { get; set; }

	public int GroupId { get; set; }

	/// <summary>
	/// Holds the DayOfWeek values that RunDays parses from the CSV RunDay text.
	/// </summary>
	public List<DayOfWeek> RunDayList { get; set; }

	public int GoalType { get; set; }

	public bool IsHero { get; set; }

	public bool IsCountType { get; set; }

	public int GoalCount { get; set; }

	public int GroupMaxCount { get; set; }

	public int TutorialId { get; set; }
}

namespace GameData
{
using System;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// Shared holder whose shown member merges mission ids across the regular and event mission
/// repositories.
/// </summary>
public class MissionData
{
	bool dirty;
	public System.Collections.Generic.ICollection<int> AllMissionIds
	{
		get
		{
			// A new set is built on each read, combining ids from both repositories. An id present
			// in both appears once, and changing the result does not touch either repository.
			HashSet<int> m_Union = new HashSet<int>(MissionRepository.Instance.Ids);
			m_Union.UnionWith(EventMissionRepository.Instance.Ids);
			return m_Union;
		}
	}
	public static MissionData Instance
	{
		get
		{
			return Nested.instance;
		}

	}
	/// <summary>
	/// Nested holds the single instance, and the private constructor below keeps other code from
	/// creating more.
	/// </summary>
	private class Nested
	{
		internal static readonly MissionData instance = new MissionData();
	}
	bool initialized;
	Dictionary<int, int> groupCounts = new Dictionary<int, int>();
	Dictionary<int, System.Collections.Generic.List<int>> groupMissionIds = new Dictionary<int, System.Collections.Generic.List<int>>();
	MissionData()
	{
	}
}

}
