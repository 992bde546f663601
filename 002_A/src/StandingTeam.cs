/// <summary>
/// One team of the last league standing in the league reply.
/// </summary>
public class StandingTeam : GameData.LeagueRanking
{
}
