using System.Collections.Generic;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// The match settings the team compare panel starts: my battle team for the mode, with the cards, order and
/// initial target chosen on the panel, against the league team or the tournament opponent.
/// </summary>
public static class MatchSettingUtility
{
	/// <summary>
	/// Null when the opponent is not among the league's teams.
	/// </summary>
	public static MatchSetting CreateLeagueSetting(int opponentId, IList<int> cards, HeroOrder order, int initialTargetHeroId)
	{
		LeagueTeamInfo opponent = GamePlayer.Instance.LeagueComponent.GetTeamInfo(opponentId);
		if (opponent == null)
			return null;

		MatchMetadata metadata = new MatchMetadata();
		metadata.SeasonId = GamePlayer.Instance.LeagueComponent.idSeason;
		metadata.LeagueId = GamePlayer.Instance.LeagueComponent.idLeague;
		return new MatchSetting(metadata, MatchTypes.League, "default", CreateMyTeam(MatchTypes.League, cards, order, initialTargetHeroId), opponent.EnemyTeamSetting);
	}

	/// <summary>
	/// The opponent is the one the tournament holds for my current match (opponentId is that player).
	/// </summary>
	public static MatchSetting CreateTournamentSetting(int opponentId, IList<int> cards, HeroOrder order, int initialTargetHeroId)
	{
		TeamSetting opponent = GamePlayer.Instance.TournamentComponent.GetOpponentTeamSetting();
		if (opponent == null)
			return null;

		return new MatchSetting(new MatchMetadata(), MatchTypes.Tournament, "default", CreateMyTeam(MatchTypes.Tournament, cards, order, initialTargetHeroId), opponent);
	}

	private static TeamSetting CreateMyTeam(MatchTypes matchType, IList<int> cards, HeroOrder order, int initialTargetHeroId)
	{
		TeamSetting setting = new TeamSetting(GamePlayer.Instance.TeamComponent.GetMyBattleTeam(matchType));
		setting.StrategyCards.Clear();
		foreach (int card in cards)
		{
			setting.StrategyCards.Add(card);
		}
		setting.InitialOrder = order;
		setting.InitialTarget = initialTargetHeroId;
		return setting;
	}
}
