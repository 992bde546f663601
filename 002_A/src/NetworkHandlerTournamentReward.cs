/// <summary>
/// The reply to a finished match's reward request (SceneTournament, TournamentMatchStatusUnit): the match's MatchSetting, whose
/// replay ends with the TournamentSummary that gives the reward; read as a replay.
/// </summary>
public class NetworkHandlerTournamentReward : NetworkHandlerTournamentReplay
{
}
