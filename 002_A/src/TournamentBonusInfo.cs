/// <summary>
/// A tournament match's reward bonus, as the tournament summary reply gives it; kept per match once received.
/// </summary>
public class TournamentBonusInfo
{
}
