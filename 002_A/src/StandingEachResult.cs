/// <summary>
/// One team's result of a league day in the league reply.
/// </summary>
public class StandingEachResult : GameData.LeagueTeamRecord
{
}
