using System.Collections.Generic;

public partial class GrowMissionSQLiteRepository
{
	/// <summary>
	/// The growth missions of one package group (GrowMissionCSV.groupid), in no set order.
	/// </summary>
	public List<GrowMissionTable> GetGrowMissionsByType(int groupId)
	{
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
