/*
 * ResearchTable holds the fields shared by the hero, equip and energy research tables. The hero
 * variant adds explore and conquest bonus experience, and is built from a Research_HeroCSV row
 * through its constructor. The repository's Translate does nothing but call that constructor, and
 * the repository itself is a lazily built single instance.
 */
using VALMEBEX.GameLogic.Data;

/// <summary>
/// Base for every research table. ResearchLevel mirrors the source row's primary key.
/// </summary>
public class ResearchTable
{
	public int ResearchLevel
	{
		get;
		set;
	}

	public int AccountRank
	{
		get;
		set;
	}

	public int TotalResearchLevel
	{
		get;
		set;
	}

	public int UpgradePoint
	{
		get;
		set;
	}
}

public class ResearchHeroTable : ResearchTable
{
	public float ExploreBonusExp
	{
		get;
		set;
	}
	public float ConquestBonusExp
	{
		get;
		set;
	}

	/// <summary>
	/// Copies the four base fields first and then the two hero-only bonuses. The row is
	/// dereferenced without a check, so a null row throws NullReferenceException.
	/// </summary>
	public ResearchHeroTable(Research_HeroCSV csv)
	{
		ResearchLevel = csv.ResearchLevel;
		AccountRank = csv.AccountRank;
		TotalResearchLevel = csv.TotalResearchLevel;
		UpgradePoint = csv.UpgradePoint;

		ExploreBonusExp = csv.ExploreBonusExp;
		ConquestBonusExp = csv.ConquestBonusExp;
	}
}

public class Research_HeroCSV : ISQLiteData<int>
{
	[SQLite.PrimaryKey]
	public int ResearchLevel
	{
		get;
		set;
	}

	/// <summary>
	/// A research level of 0 marks the row as invalid, so levels have to start above zero.
	/// </summary>
	[SQLite.Ignore]
	public bool IsValid { get { return ResearchLevel != 0; } }

	public int AccountRank
	{
		get;
		set;
	}
	public int TotalResearchLevel
	{
		get;
		set;
	}
	public int UpgradePoint
	{
		get;
		set;
	}
	public float ExploreBonusExp
	{
		get;
		set;
	}
	public float ConquestBonusExp
	{
		get;
		set;
	}

	[SQLite.Ignore]
	public int PrimaryKey { get { return ResearchLevel; } }
}

public class Research_HeroSQLiteRepository : SQLiteRepository<int, Research_HeroCSV, ResearchHeroTable>
{
	private Research_HeroSQLiteRepository() {}

	static public Research_HeroSQLiteRepository Instance { get { return Nested.instance; } }

	public override ResearchHeroTable Translate(Research_HeroCSV clientCsv)
	{
		// All of the mapping lives in the ResearchHeroTable constructor.
		return new ResearchHeroTable(clientCsv);
	}

	class Nested
	{
		static Nested() {}
		static internal readonly Research_HeroSQLiteRepository instance = new Research_HeroSQLiteRepository();
	}
}
