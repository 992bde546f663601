/*
 * Carries the chosen match number and its status to SceneTournament.
 */
using UnityEngine;

class TournamentShowStatusMessage : BaseMessage
{
	public TournamentShowStatusMessage(MatchStatus status, int matchId)
	{
		Status = status;
		MatchIndex = matchId;
	}

	public MatchStatus Status
	{
		get;
		set;
	}

	public int MatchIndex
	{ get; private set; }
}
