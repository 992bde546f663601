/*
 * Converts energy research rows into EnergyResearchTable objects. Each object carries the four
 * shared research fields plus bonus energy, reward times and a reward duration. The reward times
 * arrive as one comma-separated text column and are split into a list of integers during
 * Translate. The repository is a lazily built single instance.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

public class EnergyResearchTable : ResearchTable
{
	public int BonusEnergy { get; set; }
	/// <summary>
	/// The list is created with the object, so Translate can append to it straight away.
	/// </summary>
	public List<int> RewardTimeList = new List<int>();
	public int RewardDuration { get; set; }
}

public class Research_EnergyCSV : ISQLiteData<int>
{
	[SQLite.PrimaryKey]
	public int ResearchLevel { get; set; }
	[SQLite.Ignore]
	public bool IsValid { get { return ResearchLevel != 0; } }

	public int AccountRank { get; set; }
	public int TotalResearchLevel { get; set; }
	public int UpgradePoint { get; set; }
	public int BonusEnergy { get; set; }
	public string RewardTime { get; set; }
	public int RewardDuration { get; set; }

	[SQLite.Ignore]
	public int PrimaryKey { get { return ResearchLevel; } }
}

public class Research_EnergySQLiteRepository : SQLiteRepository<int, Research_EnergyCSV, EnergyResearchTable>
{
	private Research_EnergySQLiteRepository() {}

	static public Research_EnergySQLiteRepository Instance { get { return Nested.instance; } }

	override public EnergyResearchTable Translate(Research_EnergyCSV clientCsv)
	{
		// A null row gives a null table instead of throwing.
		if (null == clientCsv) return null;

		EnergyResearchTable newTable = new EnergyResearchTable();

		newTable.ResearchLevel = clientCsv.ResearchLevel;
		newTable.AccountRank = clientCsv.AccountRank;
		newTable.TotalResearchLevel = clientCsv.TotalResearchLevel;
		newTable.UpgradePoint = clientCsv.UpgradePoint;
		newTable.BonusEnergy = clientCsv.BonusEnergy;
		newTable.RewardTimeList.Clear();
		// The column "6,12,18" becomes [6, 12, 18]. int.Parse accepts surrounding spaces. An empty
		// column, a trailing comma or a non-numeric piece makes it throw, and a null column throws
		// at Split.
		string[] timeStrs = clientCsv.RewardTime.Split(',');
		foreach (string timeStr in timeStrs)
		{
			newTable.RewardTimeList.Add(int.Parse(timeStr));
		}
		newTable.RewardDuration = clientCsv.RewardDuration;

		return newTable;
	}

	class Nested
	{
		static Nested() {}
		/// <summary>
		/// Created on the first read of Instance.
		/// </summary>
		static internal readonly Research_EnergySQLiteRepository instance = new Research_EnergySQLiteRepository();
	}
}
