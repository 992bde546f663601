namespace Protocols
{
	/// <summary>
	/// What a league set summary request asks for (SendManager.SendLeagueSetSummary): the whole summary, or the interaction part only.
	/// </summary>
	public enum SummaryFlag
	{
		Both = 0,
		Interaction = 1,
	}
}
