/// <summary>
/// Empty message whose type alone makes the league scene recheck league updates.
/// </summary>
public class CheckLeagueMessage: BaseMessage
{
}
