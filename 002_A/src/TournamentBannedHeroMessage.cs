/*
 * Carries the hero list that SceneTournament stores before opening the ban popup.
 */
using UnityEngine;
using System.Collections.Generic;

class TournamentBannedHeroMessage : BaseMessage
{
	public TournamentBannedHeroMessage(List<GameData.HeroData> heroes)
	{
		BannedHeroes = heroes;
	}
	public List<GameData.HeroData> BannedHeroes
	{
		get; private set;
	}
}
