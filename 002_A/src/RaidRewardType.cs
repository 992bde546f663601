/// <summary>
/// Two raid reward kinds: ClearBoss is 0, the default, and Rate is 1.
/// </summary>
public enum RaidRewardType
{
	ClearBoss	= 0,
	Rate		= 1,
}
