/// <summary>
/// Empty message whose type alone makes the league scene refresh its tab red dots.
/// </summary>
class GetLeagueMessage: BaseMessage
{
}
