/// <summary>
/// League reward categories: overall rank plus per-stat rankings such as kills and healing.
/// </summary>
public enum LeagueRewardType
{
	LeagueRankReward,
	KillCountRankReward,
	DamageRankReward,
	DefenceRankReward,
	SurviveRankReward,
	HealRankReward,
	SkillRankReward
}
