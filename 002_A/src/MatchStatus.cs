/// <summary>
/// Match phases from preparation through bans, comparison, rewards and replay; Max equals the phase
/// count.
/// </summary>
public enum MatchStatus
{
	Preparing,
	BanHero,
	TeamCompare,
	RewardInTime,
	RewardAfterTime,
	Replay,
	Max
}
