/*
 * Converts equipment research rows into ResearchEquipTable objects. Each object copies the four
 * shared research fields plus EnchantBonusExp. Translate simply hands the row to the table's
 * constructor. The repository is a lazily built single instance.
 */
using VALMEBEX.GameLogic.Data;

public class ResearchEquipTable : ResearchTable
{
	public float EnchantBonusExp { get; set; }

	/// <summary>
	/// Copies the four base fields and then the equip-only bonus. The row is dereferenced without a
	/// check, so a null row throws NullReferenceException.
	/// </summary>
	public ResearchEquipTable(Research_EquipCSV csv)
	{
		ResearchLevel = csv.ResearchLevel;
		AccountRank = csv.AccountRank;
		TotalResearchLevel = csv.TotalResearchLevel;
		UpgradePoint = csv.UpgradePoint;

		EnchantBonusExp = csv.EnchantBonusExp;
	}
}

public class Research_EquipCSV : ISQLiteData<int>
{
	[SQLite.PrimaryKey]
	public int ResearchLevel { get; set; }
	/// <summary>
	/// Level 0 marks a row as invalid.
	/// </summary>
	[SQLite.Ignore]
	public bool IsValid { get { return ResearchLevel != 0; } }

	public int AccountRank { get; set; }
	public int TotalResearchLevel { get; set; }
	public int UpgradePoint { get; set; }
	public float EnchantBonusExp { get; set; }

	[SQLite.Ignore]
	public int PrimaryKey { get { return ResearchLevel; } }
}

public class Research_EquipSQLiteRepository : SQLiteRepository<int, Research_EquipCSV, ResearchEquipTable>
{
	private Research_EquipSQLiteRepository() {}

	static public Research_EquipSQLiteRepository Instance { get { return Nested.instance; } }

	public override ResearchEquipTable Translate(Research_EquipCSV clientCsv)
	{
		// All of the mapping lives in the ResearchEquipTable constructor.
		return new ResearchEquipTable(clientCsv);
	}

	class Nested
	{
		static Nested() {}
		static internal readonly Research_EquipSQLiteRepository instance = new Research_EquipSQLiteRepository();
	}
}
