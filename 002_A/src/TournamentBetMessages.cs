/*
 * Defines the vote messages handled by SceneTournamentBetting: a pick of one player index during
 * selection, the bet list reply and the bet submission reply, each wrapping its data.
 */
using UnityEngine;

class TournamentBetSelectMessage : BaseMessage
{
    public TournamentBetSelectMessage(int v1, int v2)
    {
        voteIdx = v1;
    }
    public int voteIdx
    {
        get; set;
    }
}

class TournamentBetListMessage : BaseMessage
{
    public TournamentBetListMessage(NetworkHandlerTournamentBetList.Data data)
    {
        Data = data;
    }

    public NetworkHandlerTournamentBetList.Data Data
    {
        get;
        set;
    }
}

class TournamentBetResultMessage : BaseMessage
{
    public TournamentBetResultMessage(NetworkHandlerTournamentBetting.Data data)
    {
        Data = data;
    }

    public NetworkHandlerTournamentBetting.Data Data
    {
        get;
        set;
    }
}
