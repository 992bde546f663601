using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Carries the ban rows from the server so they can be merged into the tournament component.
/// </summary>
class TournamentBannedHeroMessage : BaseMessage
{
	public TournamentBannedHeroMessage(List<r_tournament_team> heroes)
	{
		BannedHeroes = heroes;
	}
	public List<r_tournament_team> BannedHeroes
	{
		get; private set;
	}
}
