using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.CBT;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Cards;
using VALMEBEX.GameLogic.Heroes;

/// <summary>
/// Message types with no payload, used only as signals.
/// </summary>
class CloseTeamCompareMessage : BaseMessage { }

class LeagueTeamInfoMessage : BaseMessage { }
