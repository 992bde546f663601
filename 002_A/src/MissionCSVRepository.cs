using System.Collections.Generic;
using SQLite;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// Quest CSV
/// </summary>
public class MissionCSVRepository : VALMEBEX.GameLogic.Data.LocaleCSVRepository<int, QuestMissionCSV, MissionTable>
{
	MissionCSVRepository() {}

	/// <summary>
	/// Copies one mission row into a MissionTable with up to three rewards.
	/// </summary>
	public override MissionTable Translate( QuestMissionCSV csv )
	{
		var table = new MissionTable();
		#region Basic Set		
		table.MissionId = csv.MissionId;
		table.SortingOrder = csv.SortingOrder;
		table.Title = csv.Title;
		table.QuestGoal = csv.QuestGoal;
		table.Description = csv.Description;
        table.PrevMissionId = csv.PrevMissionId;
        table.Category = (MissionCategory)csv.Category;
        table.GroupId = csv.groupid;
		table.GoalType = csv.GoalType;
		table.IsHero = csv.IsHero > 0;
		table.IsCountType = csv.IsCountType > 0;
		// Example: GoalCount 5 with IsDisplayGoalCount 0 gives 1; with 1 it gives 5.
		table.GoalCount = csv.IsDisplayGoalCount > 0 ? csv.GoalCount : 1;
		table.TutorialId = csv.TutorialId;
		table.RunDayList = GameData.MissionRepository.RunDays(csv.RunDay);
		#endregion

		// Rewards keep the order of slots 1 to 3, and slots with kind 0 or less are skipped.
		table.RewardList.Clear();
		if ( csv.RewardKind1 > 0 )
		{
			var reward = new CommonItemObject();
			reward.Kind = csv.RewardKind1;
			reward.ObjectId = csv.RewardObjectId1;
			reward.Amount = csv.RewardAmount1;
			table.RewardList.Add( reward );
		}
		if ( csv.RewardKind2 > 0 )
		{
			var reward = new CommonItemObject();
			reward.Kind = csv.RewardKind2;
			reward.ObjectId = csv.RewardObjectId2;
			reward.Amount = csv.RewardAmount2;
			table.RewardList.Add( reward );
		}
		if ( csv.RewardKind3 > 0 )
		{
			var reward = new CommonItemObject();
			reward.Kind = csv.RewardKind3;
			reward.ObjectId = csv.RewardObjectId3;
			reward.Amount = csv.RewardAmount3;
			table.RewardList.Add( reward );
		}

		return table;
	}

	/// <summary>
	/// LocaleDB에서 Locale Data를 Query하기 위한 SQL Statement 생성
	/// "select * from {LocaleTable} where MissionId = {MissionId}"
	/// </summary>
	/// <param name="sourceCSV">CSV데이터</param>
	/// <returns>Sql Query 문</returns>
	public override string LocaleQuery( LocaleCSVData sourceCSV )
	{
		// The returned text is empty for any other row type.
		var cDisasterGroup = sourceCSV as QuestMissionCSV;
		if (cDisasterGroup != null)
		{
			// The key goes straight into the SQL text; MissionId is an int.
			return string.Format( "select * from {0} where MissionId = {1}", localeTable, cDisasterGroup.MissionId );
		}
		return string.Empty;
	}

	/// <summary>
	/// LocaleData가 없을경우 LocalDB의 값을 대체할 기본 값
	/// "<{ClassName}:{ColumnName}.{PrimaryKey}>"
	/// </summary>
	/// <param name="sourceCSV">CSV 데이터</param>
	/// <param name="column">ColunmName</param>
	/// <returns>값</returns>
	public override string DefaultLocaleText( LocaleCSVData sourceCSV, string column )
	{
		var cDisasterGroup = sourceCSV as QuestMissionCSV;
		if (cDisasterGroup != null)
		{
			// Example: column Title and MissionId 12 give "<QuestMissionCSV:Title.12>".
			return string.Format( "<{0}:{1}.{2}>", typeof( QuestMissionCSV ).Name, column, cDisasterGroup.MissionId );
		}
		return string.Empty;
	}
	
	public ICollection<int> Keys
	{
		get
		{
			OnTheFly();

			return dataTable.Keys;
		}
	}

	/// <summary>
	/// The missions that follow the given one (their PrevMissionId), or null when none does.
	/// </summary>
	public List<int> GetNextIds(int missionId)
	{
		List<int> ids = null;
		foreach (int id in Keys)
		{
			if (dataTable[id].PrevMissionId != missionId)
				continue;
			if (ids == null)
				ids = new List<int>();
			ids.Add(id);
		}
		return ids;
	}

	/// <summary>
	/// The ids of the quest missions.
	/// </summary>
	public List<int> GetQuestIds()
	{
		List<int> ids = new List<int>();
		foreach (int id in Keys)
		{
			if (dataTable[id].Category == MissionCategory.Quest)
				ids.Add(id);
		}
		return ids;
	}

	/// <summary>
	/// The quest at this place in the quest order, or null.
	/// </summary>
	public MissionTable GetSortingMissionTable(int sortingOrder)
	{
		foreach (int id in GetQuestIds())
		{
			if (dataTable[id].SortingOrder == sortingOrder)
				return dataTable[id];
		}
		return null;
	}

	/// <summary>
	/// How many missions share the given mission's group (0 for an unknown mission).
	/// </summary>
	public int GetGroupCount(int missionId)
	{
		MissionTable table = Find(missionId);
		if (table == null)
			return 0;
		int count = 0;
		foreach (int id in Keys)
		{
			if (dataTable[id].GroupId == table.GroupId)
				++count;
		}
		return count;
	}

	public static MissionCSVRepository Instance
	{
		get { return Nested.instance; }
	}
	class Nested { static internal readonly MissionCSVRepository instance = new MissionCSVRepository(); }
}
