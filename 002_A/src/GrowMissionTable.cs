/*
 * Converts growth mission rows into GrowMissionTable objects, which add a cash flag and a product
 * id to the base mission fields. Title and Description are localized through LocaleQuery by
 * MissionId, and DefaultLocaleText supplies a placeholder when they are missing. Up to three
 * reward slots become CommonItemObject entries. GetGrowMissionsByType walks every id through Find
 * to collect the missions of one group.
 */
using VALMEBEX.GameLogic.Data;
using System.Linq;
using System.Collections.Generic;

public class GrowMissionTable : MissionTable
{
	public int IsCash { get; set; }
	public int ProductId { get; set; }
}

/// <summary>
/// Raw row. The int flag columns are turned into bools or kept as ints in Translate, and the three
/// reward slots are flattened into separate columns.
/// </summary>
public class GrowMissionCSV : LocaleCSVData, ISQLiteData<int>
{
	[SQLite.PrimaryKey]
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
	public int IsCash { get; set; }
	public int ProductId { get; set; }
	public int RewardKind1 { get; set; }
	public int RewardObjectId1 { get; set; }
	public int RewardAmount1 { get; set; }
	public int RewardKind2 { get; set; }
	public int RewardObjectId2 { get; set; }
	public int RewardAmount2 { get; set; }
	public int RewardKind3 { get; set; }
	public int RewardObjectId3 { get; set; }
	public int RewardAmount3 { get; set; }

	[SQLite.Ignore]
	public bool IsValid { get { return !(MissionId == 0); } }

	[SQLite.Ignore]
	public int PrimaryKey { get { return MissionId; } }
}

public class GrowMissionSQLiteRepository : LocaleCSVRepository<int, GrowMissionCSV, GrowMissionTable>
{
	private GrowMissionSQLiteRepository() { }

	public override GrowMissionTable Translate(GrowMissionCSV csv)
	{
		GrowMissionTable table = new GrowMissionTable();

		table.MissionId = csv.MissionId;
		table.SortingOrder = csv.SortingOrder;
		table.Title = csv.Title;
		table.Description = csv.Description;
		table.PrevMissionId = csv.PrevMissionId;
		// Unchecked cast from int to MissionCategory.
		table.Category = (MissionCategory)csv.Category;
		// The lowercase groupid column feeds GroupId, which GetGrowMissionsByType filters on.
		table.GroupId = csv.groupid;

		table.GoalType = csv.GoalType;
		// Any positive value counts as true, while 0 or a negative value counts as false.
		// IsCountType follows the same rule.
		table.IsHero = csv.IsHero > 0;
		table.IsCountType = csv.IsCountType > 0;
		// When IsDisplayGoalCount is not positive, the goal count is forced to 1. For example,
		// GoalCount 10 with IsDisplayGoalCount 0 gives 1.
		table.GoalCount = csv.IsDisplayGoalCount > 0 ? csv.GoalCount : 1;
		table.IsCash = csv.IsCash;
		table.ProductId = csv.ProductId;

		// RewardList is cleared before the slots are added, so it holds only this row's rewards.
		table.RewardList.Clear();
		// A slot counts only when its kind is positive, and slots are appended in order. If slot 1
		// is empty and slot 2 is set, the list has one entry, taken from slot 2.
		if (csv.RewardKind1 > 0)
		{
			CommonItemObject reward = new CommonItemObject();
			reward.Kind = csv.RewardKind1;
			reward.ObjectId = csv.RewardObjectId1;
			reward.Amount = csv.RewardAmount1;
			table.RewardList.Add(reward);
		}
		if (csv.RewardKind2 > 0)
		{
			CommonItemObject reward = new CommonItemObject();
			reward.Kind = csv.RewardKind2;
			reward.ObjectId = csv.RewardObjectId2;
			reward.Amount = csv.RewardAmount2;
			table.RewardList.Add(reward);
		}
		if (csv.RewardKind3 > 0)
		{
			CommonItemObject reward = new CommonItemObject();
			reward.Kind = csv.RewardKind3;
			reward.ObjectId = csv.RewardObjectId3;
			reward.Amount = csv.RewardAmount3;
			table.RewardList.Add(reward);
		}

		return table;
	}

	public override string LocaleQuery(LocaleCSVData sourceCSV)
	{
		GrowMissionCSV csv = sourceCSV as GrowMissionCSV;
		if (csv != null)
			return string.Format("select * from {0} where MissionId = {1}", localeTable, csv.MissionId);
		return string.Empty;
	}

	public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
	{
		GrowMissionCSV csv = sourceCSV as GrowMissionCSV;
		if (csv != null)
			return string.Format("<{0}:{1}.{2}>", typeof(GrowMissionCSV).Name, column, csv.MissionId);
		return string.Empty;
	}

	public ICollection<int> Ids
	{
		get
		{
			// Loads the data before the keys are handed out.
			OnTheFly();
			return dataTable.Keys;
		}
	}

	static public GrowMissionSQLiteRepository Instance { get { return Nested.instance; } }

	class Nested
	{
		static Nested() { }
		static internal readonly GrowMissionSQLiteRepository instance = new GrowMissionSQLiteRepository();
	}

	/// <summary>
	/// The growth missions of one package group (GrowMissionCSV.groupid), in no set order.
	/// </summary>
	public List<GrowMissionTable> GetGrowMissionsByType(int groupId)
	{
		// Scans every id and translates it through Find, which costs time in proportion to the
		// table on every call. An id that Find does not resolve is skipped, and an empty list
		// means no mission has that group.
		List<GrowMissionTable> list = new List<GrowMissionTable>();
		foreach (int id in Ids)
		{
			GrowMissionTable table = Find(id);
			if (table != null && table.GroupId == groupId)
			{
				list.Add(table);
			}
		}
		return list;
	}
}
