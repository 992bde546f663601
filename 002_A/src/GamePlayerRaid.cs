/*
 * Keeps the player's raid state on the client: groups of raid battles stored under a string key,
 * ranking lists stored under the same keys, and a weekly training group built locally.
 * SyncRaidList rebuilds the group dictionary from last week's and the current server lists, and
 * adds the training group only when no current list arrives. Most lookups scan every group's
 * battle list for a raid number and map the match back to its key. Battle fields are patched from
 * a pending RaidBattleReponse by UpdateRaidInfo or set directly by UpdateRaidHP, and reward flags
 * are set from reward replies. Training damage records are kept in client string data rather than
 * in this object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Services;
using UnityEngine;
	
public class GamePlayerRaid
{       
    /// <summary>
    /// Raid groups under their string key. This is null until a sync supplies data, and Clear sets
    /// it back to null, so every reader checks for null first.
    /// </summary>
    protected Dictionary<string, RaidGroupInfo> cRaidDict;
    /// <summary>
    /// Ranking lists are stored under the key of the group that holds the raid number, so rankings
    /// can only be set for raids already in cRaidDict.
    /// </summary>
    protected Dictionary<string, List<RaidRanking>> cRaidRankingDict;    
    private bool _IsSyncComplete;
    public DateTime lastRaidListUpdateTime;
    public bool IsSyncComplete
    {
        // True only when the flag is set and the day-of-month of lastRaidListUpdateTime equals the
        // server time's. For example, an update on the 3rd reads false once server time reaches
        // the 4th, so callers see a list from an earlier day as not synced.
        get
        {
            if (!_IsSyncComplete)
            {
                return false;
            }
            return lastRaidListUpdateTime.Day == GamePlayer.Instance.serverTime.Day;
        }
        set
        {
            _IsSyncComplete = value;
        }
    }
    public int TargetRaidId { get; set; }
    public RaidBattleReponse updatedRaidInfo { get; set; }
    
    public GamePlayerRaid()
    {
        // Starts at int.MinValue, the same value the training group uses for LastRaidNo and as the
        // base of training raid numbers.
        TargetRaidId = int.MinValue;
    }
	
    public List<string> GetRaidListKeys()
    {
        if (cRaidDict == null)
        {
            return null;
        }

        // Returns a new list, so callers can iterate it while the dictionary changes.
        return cRaidDict.Keys.ToList<string>();
    }
  
    public List<RaidGroupInfo> GetRaidList()
    {
        if (cRaidDict == null)
        {
            return null;
        }
        
        List<RaidGroupInfo> result = cRaidDict.Values.ToList<RaidGroupInfo>();
        return result;
    }
  
    public int GetRaidListCount()
    {
        return cRaidDict == null ? 0 : cRaidDict.Count;
    }

    /// <summary>
    /// Replaces the group under the key of whichever group currently holds raidNo. A raid number
    /// that is not yet present, or a null dictionary, leaves everything unchanged, so this cannot
    /// add new groups.
    /// </summary>
    public void SetRaidGroup(int raidNo, RaidGroupInfo group)
    {
        string key = GetRaidKeyByRaidNo(raidNo);
        if (string.IsNullOrEmpty(key))
            return;

        cRaidDict[key] = group;
    }

    public RaidGroupInfo GetRaidGroupByKey(string key)
    {        
        if (cRaidDict == null)
        {
            return null;
        }

        if (cRaidDict.ContainsKey(key))
        {           
            return cRaidDict[key];
        }

        return null;
    }

    public RaidGroupInfo GetRaidGroupByRaidNo(int raidNo)
    {
        if (cRaidDict == null)
            return null;

        // Linear scan of every battle in every group that returns the first group containing
        // raidNo, so the cost grows with the total number of battles.
        for (int i = 0; i < cRaidDict.Count; i++)
        {
            RaidGroupInfo group = cRaidDict.Values.ElementAt(i);
            for (int j = 0; j < group.List.Count; j++)
            {
                if (group.List[j].RaidNo == raidNo)
                    return group;
            }
        }

        return null;
    }

    public string GetRaidKeyByRaidNo(int raidNo)
    {
        if (cRaidDict == null)
            return null;

        for (int i = 0; i < cRaidDict.Count; i++)
        {
            RaidGroupInfo group = cRaidDict.Values.ElementAt(i);
            for (int j = 0; j < group.List.Count; j++)
            {
                if (group.List[j].RaidNo == raidNo)
                    return cRaidDict.Keys.ElementAt(i);
            }
        }

        return null;
    }

    public bool HaveIJoinedRaid(int raidNo)
    {
        RaidGroupInfo group = GetRaidGroupByRaidNo(raidNo);
        if(group == null)
            return false;

        // A positive group ranking counts as joined. The training group is built with
        // GroupMyRanking 1, so it always counts.
        return 0 < group.GroupMyRanking;
    }

    /// <summary>
    /// Does nothing when raidNo is in no group. Otherwise it creates the ranking dictionary on
    /// first use and overwrites any earlier list for that group.
    /// </summary>
    public void SetRaidRanking(int raidNo, List<RaidRanking> list)
    {
        string key = GetRaidKeyByRaidNo(raidNo);
        if (string.IsNullOrEmpty(key))
            return;

        if (cRaidRankingDict == null)
            cRaidRankingDict = new Dictionary<string, List<RaidRanking>>();

        cRaidRankingDict[key] = list;
    }

    public List<RaidRanking> GetRaidRankingByKey(string key)
    {
        if (cRaidRankingDict == null)
        {
            return null;
        }

        if (cRaidRankingDict.ContainsKey(key))
        {
            return cRaidRankingDict[key];
        }

        return null;
    }

    public List<RaidRanking> GetRaidRankingByRaidNo(int raidNo)
    {
        string key = GetRaidKeyByRaidNo(raidNo);
        if (string.IsNullOrEmpty(key))
            return null;

        return GetRaidRankingByKey(key);
    }

    public RaidRanking GetMyRaidRankingByRaidNo(int raidNo)
    {
        List<RaidRanking> list = GetRaidRankingByRaidNo(raidNo);
        if (list == null)
            return null;

        // Matches the entry whose AccountNo equals the current player's AccountId, and returns
        // null when the player is absent from the list.
        return list.Find(x => x.AccountNo == GamePlayer.Instance.AccountId);
    }

    /// <summary>
    /// Only changes the boss HP held in memory; unknown raid numbers are ignored.
    /// </summary>
    public void UpdateRaidHP(int raidNo, long hp)
    {
        RaidBattleInfo battle = this.GetRaidBattleByRaidNo(raidNo);
        if (battle != null)
        {
            battle.NowBossHP = hp;
        }
    }

    /// <summary>
    /// Clears and then drops both dictionaries, resets the sync flag through its setter and
    /// discards any pending battle update. SyncRaidList calls this at the start of every sync.
    /// </summary>
    public void Clear()
    {
        if (cRaidDict != null)
        {
            cRaidDict.Clear();
        }

        cRaidDict = null;

        if (cRaidRankingDict != null)
        {
            cRaidRankingDict.Clear();
        }

        cRaidRankingDict = null;

        IsSyncComplete = false;
        updatedRaidInfo = null;
    }

    /// <summary>
    /// Order matters: last week's groups go in first and current groups last. When the current list
    /// is null, the training group is added under the key Training. When the current list is
    /// present, the training group is discarded and the stored training records for each received
    /// group's GroupRaidId are erased. An empty but non-null current list also drops the training
    /// group.
    /// </summary>
    public void SyncRaidList(Dictionary<string, RaidGroupInfo> recvList, Dictionary<string, RaidGroupInfo> recvListLastWeek)
    {
        Clear();

        AddRaidDict(recvListLastWeek);

        // GetRaidTraining returns null on any failure, and then neither branch runs.
        RaidGroupInfo trainingGroup = GetRaidTraining();
        if (trainingGroup != null)
        {
            if (recvList == null)
            {
                if (cRaidDict == null)
                    cRaidDict = new Dictionary<string, RaidGroupInfo>();

                cRaidDict.Add("Training", trainingGroup);
            }
            else
            {
                foreach (RaidGroupInfo group in recvList.Values)
                {
                    ClearRaidTrainingRecord(group.GroupRaidId);
                }
            }
        }

        AddRaidDict(recvList);
        IsSyncComplete = true;
    }

    /// <summary>
    /// The first non-null dictionary is copied; later ones are merged with Add, so a key present in
    /// both last week's list and the current list throws ArgumentException.
    /// </summary>
    private void AddRaidDict(Dictionary<string, RaidGroupInfo> dict)
    {
        if (dict == null)
            return;

        if (cRaidDict == null)
        {
            cRaidDict = new Dictionary<string, RaidGroupInfo>(dict);
        }
        else
        {
            foreach (var pair in dict)
            {
                cRaidDict.Add(pair.Key, pair.Value);
            }
        }
    }

    public bool CanEnterRaidScene()
    {
        return this.cRaidDict != null && this.cRaidDict.Count > 0;
    }

    public bool AnyRaidNotEnded()
    {
        return this.cRaidDict != null && this.cRaidDict.Any(x => x.Value.IsEnded() == false);
    }

    /// <summary>
    /// Applies the pending updatedRaidInfo to its battle and consumes it, returning its raid
    /// number. Returns -1 when nothing is pending or no groups are loaded. The raid number is
    /// returned even when no battle matches, and the pending update stays set when the dictionary
    /// is null.
    /// </summary>
    public int UpdateRaidInfo()
    {
        if (this.updatedRaidInfo == null)
            return -1;

        if (this.cRaidDict == null)
            return -1;

        RaidBattleInfo battle = GetRaidBattleByRaidNo(updatedRaidInfo.RaidNo);
        if (battle != null)
        {
            battle.BattleCount = updatedRaidInfo.BattleCount;
            battle.ChargeUpTime = updatedRaidInfo.ChargeUpTime;
            battle.MyDamage = updatedRaidInfo.MyDamage;
            battle.NowBossHP = updatedRaidInfo.NowBossHP;
        }

        int raidNo = updatedRaidInfo.RaidNo;
        updatedRaidInfo = null;

        return raidNo;
    }

    public RaidBattleInfo GetRaidBattleByRaidNo(int raidNo)
    {
        RaidGroupInfo group = this.GetRaidGroupByRaidNo(raidNo);
        if (group == null)
            return null;

        return group.List.Find(x => x.RaidNo == raidNo);
    }

    /// <summary>
    /// A raid can be battled only when it exists, has started by server time, has not ended, and
    /// its group row is found in RaidDataRepository. Its player count must also be below the
    /// group's MaxPlayer and battles must remain. For example, PlayerCount 4 with MaxPlayer 5 and
    /// BattleCount 1 passes.
    /// </summary>
    public bool CanBattle(int raidNo)
    {
        RaidBattleInfo battle = GetRaidBattleByRaidNo(raidNo);
        if (battle == null)
            return false;

        if (GamePlayer.Instance.serverTime < battle.StartDateTime)
            return false;

        if (battle.IsEnded())
            return false;

        RaidGroupTable groupTable;
        if (RaidDataRepository.Instance.TryGetValue(battle.GroupRaidId, out groupTable))
        {
            return battle.PlayerCount < groupTable.MaxPlayer && battle.BattleCount > 0;
        }

        return false;
    }

    /// <summary>
    /// Clear rewards mark the single battle as rewarded and rate rewards mark its whole group.
    /// Either or both may apply in one reply, and empty or null lists change nothing.
    /// </summary>
    public void OnReceiveRaidReward(int raidNo, A.ClearRateRewardInfo rewardInfo)
    {
        if (rewardInfo == null)
            return;

        if (rewardInfo.Clear != null && rewardInfo.Clear.Count > 0)
        {
            RaidBattleInfo battle = GetRaidBattleByRaidNo(raidNo);
            if (battle != null)
            {
                battle.IsReward = 1;
            }
        }

        if (rewardInfo.Rate != null && rewardInfo.Rate.Count > 0)
        {
            RaidGroupInfo group = GetRaidGroupByRaidNo(raidNo);
            if (group != null)
            {
                group.GroupIsReward = 1;
            }
        }
    }

    /// <summary>
    /// True if any group has ended with a positive ranking and no group reward yet, or if any
    /// battle succeeded without its reward. Returns at the first match.
    /// </summary>
    public bool CanReceiveRaidReward()
    {
        if (cRaidDict == null)
            return false;

        foreach (var group in cRaidDict.Values)
        {
            if (group.IsEnded() && group.GroupIsReward == 0 && group.GroupMyRanking > 0)
            {
                return true;
            }

            foreach (var battle in group.List)
            {
                if (battle.IsSuccess() && battle.IsReward == 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Training groups are excluded from this check and from CanAnyRealRaidJoinBattle.
    /// </summary>
    public bool IsAnyRealRaidPlaying()
    {
        if (cRaidDict == null)
            return false;

        return cRaidDict.Values.Any(raid =>
        {
            return raid.IsTrainingRaid == false && raid.IsEnded() == false;
        });
    }

    public bool CanAnyRealRaidJoinBattle()
    {
        if (cRaidDict == null)
            return false;

        return cRaidDict.Values.Any(raid =>
        {
            return raid.IsTrainingRaid == false && raid.CanJoinBattle();
        });
    }

    /// <summary>
    /// Builds the training group from the league's training raid id and RaidDataRepository. Any
    /// exception is logged and yields null, which SyncRaidList treats as no training group.
    /// </summary>
    private RaidGroupInfo GetRaidTraining()
    {
        try
        {
            int trainingGroupId = GamePlayer.Instance.LeagueComponent.GetLeagueRaidIdForTraining();
            RaidGroupTable tbGroup = RaidDataRepository.Instance.Find(trainingGroupId);
            if (tbGroup == null)
            {
                return null;
            }

            int start = GetTrainigStartTime();
            int end = GetTrainingEndTime();

            // GroupBossCount counts only non-zero boss ids, while LastRaidId takes the first slot
            // as it is.
            RaidGroupInfo group = new RaidGroupInfo
            {
                IsTrainingRaid = true,
                IsGroupRaidEnded = "N",
                IsGroupBossKill = "N",
                GroupRaidId = trainingGroupId,
                GroupBossCount = tbGroup.BossIds.Count(x => x != 0),
                GroupMyRanking = 1,
                GroupIsReward = 0,
                LastBossNum = 1,
                LastRaidNo = int.MinValue,
                LastRaidId = tbGroup.BossIds[0],
                StartTime = start,
                EndTime = end,
                List = GetTrainingRaidBattleList(tbGroup, start, end)
            };

            return group;
        }
        catch (Exception e)
        {
            DebugTools.LogError(e.StackTrace);
            return null;
        }
    }

    /// <summary>
    /// Returns midnight of the Monday of the current server week as a Unix timestamp. DayOfWeek
    /// runs from Sunday 0 to Saturday 6, so Wednesday (3) moves back 2 days and Sunday moves back
    /// 6.
    /// </summary>
    private int GetTrainigStartTime()
    {
        DateTime nowDay = new DateTime(GamePlayer.Instance.serverTime.Year, GamePlayer.Instance.serverTime.Month, GamePlayer.Instance.serverTime.Day);

        var dayOfWeek = (int)GamePlayer.Instance.serverTime.DayOfWeek;
        int moveDay;
        if (dayOfWeek == 0)
            moveDay = -6;
        else
            moveDay = -(dayOfWeek - 1);

        nowDay = nowDay.AddDays(moveDay);

        int start = TimeService.ServerTimeToUnixTimeStamp(nowDay);
        return start;
    }

    /// <summary>
    /// Returns midnight of the following Monday: Wednesday (3) moves 7 - 3 + 1 = 5 days ahead and
    /// Sunday moves 1 day, so the training window spans exactly one week from GetTrainigStartTime.
    /// </summary>
    private int GetTrainingEndTime()
    {
        DateTime nowDay = new DateTime(GamePlayer.Instance.serverTime.Year, GamePlayer.Instance.serverTime.Month, GamePlayer.Instance.serverTime.Day);

        var dayOfWeek = (int)GamePlayer.Instance.serverTime.DayOfWeek;
        int moveDay;
        if (dayOfWeek == 0)
            moveDay = 1;
        else
            moveDay = 7 - dayOfWeek + 1;

        nowDay = nowDay.AddDays(moveDay);
        int end = TimeService.ServerTimeToUnixTimeStamp(nowDay);
        return end;
    }

    /// <summary>
    /// Creates one battle per non-zero boss id. The loop index i keeps counting over zero slots, so
    /// RaidNo is int.MinValue + i and BossNum is i + 1 by slot position. For example, ids {101, 0,
    /// 103} give BossNum 1 and 3 and RaidNo int.MinValue and int.MinValue + 2.
    /// </summary>
    private List<RaidBattleInfo> GetTrainingRaidBattleList(RaidGroupTable table, int start, int end)
    {
        List<RaidBattleInfo> battleList = new List<RaidBattleInfo>();

        for (int i = 0; i < table.BossIds.Count; ++i)
        {
            if (table.BossIds[i] == 0)
            {
                continue;
            }

            RaidEnemyTable enemyTable = RaidEnemyCSVRepository.Instance.Find(table.BossIds[i]);
            long bossHp = GetTrainingBossHP(enemyTable);
            RaidBattleInfo battle = new RaidBattleInfo
            {
                RaidType = "Training",
                RaidTypeNo = 0,
                RaidTypeInfo = string.Empty,
                RaidNo = int.MinValue + i,
                RaidId = table.BossIds[i],
                GroupRaidId = table.RaidGroupId,
                BossNum = i + 1,
                BattleCount = enemyTable.Battlecount,    //횟수
                StartTime = start,
                EndTime = end,
                PlayerCount = 1,
                MyDamage = 0,
                MaxBossHP = bossHp,
                NowBossHP = bossHp,
                IsMyLeague = 0,
                IsReward = 0,
                IsBattleJoin = 0,
                IsBossKill = "N"
            };

            battleList.Add(battle);
        }

        return battleList;
    }

    /// <summary>
    /// HP comes from the hero stat row for the enemy's hero id, grade and level. It is 0 when
    /// either the enemy table or the stat row is missing.
    /// </summary>
    private long GetTrainingBossHP(RaidEnemyTable enemyTable)
    {
        if (enemyTable != null)
        {
            Battle.HeroStats heroStat = HeroStatRepository.Instance.Find(enemyTable.EnemySetting.HeroId, enemyTable.EnemySetting.Grade, enemyTable.EnemySetting.Level);
            if (heroStat != null)
                return heroStat.MaxHitPoint;
        }

        return 0;
    }
    /// <summary>
    /// Records are stored in client string data under the keys RaidTraining_Sum_, _Count_, _Max_
    /// and _Recent_, each suffixed with the group id. A missing value reads as 0, and non-numeric
    /// text makes Parse throw.
    /// </summary>
    public long GetRaidTrainingRecordSum(int raidGroupId)
    {
        string sum = GamePlayer.Instance.GetClientStringData($"RaidTraining_Sum_{raidGroupId}");
        if (string.IsNullOrEmpty(sum))
            return 0;

        return long.Parse(sum);
    }

    public int GetRaidTrainingRecordCount(int raidGroupId)
    {
        string count = GamePlayer.Instance.GetClientStringData($"RaidTraining_Count_{raidGroupId}");
        if (string.IsNullOrEmpty(count))
            return 0;

        return int.Parse(count);
    }

    public long GetRaidTrainingRecordMax(int raidGroupId)
    {
        string max = GamePlayer.Instance.GetClientStringData($"RaidTraining_Max_{raidGroupId}");
        if (string.IsNullOrEmpty(max))
            return 0;

        return long.Parse(max);
    }

    public long GetRaidTrainingRecordRecent(int raidGroupId)
    {
        string recent = GamePlayer.Instance.GetClientStringData($"RaidTraining_Recent_{raidGroupId}");
        if (string.IsNullOrEmpty(recent))
            return 0;

        return long.Parse(recent);
    }

    /// <summary>
    /// Reads each record and writes the updated value without saving, then saves once at the end.
    /// For example, sum 1500, count 2, max 900 and damage 1200 become sum 2700, count 3, max 1200
    /// and recent 1200.
    /// </summary>
    public void SaveRaidTrainingRecord(int raidGroupId, long damage)
    {
        long sum = GetRaidTrainingRecordSum(raidGroupId);
        GamePlayer.Instance.SetClientStringData($"RaidTraining_Sum_{raidGroupId}", (sum + damage).ToString(), false);

        int count = GetRaidTrainingRecordCount(raidGroupId);
        GamePlayer.Instance.SetClientStringData($"RaidTraining_Count_{raidGroupId}", (count + 1).ToString(), false);

        long max = Math.Max(GetRaidTrainingRecordMax(raidGroupId), damage);
        GamePlayer.Instance.SetClientStringData($"RaidTraining_Max_{raidGroupId}", max.ToString(), false);

        GamePlayer.Instance.SetClientStringData($"RaidTraining_Recent_{raidGroupId}", damage.ToString(), false);

        GamePlayer.Instance.SaveClientData();
    }

    /// <summary>
    /// Removes all four record keys for the group and saves. SyncRaidList calls this for every
    /// received group when a current raid list exists.
    /// </summary>
    public void ClearRaidTrainingRecord(int raidGroupId)
    {
        GamePlayer.Instance.RemoveClientStringData($"RaidTraining_Sum_{raidGroupId}");
        GamePlayer.Instance.RemoveClientStringData($"RaidTraining_Count_{raidGroupId}");
        GamePlayer.Instance.RemoveClientStringData($"RaidTraining_Max_{raidGroupId}");
        GamePlayer.Instance.RemoveClientStringData($"RaidTraining_Recent_{raidGroupId}");

        GamePlayer.Instance.SaveClientData();
    }
}
