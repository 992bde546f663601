using VALMEBEX.GameLogic.Data;

/// <summary>
/// One event mission row: the columns of MissionCSV, kept in the table EventMissionCSV.
/// </summary>
public class EventMissionCSV : MissionCSV
{
}

namespace GameData
{

/// <summary>
/// Event missions, translated and localized as the normal missions are.
/// </summary>
public class EventMissionRepository : LocaleCSVRepository<int, EventMissionCSV, MissionTable>
{
	private static class Nested
	{
		internal static readonly EventMissionRepository instance = new EventMissionRepository();
	}

	private EventMissionRepository()
	{
	}

	public static EventMissionRepository Instance
	{
		get { return Nested.instance; }
	}

	public override MissionTable Translate(EventMissionCSV csv)
	{
		return MissionRepository.Instance.Translate(csv);
	}

	public override string LocaleQuery(LocaleCSVData sourceCSV)
	{
		var csv = sourceCSV as EventMissionCSV;
		if (csv != null)
		{
			return string.Format("select * from {0} where MissionId = {1}", localeTable, csv.MissionId);
		}

		return string.Empty;
	}

	public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
	{
		var csv = sourceCSV as EventMissionCSV;
		if (csv != null)
		{
			return string.Format("<{0}:{1}.{2}>", typeof(EventMissionCSV).Name, column, csv.MissionId);
		}

		return string.Empty;
	}
}

}
