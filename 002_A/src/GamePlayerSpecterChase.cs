using System;
using System.Collections;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Services;
using UnityEngine;
using System.Linq;

public class GamePlayerSpecterChase
{
    #region Stage
    private Dictionary<int, A.ClearInfo> ClearedStageInfo = new Dictionary<int, A.ClearInfo>();
    #endregion

    #region Stage Team
    /// <summary>
    /// 리셋 횟수 차감을 기록하기 위한 Key
    /// </summary>
    private const string ResetTicketDepletionRecordKey = "SpecterChaseTicketDepleteDay";

    /// <summary>
    /// 초기화 이용권 수 백업
    /// </summary>
    private int resetTicketCount = 0;

    /// <summary>
    /// 현재 스테이지 팀.
    /// 스테이지 고유 아이디 : 영웅 인덱스
    /// </summary>
    private Dictionary<int, int> CurrentStageTeam = new Dictionary<int, int>();

    /// <summary>
    /// 초기화 이용권 수
    /// </summary>
    public int ResetTicketCount
    {
        // 수동으로 다시 채우면, 다음날가 아니니까 복구시키지 말고 그냥 값 보내세요
        get
        {
            var d = GamePlayer.Instance.GetClientStringData(ResetTicketDepletionRecordKey);
            // The record holds only the day of month. Convert throws on any non-numeric stored
            // value.
            var dateStamp = string.IsNullOrEmpty(d) ? 0 : Convert.ToInt32(d);

            // On a day of month other than the one recorded at depletion, at least 1 ticket is
            // reported even if the backup is 0. The same day number in a later month still counts
            // as the depletion day.
            if (dateStamp != GamePlayer.Instance.serverTime.Day)
            {
                return Mathf.Max(resetTicketCount, 1);
            }

            return resetTicketCount;
        }
    }
    #endregion

    #region Stage Enemy
    private int enemyGroupId = 0;

    public int EnemyGroupId { get { return enemyGroupId; } }

    #endregion

    #region Stage Basic
    public GamePlayerSpecterChase()
    {

    }

    /// <summary>
    /// 초기화 이용권 수치 설정
    /// </summary>
    /// <param name="count"></param>
    public void SyncResetTicketCount(int count)
    {
        resetTicketCount = count;

        // The day is recorded only when the count reaches 0. A refill later that same day returns
        // the real value instead of the minimum of 1.
        if (resetTicketCount == 0)
        {
            // 초기화 기회가 없는데, 강제로 가져오려 할 때 메시지와 이용권 구매를 유도하기 위함
            // 수동으로 다시 채우면, 다음날가 아니니까 복구시키지 말고 그냥 값 보내세요
            GamePlayer.Instance.SetClientStringData(ResetTicketDepletionRecordKey, GamePlayer.Instance.serverTime.Day.ToString(), true);
        }
    }

    /// <summary>
    /// Certificate 데이터 동기화 : 인증 통신 등 다른 통신 시에도 모두 공유되므로, 주의 해서 사용해야함
    /// </summary>
    /// <param name="clearList">스테이지 클리어 정보</param>
    /// <param name="enemyGroupId">적 그룹 아이디</param>
    public void SyncClearInfo(List<A.StageClearInfo> clearList, int enemyGroupId)
    {
        if (clearList != null)
        {
            foreach (var clearInfo in clearList)
            {
                var stageId = clearInfo.StageId;
                if (ClearedStageInfo.ContainsKey(stageId))
                {
                    ClearedStageInfo[stageId].ClearDate = clearInfo.ClearDate;
                    ClearedStageInfo[stageId].IsReward = clearInfo.IsReward;

                    if (clearInfo.JoinHero != null)
                    {
                        // JoinHero is copied into a new list, so later changes to the server
                        // object do not reach the stored info. A null JoinHero keeps the previous
                        // list.
                        ClearedStageInfo[stageId].JoinHero = new List<int>();
                        ClearedStageInfo[stageId].JoinHero.AddRange(clearInfo.JoinHero);
                    }
                }
                else
                {
                    var data = new A.ClearInfo();
                    data.ClearDate = clearInfo.ClearDate;
                    data.IsReward = clearInfo.IsReward;

                    if (clearInfo.JoinHero != null)
                    {
                        data.JoinHero = new List<int>();
                        data.JoinHero.AddRange(clearInfo.JoinHero);
                    }

                    ClearedStageInfo.Add(clearInfo.StageId, data);
                }

            }
        }

        // The enemy group is replaced even when clearList is null.
        this.enemyGroupId = enemyGroupId;
    }

