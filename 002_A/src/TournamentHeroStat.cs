/// <summary>
/// Per-hero tournament statistics: a join count as an int, plus survival rate and kill, damage,
/// defence and heal averages as floats.
/// </summary>
public class TournamentHeroStat
{
	public int HeroId
	{
		get;
		set;
	}

	public int TotalJoin
	{
		get;
		set;
	}

	public float SurvivalRate
	{
		get;
		set;
	}

	public float AvgKill
	{
		get;
		set;
	}

	public float AvgDamage
	{
		get;
		set;
	}

	public float AvgDefence
	{
		get;
		set;
	}

	public float AvgHeal
	{
		get;
		set;
	}
}
