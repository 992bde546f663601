using System.Collections.Generic;

/// <summary>
/// Table of Raid Reward Info.
/// </summary>
public class RaidRewardTable
{
    public RaidRewardType RewardType { get; set; }
    public float RangeMin { get; set; }
    public float RangeMax { get; set; }
    public List<CommonItemObject> BossRewardList = new List<CommonItemObject>();

    /// <summary>
    /// bossNum is 1-based. With three rewards, bossNum 3 returns index 2 and bossNum 4 returns
    /// null.
    /// </summary>
    public CommonItemObject GetBossReward(int bossNum)
    {
        // Values of zero or below pass this check and make the indexer throw.
        if (BossRewardList.Count >= bossNum)
        {
            return BossRewardList[bossNum - 1];
        }

        return null;
    }

    /// <summary>
    /// 주어진 등수가 자신의 범위안에 있는지 검사하여 리턴.
    /// </summary>
    /// <param name="range"></param>
    /// <returns></returns>
    public bool IsInRange(float range)
    {
        // Both bounds are inclusive, so a rank that equals RangeMax of one row and RangeMin of the
        // next matches both rows.
        return range >= RangeMin && range <= RangeMax;
    }
}