    /// <summary>
    /// Certificate 단일 데이터 동기화 : 인증 통신 등 다른 통신 시에도 모두 공유되므로, 주의 해서 사용해야함
    /// </summary>
    /// <param name="clearInfo"></param>
    public void SyncClearInfo(A.StageClearInfo clearInfo)
    {
        if (clearInfo != null)
        {
            // The stage key comes from the globally selected stage, not from clearInfo, so
            // selectedStage must be set to the cleared stage before this call.
            int stageId = GamePlayer.Instance.selectedStage;

            A.ClearInfo stageInfo;
            if (ClearedStageInfo.TryGetValue(stageId, out stageInfo))
            {
                // For an existing stage the passed object itself is stored, not a copy as in the
                // else branch.
                ClearedStageInfo[stageId] = clearInfo;
            }
            else
            {
                A.ClearInfo result = new A.ClearInfo();
                result.ClearDate = clearInfo.ClearDate;
                result.IsReward = clearInfo.IsReward;
                result.JoinHero = new List<int>();
                // AddRange throws if clearInfo.JoinHero is null.
                result.JoinHero.AddRange(clearInfo.JoinHero);
                ClearedStageInfo.Add(stageId, result);
            }
        }
    }

    /// <summary>
    /// Reset Certificate 데이터 동기화 : 인증 통신 등 다른 통신 시에도 모두 공유되므로, 주의 해서 사용해야함
    /// </summary>
    /// <param name="enemyGroupId">적 그룹 아이디</param>
    /// <param name="resetTicketCount">레이드 초기화권 수 : 백업을 위해 PlayerSpecterChaste Data에 담아둠</param>
    public void SyncReset(int enemyGroupId, int resetTicketCount)
    {
        SyncResetTicketCount(resetTicketCount);
        // The ticket count is synced before clearing, so the depletion day is recorded even when
        // the reset leaves 0 tickets.
        ClearedStageInfo.Clear();
        CurrentStageTeam.Clear();
        this.enemyGroupId = enemyGroupId;
    }
    #endregion

    #region Reward
    /// <summary>
    /// 보상 처리
    /// </summary>
    /// <param name="stageId"></param>
    public void SyncReward(int stageId)
    {
        if (ClearedStageInfo.ContainsKey(stageId))
        {
            ClearedStageInfo[stageId].IsReward = "Y";
        }
    }
    #endregion

    /// <summary>
    /// 현재 스테이지 가져오기 :현재 스테이지가 보스전이라면, 보스전 부터
    /// </summary>
    /// <returns></returns>
    public int GetCurrentStage()
    {
        if (ClearedStageInfo != null)
        {
            var stageIdList = new List<int>();
            stageIdList.AddRange(SpecterChaseCSVRepository.Instance.GetValidStageList(GamePlayer.Instance.serverTime.DayOfWeek));

            if (stageIdList.Count > 0)
            {
                // Stages are tried in ascending id order, and the current stage is the first one
                // not yet in ClearedStageInfo. A stage with a record counts as passed even if
                // IsClear is false.
                stageIdList.Sort();

                foreach (var stageId in stageIdList)
                {
                    if (ClearedStageInfo.ContainsKey(stageId) == false)
                    {
                        return stageId;
                    }
                }

                // Once every stage of the day is recorded, the last stage stays current instead of
                // returning 0.
                return stageIdList[stageIdList.Count - 1];
            }

            // A return of 0 means no stage is valid for today's weekday.
            return 0;
        }

        return 0;
    }

    /// <summary>
    /// 해당 스테이지가 보스전인지
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns></returns>
    public bool IsBossStage(int stageId)
    {
        return false;
    }

    /// <summary>
    /// 해당 스테이지가 현재 플레이 해야하는 스테이지인지
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns></returns>
    public bool IsCurrentStage(int stageId)
    {
        return stageId == GetCurrentStage();
    }

    /// <summary>
    /// 해당 스테이지가 클리어 됬는지
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns></returns>
    public bool IsStageCleared(int stageId)
    {
        if (ClearedStageInfo.ContainsKey(stageId))
        {
            return ClearedStageInfo[stageId].IsCleared;
        }

        return false;
    }

    /// <summary>
    /// 해당 스테이지가 보상 가능한지
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns></returns>
    public bool IsStageRewardAvailable(int stageId)
    {
        if (ClearedStageInfo.ContainsKey(stageId))
        {
            return ClearedStageInfo[stageId].IsRewardAvailable;
        }

        return false;
    }

    /// <summary>
    /// 사용한 영웅 인덱스
    /// </summary>
    /// <returns></returns>
    public ICollection<int> GetUsedHeroes()
    {
        var heroes = new List<int>();

        foreach (var stage in ClearedStageInfo)
        {
            if (stage.Value.IsCleared == true && stage.Value.JoinHero != null)
            {
                heroes.AddRange(stage.Value.JoinHero);
            }
        }

        return heroes;
    }

    /// <summary>
    /// 현재 스테이지 선택된 팀 리셋
    /// </summary>
    public void ResetCurrentStageTeam()
    {
        CurrentStageTeam.Clear();
    }

    /// <summary>
    /// 현재 스테이지 영웅 선택 또는 해제
    /// </summary>
    public int SelectCurrentStageTeamHero(int heroIndex)
    {
        // Selecting a hero that is already in the team removes it, so this method toggles the
        // hero.
        if (CurrentStageTeam.Count > 0 && CurrentStageTeam.ContainsValue(heroIndex) == true)
        {
            return RemoveCurrentStageTeamHero(heroIndex);
        }
        else
        {
            return AddCurrentStageTeamHero(heroIndex);
        }
    }

