/// <summary>
/// Whether a raid group's rank reward was taken (RaidGroupInfo.GroupIsReward, SendManager.SendRaidReward).
/// </summary>
public enum RaidRankRewardState
{
	RaidRankRewardState_None = 0,
	RaidRankReward = 1,
}
