/*
 * Shows one raid group as a list row: summon and league text, current boss thumbnail, cleared
 * mark, the player's rank or training damage, time left and bosses cleared. A row is bound by the
 * static SetRaidGroup helper or the instance method, both of which store the group key and call
 * RefreshGroupUnit. RefreshGroupUnit looks the group up again from the player's raid component on
 * every call, so calling it again shows the latest data, and a missing group hides the row. Update
 * redraws the time-left label about once per second, and touching the row broadcasts a
 * RaidShowDetailMessage carrying the key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.GameLogic.Data;

public class UnitRaidGroupList : MonoBehaviour
{
    #region Inspector
    [SerializeField]
    GameObject IsNotEmpty;
    [SerializeField]
    UILabel SummonInfo;
    [SerializeField]
    UILabel SummonLeague;
    [SerializeField]
    HeroThumbLarge CurrentBossThumb;
    [SerializeField]
    GameObject IsRaidGroupCleared;
    [SerializeField]
    UILabel MyGroupRank;
    [SerializeField]
    UILabel EndTimeLabel;
    [SerializeField]
    UILabel ClearBossLabel;
    #endregion Inspector
    
    Color32 ClearCount_Raiding = new Color32(255, 255, 255, 255);
    Color32 ClearCount_Success = new Color32(142, 142, 142, 255);
    RaidGroupInfo GroupInfo = null;
    /// <summary>
    /// Time.time of the last time-label refresh, checked against UpdateInterval.
    /// </summary>
    float PrevUpdate = 0f;

    string GroupKey = string.Empty;
    float UpdateInterval = 1f;
    /// <summary>
    /// Cached in RefreshGroupUnit; most setters switch to a training layout from this flag.
    /// </summary>
    bool IsTraining = false;
    
    #region MonoBehaviour Methods
    void Update()
    {
        if (GroupInfo == null)
            return;

        if (Time.time > PrevUpdate + UpdateInterval)
        {
            SetEndTimeLabel();
            PrevUpdate = Time.time;
        }
    }
    #endregion MonoBehaviour Methods

    #region Main Info
    /// <summary>
    /// Lets callers bind a row from a plain GameObject; does nothing when the object is null or has
    /// no UnitRaidGroupList.
    /// </summary>
    public static void SetRaidGroup(GameObject go, string groupKey)
    {
        if (go == null)
            return;

        var unit = go.GetComponent<UnitRaidGroupList>();
        if (unit == null)
            return;

        unit.SetRaidGroup(groupKey);
    }

    public void SetRaidGroup(string groupKey)
    {
        GroupKey = groupKey;
        RefreshGroupUnit();
    }

    public void RefreshGroupUnit()
    {
        GroupInfo = GamePlayer.Instance.RaidComponent.GetRaidGroupByKey(GroupKey);
        
        IsTraining = (GroupInfo != null && GroupInfo.IsTrainingRaid == true);

        // Runs before the null check so the "not empty" marker is also turned off when the group
        // has disappeared.
        SetEmpty();

        if (GroupInfo != null)
        {
            SetSummonInfo();
            SetBossThumb();
            SetCleared();
            SetMyGroupRank();
            SetEndTimeLabel();
            SetClearBossLabel();
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void SetEmpty()
    {
        if (IsNotEmpty)
        {
            IsNotEmpty.SetActive(GroupInfo != null);
        }
    }

    void SetSummonInfo()
    {
        SummonInfo.text = string.Empty;
        SummonLeague.text = string.Empty;

        var groupData = RaidDataRepository.Instance.Find(GroupInfo.GroupRaidId);
        if (groupData != null)
        {
            // This check is case-sensitive, unlike the boss panel's lowercase match.
            if (groupData.RaidType.Contains("League"))
            {
                int leagueIndex = (string.IsNullOrEmpty(GroupInfo.List[0].RaidTypeInfo)) ? 
                    0 : int.Parse(GroupInfo.List[0].RaidTypeInfo);

                var leagueData = A.LeagueGradeRepository.Instance.Find(leagueIndex);
                if (leagueData != null && IsTraining == false)
                {
                    // The league name is shown only while the group's end time is still ahead of
                    // the server clock; after that a different fixed text is shown.
                    if (GroupInfo.EndDateServerTime > GamePlayer.Instance.serverTime)
                    {
                        SummonLeague.text = string.Format(GameData.UITextRepository.Instance.GetText(15120), leagueData.league_name);
                    }
                    else
                    {
                        SummonLeague.text = GameData.UITextRepository.Instance.GetText(15106);
                    }
                }
                else if (IsTraining == true)
                {
                    SummonInfo.text = GameData.UITextRepository.Instance.GetText(15103);
                }
            }
            else
            {
                SummonInfo.text = GameData.UITextRepository.Instance.GetText(15100, GroupInfo.List[0].RaidTypeInfo);
            }
        }
    }

    void SetBossThumb()
    {
        if (CurrentBossThumb == null)
            return;

        // The thumbnail shows the group's current battle, found by its RaidId in the enemy table,
        // and is marked disabled once that battle is cleared.
        var critBattle = GroupInfo.GetCurrentRaidBattle();

        if (critBattle != null)
        {
            var enemyData = RaidEnemyCSVRepository.Instance.Find(critBattle.RaidId);
            if (enemyData != null)
            {
                CurrentBossThumb.InitWithDefaultSkin(enemyData.EnemySetting.HeroId);
                CurrentBossThumb.SetDisabled(critBattle.IsSuccess());
            }
        }
    }

    void SetCleared()
    {
        if (IsRaidGroupCleared == null)
            return;

        if (IsTraining == true)
        {
            IsRaidGroupCleared.SetActive(false);
        }
        else
        {
            IsRaidGroupCleared.SetActive(GroupInfo != null && GroupInfo.IsSuccess());
        }
    }

    void SetMyGroupRank()
    {
        if (MyGroupRank == null)
            return;

        if (IsTraining == true)
        {
            // Training groups show the player's total recorded damage with thousands separators
            // instead of a rank.
            long totalDamage = GamePlayer.Instance.RaidComponent.GetRaidTrainingRecordSum(GroupInfo.GroupRaidId);
            MyGroupRank.text = string.Format(GameData.UITextRepository.Instance.GetText(15104), totalDamage.ToString("N0"));
        }
        else
        {
            // A ranking of 0 is shown as "-".
            MyGroupRank.text = GameData.UITextRepository.Instance.GetText(15101, 
				                (GroupInfo.GroupMyRanking == 0) ? "-" : GroupInfo.GroupMyRanking.ToString() );
        }
    }

    void SetEndTimeLabel()
    {
        if (EndTimeLabel == null)
            return;

        if (IsTraining == true)
        {
            EndTimeLabel.text = string.Empty;
        }
        else
        {
            TimeSpan leftTime = GroupInfo.EndDateServerTime - GamePlayer.Instance.serverTime;
            // Cleared groups and groups past their end show fixed text instead of a countdown.
            EndTimeLabel.text = (GroupInfo.IsSuccess() == true || leftTime.TotalSeconds < 0) ?
                GameData.UITextRepository.Instance.GetText(15107) : GameDataUtility.GetLeftTimeString(leftTime, false, false, true);
        }
    }

    void SetClearBossLabel()
    {
        if (ClearBossLabel == null)
            return;

        if (IsTraining == true)
        {
            ClearBossLabel.text = string.Empty;
        }
        else
        {
            // When the last boss is not yet killed it does not count. Example: LastBossNum 3 gives
            // 2 cleared, or 3 once it is killed, out of GroupBossCount. The label is grey once the
            // group is cleared.
            var killedBossCount = (GroupInfo.IsLastBossKilled() == true) ? GroupInfo.LastBossNum : GroupInfo.LastBossNum - 1;
            ClearBossLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(15102), killedBossCount, GroupInfo.GroupBossCount);
            ClearBossLabel.color = (GroupInfo.IsSuccess() == false) ?
                ClearCount_Raiding : ClearCount_Success;
        }
    }
    #endregion Main Info

    #region Event Methods
    public void OnTouchSelf()
    {
        MessagingSystem.Instance.TriggerMessage(new RaidShowDetailMessage(GroupKey));
    }
	#endregion Event Methods
}
