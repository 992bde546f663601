/*
 * Message with no payload, on which SceneTournament refreshes the table and resumes match
 * selection.
 */
using UnityEngine;
class TournamentScheduleMessage : BaseMessage
{
	public TournamentScheduleMessage()
	{
	}
}
