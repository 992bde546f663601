/*
 * Describes the NGUI text rows stored in SQLite and serves them through one shared repository
 * keyed by NGUITextId. Contents is looked up per locale with a query on NGUITextId. The
 * placeholder for its localized columns is just the letter N followed by the id.
 */
using System.Collections.Generic;
using UnityEngine;
using SQLite;
using VALMEBEX.GameLogic.Data;

public class NGUITextCSV : LocaleCSVData, ISQLiteData, ISQLiteData<int>
{
	#region ISQLiteData

	[PrimaryKey] public int NGUITextId { get; set; }
	public string Scene { get; set; }
	public string UIPath { get; set; }

	[LocaleText] public string Contents { get; set; }
	[LocaleTextDesc("Contents")] public string Description { get; set; }

	[IgnoreAttribute]
	public bool IsValid { get { return NGUITextId != 0; } }
	[IgnoreAttribute]
	public int PrimaryKey { get { return NGUITextId; } }

	#endregion ISQLiteData
}

namespace GameData
{
using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class NGUITextRepository : LocaleCSVRepository<int, NGUITextCSV>
{
	#region Singleton.Class

	private static class Nested
	{
		internal static readonly NGUITextRepository instance = new NGUITextRepository();
	}

	private NGUITextRepository()
	{
	}

	public static NGUITextRepository Instance
	{
		get { return Nested.instance; }
	}

	#endregion Singleton.Class

	#region Overriding

	public override string LocaleQuery(LocaleCSVData sourceCSV)
	{
		var csv = sourceCSV as NGUITextCSV;
		if (csv != null)
		{
			// Selects the locale row whose NGUITextId matches. A null argument, or one that is not
			// an NGUITextCSV, yields an empty string.
			return string.Format("select * from {0} where NGUITextId = {1}", localeTable, csv.NGUITextId);
		}

		return string.Empty;
	}

	public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
	{
		var csv = sourceCSV as NGUITextCSV;
		if (csv != null)
		{
			// Unlike the other repositories, this ignores the column, so every localized column of
			// row 42 gets "N42".
			return string.Format("N{0}", csv.NGUITextId);
		}

		return string.Empty;
	}

	#endregion Overriding

	#region Member

	public System.Collections.Generic.ICollection<int> Ids
	{
		get
		{
			OnTheFly();
			return dataTable.Keys;
		}
	}

	#endregion Member
}

}
