/*
 * Loads every RaidRewardCSV row once, turns each into a RaidRewardTable and groups the tables by
 * raid group id in a dictionary. Both Find overloads call OnTheFly first, so the first lookup
 * triggers the load, and the rate overload then picks one table from the group's list by type and
 * range.
 */
using System.Collections.Generic;
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// 레이드 보상 정보를 담고 있는 리포지토리.
/// </summary>
public class RaidRewardRepository : SQLiteRepository, IDataRepository
{
    #region 멤버변수
    /// <summary>
    /// Raid group id to its reward tables, in the order the query returned the rows; filled only by
    /// OnTheFly.
    /// </summary>
    private Dictionary<int, List<RaidRewardTable>> _groupRewardDic;
    #endregion

    #region 초기화
    private RaidRewardRepository()
    {
        _groupRewardDic = new Dictionary<int, List<RaidRewardTable>>();
    }

    public static RaidRewardRepository Instance
    {
        get { return Nested.instance; }
    }

    private class Nested
    {
        static Nested()
        {
            instance = new RaidRewardRepository();
        }

        // ReSharper disable once MemberHidesStaticFromOuterClass
        internal static readonly RaidRewardRepository instance;
    }
    #endregion

    public override void OnTheFly()
    {
        if (onTheFlyCompleted)
            return;

        var source = Battle.SqliteStore.Instance.Query<RaidRewardCSV>();
        // No completion flag is set on a null result, so the next call runs the query again.
        if (source == null)
            return;

        foreach (var csv in source)
        {
            if (csv == null || !csv.IsValid)
                continue;

            RaidRewardTable table = new RaidRewardTable();
            table.RewardType = (RaidRewardType)csv.RewardType;
            table.RangeMin = csv.RangeMin;
            table.RangeMax = csv.RangeMax;
            int[,] items = { { csv.Kind1, csv.ObjectId1, csv.Amount1 }, { csv.Kind2, csv.ObjectId2, csv.Amount2 }, { csv.Kind3, csv.ObjectId3, csv.Amount3 },
                { csv.Kind4, csv.ObjectId4, csv.Amount4 }, { csv.Kind5, csv.ObjectId5, csv.Amount5 }, { csv.Kind6, csv.ObjectId6, csv.Amount6 } };
            // Slots are read until the first one whose Kind is 0: with Kind1 = 3, Kind2 = 0 and
            // Kind3 = 5, only slot 1 becomes a reward, and at most six slots are read.
            for (int i = 0; i < items.GetLength(0) && items[i, 0] != 0; ++i)
                table.BossRewardList.Add(new CommonItemObject(items[i, 0], items[i, 1], items[i, 2]));

            List<RaidRewardTable> list;
            if (!_groupRewardDic.TryGetValue(csv.RaidGroupId, out list))
            {
                list = new List<RaidRewardTable>();
                _groupRewardDic.Add(csv.RaidGroupId, list);
            }
            list.Add(table);
        }

        onTheFlyCompleted = true;
    }

    /// <summary>
    /// Every reward row of one raid group, or null when it has none.
    /// </summary>
    public List<RaidRewardTable> Find(int raidGroupId)
    {
        // Returns the dictionary's own list, not a copy, so a caller that changes it changes later
        // lookups too.
        OnTheFly();
        List<RaidRewardTable> list;
        _groupRewardDic.TryGetValue(raidGroupId, out list);
        return list;
    }

    /// <summary>
    /// The group's reward of this type; a rate reward also needs the rate in its range.
    /// </summary>
    public RaidRewardTable Find(int raidGroupId, RaidRewardType rewardType, float rate)
    {
        List<RaidRewardTable> list = Find(raidGroupId);
        if (list == null)
            return null;
        // ClearBoss matches on type alone; every other type also needs RangeMin <= rate <=
        // RangeMax, both ends inclusive, and the first match in row order wins.
        return list.Find(table => table.RewardType == rewardType && (rewardType == RaidRewardType.ClearBoss || table.IsInRange(rate)));
    }

    public void CheckValidity()
    {
    }

    public bool HasData
    {
        get { return _groupRewardDic != null && _groupRewardDic.Count > 0; }
    }
    
}
