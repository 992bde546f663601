/*
 * Stores name/value text constants and reads them back as text, int or float. Name lookups ignore
 * case because the constructor replaces dataTable with a case-insensitive dictionary. All three
 * getters go through Find and treat a missing name as no value.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

public class GameConstantCSV : ISQLiteData<string>
{
	[SQLite.PrimaryKey]
	public string Name { get; set; }
	public string Value { get; set; }

	[SQLite.Ignore]
	public bool IsValid { get { return !string.IsNullOrEmpty(Name); } }

	[SQLite.Ignore]
	public string PrimaryKey { get { return Name; } }
}

public class GameConstantSQLiteRepository : SQLiteRepository<string, GameConstantCSV>
{
	private GameConstantSQLiteRepository() 
	{
		// Keys are compared ordinally without case, so "MaxLevel" and "maxlevel" share one entry.
		dataTable = new Dictionary<string, GameConstantCSV>(StringComparer.OrdinalIgnoreCase);
	}

	/// <summary>
	/// The constant's text, or null when the table has no such name.
	/// </summary>
	public string GetString(string name)
	{
		GameConstantCSV csv = Find(name);
		return csv == null ? null : csv.Value;
	}

	static public GameConstantSQLiteRepository Instance { get { return Nested.instance; } }

	/// <summary>The constant as a number; a missing or non-numeric constant gives defaultValue.</summary>
	public int GetInt(string name, int defaultValue = 0)
	{
		GameConstantCSV csv = Find(name);
		int value;
		// Parses with the invariant culture. " 42 " gives 42, "-3" gives -3, and "4.5" or a null
		// Value gives defaultValue.
		return csv != null && int.TryParse(csv.Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public float GetFloat(string name, float defaultValue = 0f)
	{
		GameConstantCSV csv = Find(name);
		float value;
		// NumberStyles.Float accepts "1.5" and "1e3" but not a thousands separator. So "1,5" gives
		// defaultValue rather than 1.5, whatever the device culture.
		return csv != null && float.TryParse(csv.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	class Nested
	{
		static Nested() { }
		static internal readonly GameConstantSQLiteRepository instance = new GameConstantSQLiteRepository();
	}
}
