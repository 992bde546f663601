using System.Collections.Generic;

public class RaidGroupTable
{
    /// <summary>
    /// 레이드 그룹 정보.
    /// </summary>
    public int RaidGroupId { get; set; }
    public int RaidType { get; set; }
    public int BossCount { get; set; }
    public int MaxPlayer { get; set; }
    public int PlayHour { get; set; }

    /// <summary>
    /// Index 0 is BossID1; callers map a boss number n to BossIds[n - 1].
    /// </summary>
    public List<int> BossIds = new List<int>();

}
