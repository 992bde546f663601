/*
 * Keeps the client-side mission state in four dictionaries: player missions, per-hero missions
 * keyed by hero index and then mission id, one-time quests, and grow missions. SyncData rebuilds
 * them from a full server list, sorting each item by its mission record, then adds blank entries
 * for quests the list lacked. SyncMissionNode applies incremental complete and progress updates,
 * routed by which dictionary already holds the id, and then moves the current quest step.
 * RearrangeMissions and RearrangeHeroMissions read the public idProcessingMissionReward and
 * idProcessingMissionHero fields, replace repeat missions with their successors, and then run the
 * all-rewarded checks that raise the events. Day and week changes reset or drop daily and weekly
 * entries, and several queries report completed missions that are not yet rewarded.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Carries the hero index for the mission events; the two player-level events always pass 0.
/// </summary>
public class HeroMissionEventArgs : EventArgs
{
    public HeroMissionEventArgs(int heroIndex)
    {
        HeroIndex = heroIndex;
    }

    public int HeroIndex
    {
        get;
        private set;
    }
}

public partial class GamePlayerMission
{
    /// <summary>
    /// Player missions keyed by mission id; the fall-through branch of SyncData and the successor
    /// missions from RearrangeMissions land here.
    /// </summary>
    public Dictionary<int, MissionInfo> PlayerMissionDic = new Dictionary<int, MissionInfo>();

    /// <summary>
    /// The outer key is the hero index and the inner key is the mission id; a hero gets an entry
    /// once a hero mission is synced for it or InitNewHeroMissions runs for it.
    /// </summary>
    public Dictionary<int, Dictionary<int, MissionInfo>> HeroMissionDic = new Dictionary<int, Dictionary<int, MissionInfo>>();

    // PlayerQuests: 반복 없는 퀘스트
    public Dictionary<int, MissionInfo> QuestMissionDic = new Dictionary<int, MissionInfo>();
    
    // PlayerGrowMissions: 일종의 퀘스트
    public Dictionary<int, MissionInfo> GrowMissionDic = new Dictionary<int, MissionInfo>();
    
    /// <summary>
    /// Quest id waiting for CheckAndShowQuestCompletePopup; -1 means nothing is pending, and only
    /// values above zero trigger the popup.
    /// </summary>
    public int DelayedQuestId = -1;

    /// <summary>
    /// Completed player and quest missions as of the last SyncMissionNode call; the recount there
    /// is compared with this value to decide whether the platform mission check runs.
    /// </summary>
    private int CompletePlayerQuestMissionCount;
    
    private bool ShowReviewPopup;

    /// <summary>
    /// Mission id being rewarded, read by RearrangeMissions and RearrangeHeroMissions; a value of 0
    /// or below makes both skip the rearrange step, but they still run the all-rewarded check.
    /// </summary>
    public int idProcessingMissionReward;
    /// <summary>
    /// Hero index paired with idProcessingMissionReward for RearrangeHeroMissions; it is also the
    /// hero whose all-rewarded check runs there.
    /// </summary>
    public int idProcessingMissionHero;

    private bool _bLoaded = false;
    /// <summary>
    /// Server time of the last full or incremental sync; bLoaded compares its day with the current
    /// server day.
    /// </summary>
    private DateTime LastMissionUpdate;

    public event EventHandler<HeroMissionEventArgs> PlayerMissionAllRewarded;
    public event EventHandler<HeroMissionEventArgs> PlayerMissionCompleted;
    public event EventHandler<HeroMissionEventArgs> HeroMissionAllRewarded;
    public event EventHandler<HeroMissionEventArgs> HeroMissionCompleted;

    private void OnPlayerMissionAllRewarded()
    {
        // The delegate is copied to a local before the null test, so a handler removed between the
        // test and the call cannot cause a null invocation; the other three raisers follow the
        // same pattern.
        EventHandler<HeroMissionEventArgs> handler = PlayerMissionAllRewarded;
        if (handler != null)
        {
            handler(this, new HeroMissionEventArgs(0));
        }
    }

    private void OnPlayerMissionCompleted()
    {
        EventHandler<HeroMissionEventArgs> handler = PlayerMissionCompleted;
        if (handler != null)
        {
            handler(this, new HeroMissionEventArgs(0));
        }
    }

    private void OnHeroMissionAllRewarded(int heroIndex)
    {
        EventHandler<HeroMissionEventArgs> handler = HeroMissionAllRewarded;
        if (handler != null)
        {
            handler(this, new HeroMissionEventArgs(heroIndex));
        }
    }
    
    private void OnHeroMissionCompleted(int heroIndex)
    {
        EventHandler<HeroMissionEventArgs> handler = HeroMissionCompleted;
        if (handler != null)
        {
            handler(this, new HeroMissionEventArgs(heroIndex));
        }
    }

    public int CurrentQuestId {get; set; }
    
    /// <summary>
    /// Returns null when the current quest id has no entry, for example 0 right after Clear.
    /// </summary>
    public MissionInfo GetCurrentQuest()
    {
        if (QuestMissionDic.ContainsKey(CurrentQuestId))
        { 
            return QuestMissionDic[CurrentQuestId];
        }
        
        return null;
    }   
    
    public void CheckAndShowQuestCompletePopup()
    {
        // A pending quest popup takes priority over the review popup; if both are pending, the
        // review flag stays set and the review shows on a later call.
        if (DelayedQuestId > 0)
        {
            SceneManager.Instance.ShowPopup<QuestCompletePopup>(PopupType.QuestComplete, (popup) =>
            {
                if (popup != null)
                {
                    popup.Show(DelayedQuestId);
                }
            }, false);
            
            // Resetting the id right after the request keeps the same quest popup from being
            // requested again on the next call.
            DelayedQuestId = -1;
        }
        else if (ShowReviewPopup)
        {
            SceneManager.Instance.ShowReviewPopup();
            ShowReviewPopup = false;
        }
    }
    
    public void SetShowReview()
    {
        ShowReviewPopup = true;
    }

    /// <summary>
    /// Reads true only when the flag is set and the last update has the same day-of-month as the
    /// current server time; for example, an update on the 5th reads false once server time reaches
    /// the 6th.
    /// </summary>
    public bool bLoaded
    {
        get
        {
            if (_bLoaded)
            {
                return LastMissionUpdate.Day == GamePlayer.Instance.serverTime.Day;
            }
            
            return false;
        }
        
        set
        {
            _bLoaded = value;
        }
    }

    /// <summary>
    /// Empties all four dictionaries and resets quest tracking, but leaves the completion count,
    /// the review flag, the processing ids and the bLoaded flag as they were.
    /// </summary>
    public void Clear() 
    {
        PlayerMissionDic.Clear();
        HeroMissionDic.Clear();
        QuestMissionDic.Clear();
        GrowMissionDic.Clear();
		
		CurrentQuestId = 0;
        DelayedQuestId = -1;
    }

    /// <summary>
    /// With bClear false the items merge into the existing state, and keys the list does not
    /// mention are kept.
    /// </summary>
    public void SyncData(IList<RawMissionItem> missionList, bool bClear) 
    {
        if (bClear)
            Clear();
		
        foreach(var item in missionList) 
        {
            int missionId = item.MissionId;
            MissionInfo mission = new MissionInfo();
            mission.MissionId = item.MissionId;
            mission.Count = item.Count;
			// Both flags are set from the item's IsReward marker, so they start equal; only the
			// exact string "Y" counts, because string Equals is case-sensitive.
			mission.IsCompleted = item.IsReward.Equals("Y");
            mission.PrevCompleteCount = item.PrevComplete;
            mission.IsReward = item.IsReward.Equals("Y");
            
            // pdf에서 종류를 확인하여 넣어준다
            var missionRecord = MissionCSVRepository.Instance.Find(missionId);
            // An item with no record in MissionCSVRepository goes to grow missions only if the
            // grow repository knows its id; otherwise it is dropped.
            if (missionRecord == null)
            {
                var growRecord = GrowMissionSQLiteRepository.Instance.Find(missionId);
                if (growRecord != null)
                {
                    if (GrowMissionDic.ContainsKey(missionId)) 
                    {
                        GrowMissionDic[missionId] = mission;                                
                    }   
                    else 
                    {
                        GrowMissionDic.Add(missionId, mission);
                    }  
                }
            }
            else if (missionRecord.Category == MissionCategory.Quest)
            {
                // Quest entries and player entries are replaced on a repeat, so when the list
                // holds duplicate ids the last item wins.
                if (QuestMissionDic.ContainsKey(missionId)) 
                {
                    QuestMissionDic.Remove(missionId);
                }
                
                QuestMissionDic.Add(missionId, mission);
            }
            else if (item.HeroIdx > 0 && missionRecord.IsHero)
            {
                int heroIdx = item.HeroIdx;
                if (HeroMissionDic.ContainsKey(heroIdx))
                {
                    Dictionary<int, MissionInfo> missionDic = HeroMissionDic[heroIdx];
                    // Unlike quest and player entries, an existing hero entry is kept, so the
                    // first duplicate wins.
                    if (missionDic.ContainsKey(missionId) == false)
                    {
                        missionDic.Add(missionId, mission);
                    }
                }
                else 
                {
                    Dictionary<int, MissionInfo> missionDic = new Dictionary<int, MissionInfo>();  
                    missionDic.Add(missionId, mission);
                    HeroMissionDic.Add(heroIdx, missionDic);
                }
            }
            else
            {
                if (PlayerMissionDic.ContainsKey(missionId)) 
                {
                    PlayerMissionDic.Remove(missionId);
                }
                
                PlayerMissionDic.Add(missionId, mission);
            }
        }

        // Runs after the loop so that quests the server list lacked get blank entries without
        // overwriting the synced ones.
        RegisterQuestsFromCSV();

        // Sets the raw flag; together with the timestamp on the next line, bLoaded then reads true
        // for the rest of this server day.
        bLoaded = true;
        LastMissionUpdate = GamePlayer.Instance.serverTime;
    }

    public void SyncMissionNode(MissionNode missionNode, bool bTicker, bool bDelayQuestComplete)
    {
        // Captured before any routing so that the recount below can tell whether this update
        // changed the total.
        int beforeCount = CompletePlayerQuestMissionCount;

        if (missionNode.Complete != null)
        {
            foreach(var item in missionNode.Complete)
            {
                // Membership in the quest and grow dictionaries is tested before the hero index,
                // so an id found in either is handled there even if its hero index is positive; a
                // grow completion only sets the flag and sends no message.
                if (QuestMissionDic.ContainsKey(item.MissionId))
                {
                    SyncQuestMissionComplete(item.MissionId, item.Count, bDelayQuestComplete);
                }
                else if (GrowMissionDic.ContainsKey(item.MissionId)) 
                {
                    GrowMissionDic[item.MissionId].IsCompleted = true;
                }
                else if (item.HeroIdx > 0)
                {
                    SyncHeroMissionComplete(item.MissionId, item.HeroIdx, bTicker);
                }
                else 
                {
                    SyncPlayerMissionComplete(item.MissionId, bTicker);
                }
            }
        }
        
        // Progress uses the same routing order as completions and runs after them.
        if (missionNode.Progress != null)
        {
            foreach(var item in missionNode.Progress)
            {
                if (QuestMissionDic.ContainsKey(item.MissionId))
                {
                    SyncQuestMissionProgress(item.MissionId, item.Count);
                }
                else if (GrowMissionDic.ContainsKey(item.MissionId)) 
                {
                    SyncGrowMissionProgress(item.MissionId, item.Count);  
                }
                else if (item.HeroIdx > 0)
                {
                    SyncHeroMissionProgress(item.MissionId, item.HeroIdx, item.Count);
                }
                else 
                {
                    SyncPlayerMissionProgress(item.MissionId, item.Count);
                }
            }
        }
        
        var oldQuestId = CurrentQuestId;
        // QuestStep replaces the current quest unconditionally, including when it is 0.
        CurrentQuestId = missionNode.QuestStep;
        
        // A move away from 0 counts as a start rather than a change: 0 to 5 runs only
        // RearrangeQuests, while 5 to 6 only sends the quest update.
        var bChange = oldQuestId != 0 && (oldQuestId != CurrentQuestId);
        
        if (bChange)
        {
            OnQuestChange();
        }

        if (oldQuestId == 0 && CurrentQuestId != 0) // 퀘스트 시작
        {
            RearrangeQuests();
        }

        // Also updated here, so an incremental sync keeps bLoaded true for the same day.
        LastMissionUpdate = GamePlayer.Instance.serverTime;

        // Counts completed player and quest missions only; hero and grow missions are excluded.
        // Example: with 3 completed before, one more completed quest gives 4, which differs from
        // 3, so the count is stored and the check runs.
        int nowCount = 0;  

        foreach(var pair in PlayerMissionDic)
        {
            if (pair.Value.IsCompleted)
            {
                nowCount++;
            }
        }
        
        foreach(var pair in QuestMissionDic)
        {
            if (pair.Value.IsCompleted)
            {
                nowCount++;
            }
        }

        if (nowCount != beforeCount)
        {
            CompletePlayerQuestMissionCount = nowCount;  
            NPAManager.Instance.CheckPlaformMissions();  
        }
    }

    /// <summary>
    /// Only the first completion of the current quest shows the popup and sends the tracking event;
    /// completing any other quest id, or the same one again, just sets the flag.
    /// </summary>
    private void SyncQuestMissionComplete(int missionId, int count, bool bDelayQuestComplete)
    {
        if (QuestMissionDic.ContainsKey(missionId))
        {
            var bAlreadyComplete = QuestMissionDic[missionId].IsCompleted;            
            QuestMissionDic[missionId].IsCompleted = true;
           
            if (missionId == CurrentQuestId && bAlreadyComplete == false)
            {
                OnQuestComplete(CurrentQuestId, bDelayQuestComplete);

                TapjoyManager.TrackMissionEvent("가이드 퀘스트 완료;" + TapjoyManager.GetCommonInfoString(false));
            }
        }
    }

    /// <summary>
    /// With bDelayQuestComplete set, the id is stored for CheckAndShowQuestCompletePopup instead of
    /// being shown now; either way a QuestUpdateMessage is sent.
    /// </summary>
    private void OnQuestComplete(int questId, bool bDelayQuestComplete)
    {
        if (bDelayQuestComplete)
        {
            DelayedQuestId = questId;
        }
        else
        {
            SceneManager.Instance.ShowPopup<QuestCompletePopup>(PopupType.QuestComplete, (popup) =>
            {
                if (popup != null)
                {
                    popup.Show(questId);
                }
            }, false);

            // Showing the popup now also discards any earlier delayed quest, so that quest is not
            // shown again later.
            DelayedQuestId = -1;
        }

        MessagingSystem.Instance.TriggerMessage(new QuestUpdateMessage());
    }

    private void OnQuestChange() {
        MessagingSystem.Instance.TriggerMessage(new QuestUpdateMessage());
    }

    private void SyncQuestMissionProgress(int missionId, int count)
    {
        if (QuestMissionDic.ContainsKey(missionId))
        { 
            var oldCount = QuestMissionDic[missionId].Count;
            QuestMissionDic[missionId].Count = count;
            
            // The quest update is sent only when the count actually changes, so repeated identical
            // progress stays silent.
            if (oldCount != count)
            {
                OnQuestChange();
            }
        }
    }
    
    private void SyncGrowMissionProgress(int missionId, int count)  
    {  
        if (GrowMissionDic.ContainsKey(missionId))   
        {
            var oldCount = GrowMissionDic[missionId].Count;
            GrowMissionDic[missionId].Count = count;
            
            if (oldCount != count)
            {
                // 성장패키지 미션은 카운트가 변경될 때 뱃지 갱신해줌
                MessagingSystem.Instance.TriggerMessage(new RefreshGrowPackageRewardReceiableMessage());
            }
           
        }
    }

    /// <summary>
    /// Unknown ids are ignored, and with bTicker false the flag is updated silently.
    /// </summary>
    private void SyncPlayerMissionComplete(int missionId, bool bTicker)
    {
        if (PlayerMissionDic.ContainsKey(missionId))
        {
            var bAlreadyComplete = PlayerMissionDic[missionId].IsCompleted;
            PlayerMissionDic[missionId].IsCompleted = true;

            if (bTicker && bAlreadyComplete == false)
            {
                var missionRecord = MissionCSVRepository.Instance.Find(missionId);
                if (missionRecord != null)
                {
                    // The sender name starts as one UI text and is replaced for daily and weekly
                    // records, then it is formatted together with the mission title.
                    string senderName = GameData.UITextRepository.Instance.GetText(25000);

                    if (missionRecord.Category == MissionCategory.Daily)
                    {
                        senderName = GameData.UITextRepository.Instance.GetText(25001);
                    }
                    else if (missionRecord.Category == MissionCategory.Weekly)
                    {
                        senderName = GameData.UITextRepository.Instance.GetText(25002);
                    }

                    GameLogic.Instance.QueueMessage(GameData.UITextRepository.Instance.GetText(25003, new string[] { senderName, missionRecord.Title, }), true);
                }

                // Raised for each newly completed player mission when bTicker is set, even when no
                // record was found for the message.
                OnPlayerMissionCompleted();

                if (missionId == 3020031)
                {
                    // 타페조이 이벤트 : 첫번째 미션 다 깬 사람
                    TapjoyManager.SetCohortVariable(1, "Clear");
                }
            }
        }            
    }
    
    /// <summary>
    /// The hero and the mission must already exist; the message needs both the player hero and its
    /// record, while the completed event only needs bTicker and a fresh completion.
    /// </summary>
    private void SyncHeroMissionComplete(int missionId, int heroIdx, bool bTicker)
    {
        if (HeroMissionDic.ContainsKey(heroIdx))
        {
            Dictionary<int, MissionInfo> missionDic = HeroMissionDic[heroIdx];

            if (missionDic.ContainsKey(missionId))
            {
                var bAlreadyComplete = missionDic[missionId].IsCompleted;
                missionDic[missionId].IsCompleted = true;

                if (bTicker && bAlreadyComplete == false)
                {
                    PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(heroIdx);

                    if (playerHero != null)
                    {
                        var heroRecord = HeroClientCSVRepository.Instance.Find(playerHero.HeroId);
                        if (heroRecord != null)
                        {
                            GameLogic.Instance.QueueMessage(GameData.UITextRepository.Instance.GetText(25004, new string[] { heroRecord.localname, }), true);
                        }
                    }

                    OnHeroMissionCompleted(heroIdx);
                }
            }
        }        
    }
    
    /// <summary>
    /// Progress for an unknown id is dropped rather than creating an entry, and the count is stored
    /// as given without clamping.
    /// </summary>
    private void SyncPlayerMissionProgress(int missionId, int count)
    {
        if (PlayerMissionDic.ContainsKey(missionId))
        { 
            PlayerMissionDic[missionId].Count = count;
        }
    }

    private void SyncHeroMissionProgress(int missionId, int heroIdx, int count)
    {    
        if (HeroMissionDic.ContainsKey(heroIdx))
        {
            Dictionary<int, MissionInfo> missionDic = HeroMissionDic[heroIdx];

            if (missionDic.ContainsKey(missionId))
            {
                missionDic[missionId].Count = count;
            }
        }        
    }
    
    /// <summary>
    /// Gives a new hero a blank entry for every record flagged IsHero; the hero index must be
    /// absent from HeroMissionDic, because Dictionary.Add throws on a duplicate key.
    /// </summary>
    public void InitNewHeroMissions(int heroIdx)
    {
        Dictionary<int, MissionInfo> missionDic = new Dictionary<int, MissionInfo>();  

        foreach(int missionId in MissionCSVRepository.Instance.Keys)
        {
            var missionRecord = MissionCSVRepository.Instance.Find(missionId);
            
            if (missionRecord != null && missionRecord.IsHero == true)
            {
                MissionInfo mission = new MissionInfo();
                mission.MissionId = missionRecord.MissionId;
                mission.Count = 0;
                mission.IsCompleted = false;
                mission.PrevCompleteCount = 0;
                mission.IsReward = false;

                missionDic.Add(missionId, mission);
             }            
        }

        HeroMissionDic.Add(heroIdx, missionDic);
    }
    
    /// <summary>
    /// Successor missions carry a PrevCompleteCount one higher than the rewarded entry, which is
    /// removed: rewarding a mission with count 2 creates successors with 3.
    /// </summary>
    public void RearrangeMissions()
    {
        // 다음 미션을 생성해준다.
        if (idProcessingMissionReward > 0)
        {
            List<int> nextMissionIds = MissionCSVRepository.Instance.GetNextIds(idProcessingMissionReward);
            
            // A non-null successor list marks a repeat mission; the rewarded id must then be in
            // PlayerMissionDic, because the indexer throws KeyNotFoundException otherwise.
            if (nextMissionIds != null)
            {
                // 반복 미션
                int preCompleteCount = PlayerMissionDic[idProcessingMissionReward].PrevCompleteCount;
                PlayerMissionDic.Remove(idProcessingMissionReward);
                
                foreach(int nextMissionId in nextMissionIds)
                {
                    // A successor that is already present is left untouched, so it keeps its
                    // progress.
                    if (PlayerMissionDic.ContainsKey(nextMissionId) == false)
                    {
                        MissionInfo mission = new MissionInfo();
                        mission.MissionId = nextMissionId;
                        mission.Count = 0;
                        mission.IsCompleted = false;
                        mission.PrevCompleteCount = preCompleteCount + 1;
                        mission.IsReward = false;
                        
                        PlayerMissionDic.Add(nextMissionId, mission);
                    }
                }
            }
            else 
            {
                // 일회성 미션은 다음 미션이 없다.
                if (PlayerMissionDic.ContainsKey(idProcessingMissionReward))
                {
                    PlayerMissionDic[idProcessingMissionReward].IsReward = true;
                }
                else if (GrowMissionDic.ContainsKey(idProcessingMissionReward))      
                {
                    GrowMissionDic[idProcessingMissionReward].IsReward = true;
                }
            }
        }
        
        // Runs even when no mission was processed.
        PublishPlayerAllRewarded();
    }

    private void RegisterQuestsFromCSV()
    {
        // Copies the quest ids into a new list before iterating over them.
        var questIds = new List<int>(MissionCSVRepository.Instance.GetQuestIds());

        if (questIds != null && questIds.Count > 0)
        {
            foreach(int questId in questIds)
            {
                if (QuestMissionDic.ContainsKey(questId) == false)
                {
                    MissionInfo mission = new MissionInfo();
                    mission.MissionId = questId;
                    mission.Count = 0;
                    mission.IsCompleted = false;
                    mission.PrevCompleteCount = 0;
                    mission.IsReward = false;
                    
                    QuestMissionDic.Add(questId, mission);
                }
            }
        }
    }

    /// <summary>
    /// Marks quests that sort before the current quest as completed and rewarded. Example: if the
    /// current SortingOrder is 5, a pending quest at 3 gets both flags, while one at 5 or 7 is left
    /// as is; entries already completed or rewarded, and ids without records, are skipped.
    /// </summary>
    private void RearrangeQuests() 
    {
        var currentRecord = MissionCSVRepository.Instance.Find(CurrentQuestId);

        foreach (var questInfo in QuestMissionDic)
        {
            if (questInfo.Value.IsCompleted || questInfo.Value.IsReward)
                continue;

            var record = MissionCSVRepository.Instance.Find(questInfo.Key);
            if (record == null)
                continue;

            if (record.SortingOrder >= currentRecord.SortingOrder)
                continue;

            questInfo.Value.IsCompleted = (record.SortingOrder < currentRecord.SortingOrder);
            questInfo.Value.IsReward = (record.SortingOrder < currentRecord.SortingOrder);
        }
    }
    
    /// <summary>
    /// Applies the same successor rule as RearrangeMissions inside one hero's dictionary; here the
    /// rewarded id is indexed in both branches, so it must be present in that hero's dictionary.
    /// </summary>
    public void RearrangeHeroMissions()
    {
        // 다음 미션을 생성해준다.
        if (idProcessingMissionReward > 0 && idProcessingMissionHero > 0)
        {
            if (HeroMissionDic.ContainsKey(idProcessingMissionHero))
            {
                Dictionary<int, MissionInfo> missionDic = HeroMissionDic[idProcessingMissionHero];
            
                List<int> nextMissionIds = MissionCSVRepository.Instance.GetNextIds(idProcessingMissionReward);
                
                if (nextMissionIds != null)
                {
                    // 반복 미션
                    int preCompleteCount = missionDic[idProcessingMissionReward].PrevCompleteCount;
                    missionDic.Remove(idProcessingMissionReward);

                        foreach (int nextMissionId in nextMissionIds)
                        {
                            if (missionDic.ContainsKey(nextMissionId) == false)   
                            {
                                MissionInfo mission = new MissionInfo();
                                mission.MissionId = nextMissionId;
                                mission.Count = 0;
                                mission.IsCompleted = false;
                                mission.PrevCompleteCount = preCompleteCount + 1;
                                mission.IsReward = false;

                                missionDic.Add(nextMissionId, mission);
                            }
                        }
                }
                else 
                {
                    // 일회성 미션은 다음 미션이 없다.
                    missionDic[idProcessingMissionReward].IsReward = true;
                }
            }        
        }
        
        // Runs even when the rearrange step was skipped; a hero index with no entry makes the
        // check do nothing.
        PublishHeroAllRewarded(idProcessingMissionHero);
    }
    
    /// <summary>
    /// Only completed missions count: the result is true when every completed one is rewarded, so
    /// an empty dictionary, or one with no completed missions, also raises the event. Example: one
    /// completed and rewarded mission plus one in progress gives true.
    /// </summary>
    private void PublishPlayerAllRewarded()
    {
        bool bAllRewarded = true;
        foreach (MissionInfo missionInfo in PlayerMissionDic.Values)
        {
            if (missionInfo.IsCompleted == true)
            {
                bAllRewarded &= missionInfo.IsReward;
            }
        }

        if (bAllRewarded == true)
        {
            OnPlayerMissionAllRewarded();
        }
    }

    /// <summary>
    /// Applies the same rule for one hero; a hero without an entry raises nothing.
    /// </summary>
    private void PublishHeroAllRewarded(int heroIndex)
    {
        Dictionary<int, MissionInfo> missionDic = null;

        if (HeroMissionDic.TryGetValue(heroIndex, out missionDic))   
        {
            bool bAllRewarded = true;
            
            foreach (MissionInfo missionInfo in missionDic.Values)
            {
                if (missionInfo.IsCompleted == true)
                {
                    bAllRewarded &= missionInfo.IsReward;
                }
            }

            if (bAllRewarded == true)
            {
                OnHeroMissionAllRewarded(heroIndex);
            }
        }        
    }
    
    /// <summary>
    /// Returns false for a hero with no entry, and stops at the first completed mission that is not
    /// rewarded.
    /// </summary>
    public bool HasCompletedButNotRewardedMission(int heroIndex)
    {
        bool bCompletedButNotRewarded = false;

        if (HeroMissionDic.ContainsKey(heroIndex))
        {
            Dictionary<int, MissionInfo> missionDic = HeroMissionDic[heroIndex];

            foreach(var pair in missionDic)
            {
                if (pair.Value.IsCompleted && !pair.Value.IsReward)
                {
                    bCompletedButNotRewarded = true;
                    break;
                }
            }
        }        

        return bCompletedButNotRewarded;
    }

    public bool HasCompletedButNotRewardedHeroMission()
    {
        // Walks every hero index from the heroes component and returns at the first hero that has
        // an unrewarded completion.
        IEnumerable<int> heroIndexes = GamePlayer.Instance.HeroesComponent.GetHeroIndexes();

        foreach (int heroIndex in heroIndexes)
        {
            if (HasCompletedButNotRewardedMission(heroIndex))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Player-level counterpart of the hero check; hero missions are not consulted.
    /// </summary>
    public bool HasCompletedButNotRewardedMission()
    {
        bool bCompletedButNotRewarded = false;
        foreach (var item in PlayerMissionDic)
        {
            if(item.Value.IsCompleted && !item.Value.IsReward)
            {
                bCompletedButNotRewarded = true;
                break;
            }
        }

        return bCompletedButNotRewarded;
    }

    public void UpdateLeagueReplayMissionCount()
    {
        UpdateReplayMissionCount(true);
    }

    public void UpdateTournamentReplayMissionCount()
    {
        UpdateReplayMissionCount(false);
    }
    
    /// <summary>
    /// Only uncompleted player missions are counted, and only when the goal type matches the mode
    /// (3003 for league, 3008 for tournament) and the record's run days include today's weekday.
    /// </summary>
    private void UpdateReplayMissionCount(bool bIsLeague)
    {
        foreach (var item in PlayerMissionDic.Values)
        {
            if (item.IsCompleted)
                continue;

            var missionRecord = MissionCSVRepository.Instance.Find(item.MissionId);
            if (missionRecord == null)
                continue;

            if (missionRecord.GoalType != (bIsLeague ? 3003 : 3008))
                continue;

            if (missionRecord.RunDayList.Contains(GamePlayer.Instance.serverTime.DayOfWeek))
            {
                // The count is clamped to GoalCount, and reaching it completes the mission: with
                // GoalCount 3 and Count 2, one replay gives 3 and marks the mission completed.
                ++item.Count;

                if (item.Count > missionRecord.GoalCount)
                    item.Count = missionRecord.GoalCount;

                if (item.Count == missionRecord.GoalCount)
                    item.IsCompleted = true;
            }
        }
    }

    /// <summary>
    /// Daily missions that run today are reset to zero, not completed and not rewarded; daily
    /// missions that do not run today are removed. Other categories and ids without records are
    /// untouched.
    /// </summary>
    public void OnDayChanged()
    {
        var removeMissions = new List<int>();

        foreach (var item in PlayerMissionDic)
        {
            var missionRecord = MissionCSVRepository.Instance.Find(item.Key);
            if (missionRecord == null)
                continue;

            if (missionRecord.Category != MissionCategory.Daily)
                continue;
            
            if (missionRecord.RunDayList.Contains(GamePlayer.Instance.serverTime.DayOfWeek))
            {
                var mission = item.Value;

                mission.Count = 0;
                mission.IsCompleted = false;
                mission.IsReward = false;
            }
            else
            {
                // Ids are collected first and removed after the loop, because removing from a
                // Dictionary during foreach throws InvalidOperationException.
                removeMissions.Add(item.Key);
            }
        }

        foreach (var missionId in removeMissions)
        {
            PlayerMissionDic.Remove(missionId);
        }
    }
        
    /// <summary>
    /// Resets every weekly player mission with no weekday check; it only changes the stored objects
    /// and not the dictionary, so editing inside the foreach is allowed.
    /// </summary>
    public void OnWeekChanged()
    {
        foreach (var item in PlayerMissionDic)
        {
            var missionRecord = MissionCSVRepository.Instance.Find(item.Key);

            if (missionRecord == null)
                continue;

            if (missionRecord.Category != MissionCategory.Weekly)
                continue;

            var mission = item.Value;
            
            mission.Count = 0;
            mission.IsCompleted = false;
            mission.IsReward = false;
        }
    }

    /// <summary>
    /// Returns a new list holding the stored MissionInfo objects themselves, so changes to those
    /// items change this state. Grow entries are kept only when their grow record exists; for other
    /// categories, player missions are filtered by record category, hero records are skipped, and
    /// Daily also requires today's weekday in RunDayList.
    /// </summary>
    public IList<MissionInfo> GetMissionList(MissionCategory category)
    {
        var infoList = new List<MissionInfo>();

        if (category == MissionCategory.GrowPackage)
        {
            foreach(var item in GrowMissionDic)
            {
                var data = GrowMissionSQLiteRepository.Instance.Find(item.Key);
                
                if (data != null)
                {
                    infoList.Add(item.Value);
                }
            }
        }
        else
        {
            foreach (var item in PlayerMissionDic)
            {
                var missionRecord = MissionCSVRepository.Instance.Find(item.Key);
                if (missionRecord == null)
                    continue;

                if (missionRecord.Category != category)
                    continue;

                if (missionRecord.IsHero == true)
                    continue;

                if (category == MissionCategory.Daily)
                {
                    if (!missionRecord.RunDayList.Contains(GamePlayer.Instance.serverTime.DayOfWeek))
                        continue;
                }

                infoList.Add(item.Value);
            }
        }

        
        return infoList;
    }
    
    /// <summary>
    /// True if a completed grow mission of this package is not rewarded yet; a cash reward counts
    /// only once its package is bought.
    /// </summary>
    public bool IsGrowMissionRewardReceivable(GrowthPackageType growthPackageType)
    {
        foreach (var item in GrowMissionDic)
        {
            var data = GrowMissionSQLiteRepository.Instance.Find(item.Key);
            // GroupId is compared with the integer value of the enum member.
            if (data == null || data.GroupId != (int)growthPackageType)
                continue;

            if (item.Value.IsCompleted && !item.Value.IsReward &&
                (data.IsCash == 0 || GamePlayer.Instance.ShopComponent.HasPurchasedProduct(data.ProductId)))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when any GrowthPackageType value has a receivable reward; it checks every enum
    /// value rather than stopping at the first hit.
    /// </summary>
    public bool IsGrowMissionRewardReceivable(bool includeCashReward)
    {
        var receivable = false;

        foreach (var growthPackageType in (GrowthPackageType[])Enum.GetValues(typeof(GrowthPackageType)))
        {
            receivable |= IsGrowMissionRewardReceivable(growthPackageType);
        }

        return receivable;
    }
}
