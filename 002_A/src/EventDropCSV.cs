/*
 * Keeps event drop rows (energy, min, max) keyed by their energy value. Load fills the table from
 * a UTF-8 CSV file parsed by Battle.CsvParser, then sets onTheFlyCompleted. Ids, Find and
 * TryGetValue each call OnTheFly before they read dataTable.
 */
using VALMEBEX.GameLogic.Data;
using VALMEBEX.Core.IO;
using System.Collections.Generic;
using System.Text;

public class EventDropCSVRepository : SQLiteRepository<int, EventDropCSV>
{
	private EventDropCSVRepository() { }

	public static EventDropCSVRepository Instance { get { return Nested.instance; } }

	public void Load(string filePath)
	{
		// Clearing first makes a second Load replace the earlier rows rather than merge with them.
		dataTable.Clear();

		string csvText = TextFileHelper.Load(filePath, Encoding.UTF8);
		IList<EventDropCSV> datas = Battle.CsvParser.Parse<EventDropCSV>(csvText);
		foreach (EventDropCSV data in datas)
		{
			// Rows with energy 0 are dropped, which matches IsValid.
			if (data.energy == 0)
				continue;

			// If two rows share an energy value, the first one in the file is kept and later ones
			// are ignored.
			if (dataTable.ContainsKey(data.energy))
				continue;
			dataTable.Add(data.energy, data);
		}

		// Set only after the table is fully filled.
		onTheFlyCompleted = true;
	}

	public ICollection<int> Ids
	{
		get
		{
			OnTheFly();
			return dataTable.Keys;
		}
	}

	/// <summary>
	/// Returns null when no row has that energy.
	/// </summary>
	public EventDropCSV Find(int id)
	{
		EventDropCSV data;
		if (TryGetValue(id, out data))
			return data;
		return null;
	}

	public bool TryGetValue(int id, out EventDropCSV data)
	{
		OnTheFly(id);
		return dataTable.TryGetValue(id, out data);
	}


	private class Nested
	{
		static Nested() { }
		static internal readonly EventDropCSVRepository instance = new EventDropCSVRepository();
	}
}

public class EventDropCSV : ISQLiteData<int>
{
	[SQLite.PrimaryKey]
	public int energy { get; set; }
	public int min { get; set; }
	public int max { get; set; }

	[SQLite.Ignore]
	public int PrimaryKey { get { return energy; } }

	[SQLite.Ignore]
	public bool IsValid { get { return !(energy == 0); } }
}
