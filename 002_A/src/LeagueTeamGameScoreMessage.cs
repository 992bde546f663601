/// <summary>
/// Asks the league scene to show the game score for one opponent team.
/// </summary>
class LeagueTeamGameScoreMessage: BaseMessage
{
	public int OpponentTeamId;
	public LeagueTeamGameScoreMessage( int opponentId )
	{		
		OpponentTeamId = opponentId;
	}
}
