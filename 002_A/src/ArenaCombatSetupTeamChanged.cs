/*
 * Message carrying the index of a newly chosen arena combat setup team.
 */
using System;

public class ArenaCombatSetupTeamChanged : BaseMessage
{
    public Int32 SetupTeam;

    public ArenaCombatSetupTeamChanged(Int32 teamIndex)
    {
        this.SetupTeam = teamIndex;
    }
}
