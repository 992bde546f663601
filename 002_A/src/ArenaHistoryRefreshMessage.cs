/// <summary>
/// Argument-free signal that ArenaHistoryUI listens for to redraw its rows from stored arena battle
/// history.
/// </summary>
public class ArenaHistoryRefreshMessage : BaseMessage
{
	public ArenaHistoryRefreshMessage()
	{
	}
}
