/*
 * Declares two message types that carry no data of their own.
 */
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Cards;

class CloseTeamCompareMessage : BaseMessage { }

class LeagueTeamInfoMessage : BaseMessage { }
