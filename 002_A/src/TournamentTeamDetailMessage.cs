/*
 * Message with no payload that leads SceneTournament to the team comparison or the ban step.
 */
using UnityEngine;
class TournamentTeamDetailMessage : BaseMessage
{
	public TournamentTeamDetailMessage()
	{
	}
}
