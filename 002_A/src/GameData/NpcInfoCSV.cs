/*
 * Defines NPC info rows with a localized Name, a sprite name and a description, and serves them
 * through a shared repository keyed by Id. The locale overrides query and label rows by Id.
 * GetNpcUnknownInfo supplies a blank entry for ids without a row.
 */
using SQLite;
using UnityEngine;
using VALMEBEX;
using VALMEBEX.GameLogic.Data;

public class NpcInfoCSV : LocaleCSVData, ISQLiteData, ISQLiteData<int>
{
	#region ISQLiteData

	[PrimaryKey]
	public int Id { get; set; }

	[LocaleText]
	public string Name { get; set; }
	public string SpriteName { get; set; }
	public string Desc { get; set; }

	[IgnoreAttribute]
	public int PrimaryKey { get { return Id; } }
	[IgnoreAttribute]
	public bool IsValid { get { return Id != 0; } }

	#endregion ISQLiteData
}

namespace GameData
{
using VALMEBEX.GameLogic.Data;

public class NpcInfoRepository : LocaleCSVRepository<int, NpcInfoCSV>
{
	#region Singleton.Class

	private static class Nested
	{
		internal static readonly NpcInfoRepository instance = new NpcInfoRepository();
	}

	private NpcInfoRepository()
	{
	}

	public static NpcInfoRepository Instance
	{
		get { return Nested.instance; }
	}

	#endregion Singleton.Class

	#region Overriding

	public override string LocaleQuery(LocaleCSVData sourceCSV)
	{
		var csv = sourceCSV as NpcInfoCSV;
		if (csv != null)
		{
			// Matches the locale row on Id; a null row or a non-NpcInfoCSV row gives an empty
			// string.
			return string.Format("select * from {0} where Id = {1}", localeTable, csv.Id);
		}

		return string.Empty;
	}

	public override string DefaultLocaleText(LocaleCSVData sourceCSV, string column)
	{
		var csv = sourceCSV as NpcInfoCSV;
		if (csv != null)
		{
			// The Name column of NPC 9 falls back to "<NpcInfoCSV:Name.9>".
			return string.Format("<{0}:{1}.{2}>", typeof(NpcInfoCSV).Name, column, csv.Id);
		}

		return string.Empty;
	}

	#endregion Overriding

	/// <summary>
	/// The entry shown for an NPC id with no row: no name and no sprite.
	/// </summary>
	public NpcInfoCSV GetNpcUnknownInfo()
	{
		// A fresh object is built on each call, so callers may modify it. Its Id stays 0, which
		// makes IsValid false.
		return new NpcInfoCSV { Name = string.Empty, SpriteName = string.Empty };
	}
}

}
