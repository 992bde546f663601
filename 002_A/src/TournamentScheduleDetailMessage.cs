/*
 * Message with no payload, on which SceneTournament invalidates its match table.
 */
using UnityEngine;

class TournamentScheduleDetailMessage : BaseMessage
{
	public TournamentScheduleDetailMessage()
	{
	}
}