    /// <summary>
    /// 현재 스테이지에 영웅을 팀에 추가
    /// </summary>
    /// <param name="heroIndex"></param>
    /// <returns></returns>
    public int AddCurrentStageTeamHero(int heroIndex)
    {
        int result = -1;

        var stageId = GetCurrentStage();
        var stageTable = SpecterChaseCSVRepository.Instance.Find(stageId);
        if (stageTable != null)
        {
            // Slots run from 0 to UsableHeroCount - 1, and the lowest free slot is filled. The
            // result is -1 when the team is full, the stage is unknown, or no stage is valid.
            if (CurrentStageTeam.Count < stageTable.UsableHeroCount)
            {
                for (int i = 0; i < stageTable.UsableHeroCount; i++)
                {
                    if (CurrentStageTeam.ContainsKey(i) == false)
                    {
                        // The same hero can be added twice if this is called directly, because
                        // only SelectCurrentStageTeamHero checks ContainsValue.
                        CurrentStageTeam.Add(i, heroIndex);
                        result = i;
                        break;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// 현재 스테이지 영웅 팀 해제
    /// </summary>
    /// <param name="heroIndex"></param>
    public int RemoveCurrentStageTeamHero(int heroIndex)
    {
        int result = -1;

        if (CurrentStageTeam.Count > 0)
        {
            KeyValuePair<int, int> slot = CurrentStageTeam.FirstOrDefault(e => e.Value == heroIndex);
            // The pair is used only when the hero is actually in the team.
            if (CurrentStageTeam.ContainsValue(heroIndex) == true)
            {
                CurrentStageTeam.Remove(slot.Key);
            }
        }

        // This always returns -1, whether or not a hero was removed.
        return result;
    }

    /// <summary>
    /// 해당 슬롯 영웅 선택 팀 해제
    /// </summary>
    /// <param name="slot"></param>
    /// <returns></returns>
    public IDictionary<int, int> RemoveCurrentStageTeamBySlot(int slot)
    {
        if (CurrentStageTeam.ContainsKey(slot))
        {
            CurrentStageTeam.Remove(slot);
        }

        // The live team dictionary is returned, so callers see later changes and can modify it.
        return CurrentStageTeam;
    }

    /// <summary>
    /// 특정 스테이지가 현재 스테이지라면 현재 선택된 팀
    /// 그렇지 않다면, 스테이지 기록의 결성된 팀
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns></returns>
    public IDictionary<int, int> GetStageTeamHeroIndex(int stageId)
    {
        if (IsCurrentStage(stageId) == true)
        {
            return CurrentStageTeam;
        }

        var slotIndex = new Dictionary<int, int>();

        A.ClearInfo stageInfo;
        if (ClearedStageInfo.TryGetValue(stageId, out stageInfo) == true)
        {
            var i = 0;

            // Slots are numbered in the order of JoinHero. This throws when the stored stage has a
            // null JoinHero.
            foreach (var hero in stageInfo.JoinHero)
            {
                slotIndex.Add(i++, hero);
            }
        }

        return slotIndex;
    }

    /// <summary>
    /// 전투력 : 슬롯에 정해진 영웅에 한해 장착 또는 각인을 포함한 전투력 계산
    /// </summary>
    /// <returns></returns>
    public int GetTeamPower()
    {
        var battlePower = 0;

        foreach (var slot in CurrentStageTeam)
        {
            var hero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(slot.Value);
            if (hero != null)
            {
                // Team-based options are cleared before reading the power, so the total excludes
                // team bonuses and leaves each hero without them afterward.
                hero.ClearTeamBasedOptions();
                battlePower += hero.BattlePowerTotal;
            }
        }

        return battlePower;
    }
    #region 전투 방어 데이터
    /// <summary>
    /// 스테이지에 출현하는 적 아이디 리스트
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns></returns>
    public ICollection<int> GetStageEnemyIdList(int stageId)
    {
        var list = new List<int>();

        // The lookup uses the group id from the last sync or reset, so it is only valid once one
        // of them has run.
        var enemyGroup = SpecterChaseEnemyGroupTableRepository.Instance.Find(stageId, enemyGroupId);
        if (enemyGroup != null)
        {
            list.AddRange(enemyGroup.EnemyId);
        }

        return list;
    }

    /// <summary>
    /// 스테이지에 출현하는 적 세트 리스트
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns></returns>
    public ICollection<HeroSetting> GetStageEnemyList(int stageId)
    {
        var list = new List<HeroSetting>();

        var enemyGroup = SpecterChaseEnemyGroupTableRepository.Instance.GetEnemySetHeroSetting(stageId, enemyGroupId);
        if (enemyGroup != null)
        {
            list.AddRange(enemyGroup);
        }

        return list;
    }
    #endregion
}
