/// <summary>
/// The next match's opponent team in the league reply.
/// </summary>
public class LeagueMatchTeam
{
}
