public class SetRewardRecord
{
	public SetRewardRecord()
	{
	}
	//보상 획득 성공 여부
	public bool IsReceived
	{
		get;
		set;
	}

	//획득한 총 골드
	public int RewardGold
	{
		get;
		set;
	}

	//멤버십 추가 골드
	public A.LeagueRewardBonusInfo BonusInfo
	{
		get;
		set;
	}
}
