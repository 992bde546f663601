/*
 * Holds client-side hero rows. Each row carries display values such as scale and shadow size,
 * starter and upturn settings, and localized name, characteristics, story and role. The repository
 * returns the rows themselves. HeroItems and HeroIds load through OnTheFly before they expose
 * dataTable.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.GameClient.Script.Base;
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class HeroClientCSV : LocaleCSVData, ISQLiteData<int>
{
	/// <summary>
	/// A row built without GradeUpType being set reads 1 instead of 0.
	/// </summary>
	public HeroClientCSV()
	{
		GradeUpType = 1;
	}

	[SQLite.PrimaryKey]
	public int HeroId { get; set; }

	public string StringId { get; set; }
	public string name { get; set; }
	[LocaleText]
	public string localname { get; set; }
	public int default_grade { get; set; }
	public int GradeUpType { get; set; }
	public float scale { get; set; }
	public int shadowSize { get; set; }
	public int is_starter { get; set; }
	public int for_user { get; set; }
	public int condition_type { get; set; }
	public int is_upturn { get; set; }
	public float upturn_addattack_min { get; set; }
	public float upturn_addattack_max { get; set; }
	public string CollectionHeroGet { get; set; }
	[LocaleText]
	public string characteristics { get; set; }
	[LocaleText]
	public string story { get; set; }
	[LocaleText]
	public string role { get; set; }

	[SQLite.Ignore]
	public int PrimaryKey { get { return HeroId; } }
	[SQLite.Ignore]
	public bool IsValid { get { return !(HeroId == 0); } }
}

public class HeroClientCSVRepository : LocaleCSVRepository<int, HeroClientCSV>
{
	private HeroClientCSVRepository() { }

	public ICollection<HeroClientCSV> HeroItems
	{
		get
		{
			// Returns the dictionary's live value collection, not a copy.
			OnTheFly();
			return dataTable.Values;
		}
	}

	public ICollection<int> HeroIds
	{
		get
		{
			// Loads the data before the keys are exposed.
			OnTheFly();
			return dataTable.Keys;
		}
	}

	public static HeroClientCSVRepository Instance { get { return Nested.instance; } }

	public override string LocaleQuery(LocaleCSVData baseCSV)
	{
		HeroClientCSV csv = baseCSV as HeroClientCSV;
		if (csv != null)
			return string.Format("select * from {0} where HeroId = {1}", localeTable, csv.HeroId);
		return string.Empty;
	}

	public override string DefaultLocaleText(LocaleCSVData baseCSV, string column)
	{
		HeroClientCSV csv = baseCSV as HeroClientCSV;
		if (csv != null)
			return string.Format("<{0}:{1}.{2}>", csv.GetType().Name, column, csv.HeroId);
		return string.Empty;
	}

	private class Nested
	{
		static Nested() { }
		static internal readonly HeroClientCSVRepository instance = new HeroClientCSVRepository();
	}
}
