/// <summary>
/// Message carrying the id of the starter team whose card was touched. The team panel and every
/// team card react to it.
/// </summary>
internal class SelectStarterTeamMessage : BaseMessage
{
	public SelectStarterTeamMessage(int teamId)
	{
		TeamId = teamId;
	}

	public int TeamId
	{
		get;
		set;
	}
}
