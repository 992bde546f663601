/// <summary>
/// Battle kinds in lower case; their names build resource paths.
/// </summary>
public enum CombatTypes
{
	none,
	pve,
	arena,
	raid,
	league,
	tournament,
	collection,
	chase,
}

public static class CombatTypesExtensions
{
	/// <summary>
	/// The battle kind of a match type; the skill preview plays as a collection battle.
	/// </summary>
	public static CombatTypes GetCombatType(this VALMEBEX.GameLogic.Data.MatchTypes matchType)
	{
		switch (matchType)
		{
			case VALMEBEX.GameLogic.Data.MatchTypes.PvE: return CombatTypes.pve;
			case VALMEBEX.GameLogic.Data.MatchTypes.Arena: return CombatTypes.arena;
			case VALMEBEX.GameLogic.Data.MatchTypes.RaidDragon:
			case VALMEBEX.GameLogic.Data.MatchTypes.RaidEfreet:
			case VALMEBEX.GameLogic.Data.MatchTypes.Raid: return CombatTypes.raid;
			case VALMEBEX.GameLogic.Data.MatchTypes.League: return CombatTypes.league;
			case VALMEBEX.GameLogic.Data.MatchTypes.Tournament: return CombatTypes.tournament;
			case VALMEBEX.GameLogic.Data.MatchTypes.SkillPreset: return CombatTypes.collection;
			case VALMEBEX.GameLogic.Data.MatchTypes.Chase: return CombatTypes.chase;
		}
		return CombatTypes.none;
	}
}
