using System;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// Named game constant stored as text; callers parse Value themselves.
/// </summary>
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
		// Constant lookups ignore letter case, so names differing only in case collide as one key.
		dataTable = new Dictionary<string, GameConstantCSV>(StringComparer.OrdinalIgnoreCase);
	}

	static public GameConstantSQLiteRepository Instance { get { return Nested.instance; } }

	class Nested
	{
		static Nested() { }
		static internal readonly GameConstantSQLiteRepository instance = new GameConstantSQLiteRepository();
	}
}
