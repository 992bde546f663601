/*
 * Holds help pages. Each page has a title id, a sort order, an image and four localized text
 * columns. The repository keeps the rows themselves rather than converted objects. GetInfoList
 * returns the page ids under one title, ordered by SortingOrder.
 */
using System.Linq;
using VALMEBEX.GameLogic.Data;

public class HelpInfoCSV : LocaleCSVData, ISQLiteData<int>
{
	[SQLite.PrimaryKey]
	public int Id { get; set; }
	public int TitleId { get; set; }
	[LocaleText]
	public string TitleName { get; set; }
	public int SortingOrder { get; set; }
	[LocaleText]
	public string ListName { get; set; }
	public string ContentsImage { get; set; }
	[LocaleText]
	public string ContentsTitle { get; set; }
	[LocaleText]
	public string ContentsText { get; set; }

	[SQLite.Ignore]
	public int PrimaryKey { get { return Id; } }

	[SQLite.Ignore]
	public bool IsValid { get { return !(Id == 0); } }
}

/// <summary>
/// Uses the two-argument base, so no Translate step is needed.
/// </summary>
public class HelpInfoSQLiteRepository : LocaleCSVRepository<int, HelpInfoCSV>
{
	private HelpInfoSQLiteRepository() 
	{
	}

	public override string LocaleQuery(LocaleCSVData sourceCSV)
	{
		HelpInfoCSV csv = sourceCSV as HelpInfoCSV;
		if (csv != null)
			return string.Format("select * from {0} where Id = {1}", localeTable, csv.Id);
		return string.Empty;
	}

	public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
	{
		HelpInfoCSV csv = sourceCSV as HelpInfoCSV;
		if (csv != null)
			return string.Format("<{0}:{1}.{2}>", typeof(HelpInfoCSV).Name, column, csv.Id);
		return string.Empty;
	}

	/// <summary>
	/// The ids of the pages under one help title, in their sorting order.
	/// </summary>
	public System.Collections.Generic.List<int> GetInfoList(int titleId)
	{
		OnTheFly();
		// OrderBy is stable, so pages with the same SortingOrder keep their dictionary enumeration
		// order. A title with no pages gives an empty list, not null.
		return dataTable.Values.Where(csv => csv.TitleId == titleId).OrderBy(csv => csv.SortingOrder).Select(csv => csv.Id).ToList();
	}

	static public HelpInfoSQLiteRepository Instance { get { return Nested.instance; } }

	class Nested
	{
		static Nested() { }
		static internal readonly HelpInfoSQLiteRepository instance = new HelpInfoSQLiteRepository();
	}
}
