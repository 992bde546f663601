using System.Text;
using Battle;
using SQLite;
using VALMEBEX.Core.IO;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// A hero grade's row: the ratio that scales a hero's power for an expedition (conquest).
/// </summary>
public class HeroGradeTableCSV : ISQLiteData<int>
{
	[PrimaryKey]
	public int Grade { get; set; }

	public float ConquestPowerRatio { get; set; }

	[Ignore]
	public bool IsValid
	{
		get { return this.Grade != 0; }
	}

	[Ignore]
	public int PrimaryKey
	{
		get { return this.Grade; }
	}
}

public class HeroGradeTable : SQLiteRepository<int, HeroGradeTableCSV>
{
	private static readonly HeroGradeTable instance = new HeroGradeTable();

	private HeroGradeTable()
	{
	}

	public static HeroGradeTable Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// A grade without a row keeps the hero's power as it is (ratio 1).
	/// </summary>
	public float GetConquestPowerRatio(int grade)
	{
		HeroGradeTableCSV row;
		this.OnTheFly(grade);
		return this.dataTable.TryGetValue(grade, out row) ? row.ConquestPowerRatio : 1f;
	}
}
