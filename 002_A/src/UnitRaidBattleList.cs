/*
 * Shows one boss of a raid group as a panel: time left, summon and boss details, HP, clear reward,
 * battle count and the action buttons. SetRaidBattle(groupInfo, bossNum) caches the group, finds
 * that boss's battle entry and its enemy table, then calls RefreshRaidBattle, which redraws every
 * section from those cached fields. RefreshRaidBattle is also run whenever a
 * RefreshRaidBattleMessage arrives. For non-training raids, Update redraws the time gauge, battle
 * count and bottom buttons once per second. The button handlers check that the player can hold the
 * items before they send a reward request or open the team-compare popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.GameLogic.Data;

public class UnitRaidBattleList : MonoBehaviour
{
    #region Inspector
    [SerializeField]
    UIProgressBar RaidLeftTimeGauge;
    [SerializeField]
    UISprite RaidTimeGaugeSpr;
    [SerializeField]
    UILabel RaidLeftTimeLabel;
    [SerializeField]
    UILabel SummonInfo;
    [SerializeField]
    UILabel SummonInfoLeagueName;
    [SerializeField]
    UILabel SummonInfoLeagueOrder;
    [SerializeField]
    UILabel BossLevel;
    [SerializeField]
    HeroThumbLarge BossThumb;
    [SerializeField]
    UIProgressBar HPGauge;
    [SerializeField]
    UILabel HPLabel;
    [SerializeField]
    GameObject BattleClearImage;
    [SerializeField]
    GameObject ClearRewardRoot;
    [SerializeField]
    GameObject ClearRewardParent;
    [SerializeField]
    GameObject GetRaidBattleClearRewardButton;
    [SerializeField]
    string IconPrefPath = "Prefab/UI/Scene/SceneCommon/Item/ItemIcon80";
    [SerializeField]
    UISprite TeamCompareButton;
    [SerializeField]
    UILabel TeamCompareLabel;
    [SerializeField]
    GameObject NotReadyButton;
    [SerializeField]
    UILabel NotReady_LeftTimeLabel;
    [SerializeField]
    GameObject RaidRankRewardToGetButton;
    [SerializeField]
    GameObject RaidRankRewardedButton;
    [SerializeField]
    GameObject BattleCountRoot;
    [SerializeField]
    UILabel BattleCountLabel;
    [SerializeField]
    UILabel BattleCountRechargeTime;
    #endregion Inspector

    /// <summary>
    /// Time.time of the last periodic refresh; throttles Update to one refresh per UpdateInverval
    /// seconds.
    /// </summary>
    float PrevUpate = 0f;
    /// <summary>
    /// This boss's battle entry in GroupInfo.List; stays null when the group has no entry for
    /// BossNum, and most setters fall back to EnemyTable data in that case.
    /// </summary>
    RaidBattleInfo Battle = null;
    RaidGroupInfo GroupInfo = null;
    RaidEnemyTable EnemyTable = null;
    /// <summary>
    /// One-based boss position: boss 1 maps to BossIds[0].
    /// </summary>
    int BossNum = 0;

	Color32 RaidLeftTime_Playing = new Color32(254, 212, 14, 255);
	Color32 RaidLeftTime_Delete = new Color32(195, 0, 0, 255);
    string TeamCompareOkSprName = "CBT_Button/BigGreenBTN";
    Color32 TeamCompareOkLabel = new Color32(255, 249, 092, 255);
    Color32 TeamCompareOkBorder = new Color32(051, 080, 002, 255);
    string TeamCompareDisableSprName = "CBT_Button/BigGreenBTN_Dis";
    Color32 TeamCompareDisableLabel = new Color32(150, 147, 142, 255);
    Color32 TeamCompareDisableBorder = new Color32(056, 054, 053, 255);
    Color32 BattleCountZeroColor = new Color32(228, 0, 0, 255);
    Color32 BattleCountNoneZeroColor = new Color32(255, 255, 255, 255);
    float UpdateInverval = 1f;

    #region MonoBehaviour Methods
    void Awake()
    {
        // Registered in Awake so the panel also gets refresh messages while it is inactive after
        // RefreshRaidBattle hid it.
        MessagingSystem.Instance.AttachListener(typeof(RefreshRaidBattleMessage),
            new MessageHandlerDelegate(HandleRefreshRaidBattleMessage));
    }

    void OnDestroy()
    {
        // The messaging singleton may already be gone during scene teardown, so detaching is
        // skipped when it is not alive.
        if (SingletonAsComponent<MessagingSystem>.IsAlive == true)
        {
            MessagingSystem.Instance.DetachListener(typeof(RefreshRaidBattleMessage),
                new MessageHandlerDelegate(HandleRefreshRaidBattleMessage));
        }
    }

    bool HandleRefreshRaidBattleMessage(BaseMessage msg)
    {
        RefreshRaidBattle();
        return true;
    }

    /// <summary>
    /// Training raids and panels without a battle entry get no periodic refresh; they only change
    /// through SetRaidBattle or a refresh message.
    /// </summary>
    void Update()
    {
        if (GroupInfo != null && GroupInfo.IsTrainingRaid == false)
        {
            if (Battle != null)
            {
                // PrevUpate starts at 0, so the first periodic refresh happens once Time.time
                // passes 1 second, then about every second after that.
                if (Time.time > PrevUpate + UpdateInverval)
                {
                    PrevUpate = Time.time;
                    UpdateRaidLeftTime();
                    UpdateBatttleCountInfo();
                    UpdateBottomButtons();
                }
            }
        }
    }
    #endregion MonoBehaviour Methods

    #region Main Info
    /// <summary>
    /// SetRaidBattle must run before RefreshRaidBattle because every refresh step reads the Battle
    /// and EnemyTable fields it fills.
    /// </summary>
    public void SetRaidBattle(RaidGroupInfo groupInfo, int bossNum)
    {
        GroupInfo = groupInfo;
        BossNum = bossNum;
        SetRaidBattle();
        RefreshRaidBattle();
    }

    void SetRaidBattle()
    {
        if (GroupInfo == null)
            return;

        // List.Find returns null when no entry has this BossNum, which is the "no battle yet" case
        // handled throughout.
        Battle = GroupInfo.List.Find(x => x.BossNum == BossNum);

        var groupData = RaidDataRepository.Instance.Find(GroupInfo.GroupRaidId);
        // Example: BossNum 3 with five BossIds looks up BossIds[2]; when the group data is missing
        // or BossNum exceeds the count, EnemyTable is cleared so stale boss data is not shown.
        if (groupData != null && BossNum <= groupData.BossIds.Count)
        {
            EnemyTable = RaidEnemyCSVRepository.Instance.Find(groupData.BossIds[BossNum - 1]);
        }
        else
        {
            EnemyTable = null;
        }
    }

    /// <summary>
    /// Redraws from the cached fields without looking the battle up again; with no group the whole
    /// panel is hidden instead.
    /// </summary>
    public void RefreshRaidBattle()
    {
        if (GroupInfo == null)
        {
            gameObject.SetActive(false);
            return;
        }

        UpdateRaidLeftTime();
        
        SetSummonInfoAndBossInfo();
        SetRaidBattleRewardInfo();
        UpdateBottomButtons();
        UpdateBatttleCountInfo();
        gameObject.SetActive(true);
    }

    void UpdateRaidLeftTime()
    {
        // Training raids have no countdown: the gauge is shown full and the label shows the league
        // raid start as weekday plus zero-padded time, e.g. "Monday 09:05".
        if (GroupInfo.IsTrainingRaid == true)
        {
            SetRaidLeftTimeGaugeValue(1f);

            if (GamePlayer.Instance.LeagueComponent.RaidInfo != null)
            {
                DateTime date = GamePlayer.Instance.LeagueComponent.RaidInfo.StartDateTime;
                var datetime = string.Format("{0} {1}:{2}", date.DayOfWeek.ToString(), date.Hour.ToString("D2"), date.Minute.ToString("D2"));
                SetRaidLeftTimeLabel(string.Format(GameData.UITextRepository.Instance.GetText(15114), datetime));
            }
            else
            {
                SetRaidLeftTimeLabel(GameData.UITextRepository.Instance.GetText(15114));
            }
        }
        else
        {
            // Remaining time is measured against the player's server clock, not the local device
            // clock.
            TimeSpan leftTime = GroupInfo.EndDateServerTime - GamePlayer.Instance.serverTime;
            SetRaidLeftTimeGaugeValue(leftTime);
            SetRaidLeftTimeLabel(leftTime);
        }
        SetRaidLeftTimeSpr();
    }

    void SetRaidLeftTimeGaugeValue(TimeSpan span)
    {
        if (RaidLeftTimeGauge == null)
            return;

        // The ratio is the remaining time over the whole raid length. Example: start 10:00, end
        // 12:00, server time 11:30 gives 30 / 120 = 0.25. Once the end has passed the gauge is set
        // to 0.
        TimeSpan max = GroupInfo.EndDateServerTime - GroupInfo.StartDateTime;
        float ratio;
        if (span.TotalSeconds > 0)
        {
            ratio = (float)(span.TotalSeconds / max.TotalSeconds);
        }
        else
        {
            ratio = 0f;
        }
        SetRaidLeftTimeGaugeValue(ratio);
    }

    void SetRaidLeftTimeGaugeValue(float ratio)
    {
        if (RaidLeftTimeGauge == null)
            return;

        RaidLeftTimeGauge.value = ratio;
    }

    void SetRaidLeftTimeSpr()
    {
        if (RaidTimeGaugeSpr == null)
            return;

        string sprName = string.Empty;
        if (GroupInfo != null)
        {
            // The second gauge sprite is used once the group has ended; with no group the sprite
            // name stays empty.
            sprName = (GroupInfo.IsEnded() == false) ?
                "CBT_Base/RaidInfo_LimitTimeGauge" :
                "CBT_Base/RaidInfo_LimitTimeGauge2";
        }

        NGUIService.SetUISprite("NewGameUI", sprName, RaidTimeGaugeSpr);  
    }

    void SetRaidLeftTimeLabel(TimeSpan span)
    {
        if (RaidLeftTimeLabel == null)
            return;

        // The text key and the colour both depend on whether the group has ended: yellow while it
        // runs, red after it ends. Once no time is left the label is blank.
        int arKey = (GroupInfo.IsEnded() == false) ? 15000 : 15001;
        RaidLeftTimeLabel.text = (span.TotalSeconds > 0) ?
            string.Format(GameData.UITextRepository.Instance.GetText(arKey), GameDataUtility.GetLeftTimeString(span, false, false, true)) : string.Empty;

        RaidLeftTimeLabel.color = (GroupInfo.IsEnded() == false)?
            RaidLeftTime_Playing : RaidLeftTime_Delete;
    }

    /// <summary>
    /// Used for training raids: fixed text in white instead of the countdown colours.
    /// </summary>
    void SetRaidLeftTimeLabel(string text)
    {
        RaidLeftTimeLabel.text = text;
        RaidLeftTimeLabel.color = Color.white;
    }

    void SetSummonInfoAndBossInfo()
    {
        SetSummonInfo();
        SetLevel();
        SetBossThumb();
        SetHPGauge();
        SetHPLabel();
        SetBattleClearImage();
    }

    void SetSummonInfo()
    {
        // All three labels are cleared first so text from a previously shown group does not remain
        // when no branch below sets them.
        if (SummonInfo) SummonInfo.text = string.Empty;
        if (SummonInfoLeagueName) SummonInfoLeagueName.text = string.Empty;
        if (SummonInfoLeagueOrder) SummonInfoLeagueOrder.text = string.Empty;

        var groupData = RaidDataRepository.Instance.Find(GroupInfo.GroupRaidId);
        if (groupData != null)
        {
            // League raids are detected by a case-insensitive match on the raid type.
            if (groupData.RaidType.ToLower().Contains("league"))
            {
                // The league grade index comes from the first battle's RaidTypeInfo; an empty
                // value means index 0, and a non-numeric value makes int.Parse throw.
                int leagueIndex = (string.IsNullOrEmpty(GroupInfo.List[0].RaidTypeInfo)) ?
                    0 : int.Parse(GroupInfo.List[0].RaidTypeInfo);

                var leagueData = A.LeagueGradeRepository.Instance.Find(leagueIndex);
                if (leagueData != null)
                {
                    if (SummonInfoLeagueName) SummonInfoLeagueName.text = string.Format(GameData.UITextRepository.Instance.GetText(15120), leagueData.league_name);
                    if (SummonInfoLeagueOrder) SummonInfoLeagueOrder.text = string.Format(GameData.UITextRepository.Instance.GetText(15200), BossNum);
                }
                else if (GroupInfo.IsTrainingRaid == true)
                {
                    if (SummonInfoLeagueName) SummonInfoLeagueName.text = GameData.UITextRepository.Instance.GetText(15103);
                    if (SummonInfoLeagueOrder) SummonInfoLeagueOrder.text = string.Format(GameData.UITextRepository.Instance.GetText(15200), BossNum);
                }
            }
            else
            {
                string title = string.Empty;
                // Non-league groups show RaidTypeInfo, this boss's position and the group's boss
                // count, e.g. boss 2 of 5.
                title = string.Format(GameData.UITextRepository.Instance.GetText(15112), GroupInfo.List[0].RaidTypeInfo, BossNum, groupData.BossCount);
                SummonInfo.text = title;
            }
        }
    }

    void SetLevel()
    {
        if (BossLevel == null)
            return;

        BossLevel.text = (EnemyTable != null) ? EnemyTable.EnemySetting.Level.ToString() : string.Empty;
    }

    void SetBossThumb()
    {
        if (BossThumb == null)
            return;

        if (EnemyTable != null)
        {
            BossThumb.Init(EnemyTable.EnemySetting.HeroId, EnemyTable.EnemySetting.Grade, 0);
        }
    }

    void SetHPGauge()
    {
        if (HPGauge == null)
            return;

        // Without a battle entry the boss is considered untouched, so the gauge is full.
        HPGauge.value = (Battle != null) ?
            Battle.GetHPRatio() : 1f;
    }

    void SetHPLabel()
    {
        if (HPLabel == null)
            return;

        // Current HP uses "N0" thousands separators (e.g. 1,234,567). Without a battle entry it
        // shows the boss's max HP from the stat table for the enemy's hero, grade and level.
        if (Battle != null)
        {
            HPLabel.text = Battle.NowBossHP.ToString("N0");
        }
        else if (EnemyTable != null)
        {
            var stat = HeroStatRepository.Instance.Find(EnemyTable.EnemySetting.HeroId,
                EnemyTable.EnemySetting.Grade,
                EnemyTable.EnemySetting.Level);

            HPLabel.text = (stat != null) ? stat.MaxHitPoint.ToString("N0") : string.Empty;
        }
        else
        {
            HPLabel.text = string.Empty;
        }
    }

    void SetBattleClearImage()
    {
        if (BattleClearImage == null)
            return;

        BattleClearImage.SetActive(Battle != null && Battle.IsSuccess());
    }

    void SetRaidBattleRewardInfo()
    {
        if (ClearRewardRoot)
        {
            // The clear-reward section is hidden for training raids, but the reward icon below is
            // still built.
            ClearRewardRoot.SetActive(!GroupInfo.IsTrainingRaid);
        }
        SetRaidBattleReward();
        SetRaidBattleClearRewardButton();
    }

    void SetRaidBattleReward()
    {
        if (ClearRewardParent == null)
            return;

        // Old icons are cleared first. If a child is still counted afterwards it is reused,
        // otherwise a new icon is instantiated from IconPrefPath.
        NGUIService.DestroyAllChildUI(ClearRewardParent.transform);

        var iconPref = ResourceWrapper.Load<GameObject>(IconPrefPath);
        if (iconPref == null)
            return;

        // Clear rewards are looked up by group and the ClearBoss type with a rate of 0, then
        // narrowed to this boss by BossNum.
        var rewardData = RaidRewardRepository.Instance.Find(GroupInfo.GroupRaidId, RaidRewardType.ClearBoss, 0f);
        if (rewardData == null)
            return;

        GameObject icon = null;
        if (ClearRewardParent.transform.childCount < 1)
        {
            icon = NGUITools.AddChild(ClearRewardParent, iconPref);
        }
        else
        {
            icon = ClearRewardParent.transform.GetChild(0).gameObject;
        }

        if (icon == null)
            return;

        var item = rewardData.GetBossReward(BossNum);
        if (item != null)
        {
            NGUIService.SetCommonIcon(icon.transform, item);

            var iconCtrl = icon.GetComponent<ItemIconUI>();
            if (iconCtrl == null)
                return;

            // The tooltip is attached only when the icon carries an ItemIconUI component.
            iconCtrl.AddTooltipHandler(item.Kind, item.ObjectId, item.Amount);
        }
    }

    void SetRaidBattleClearRewardButton()
    {
        if (GetRaidBattleClearRewardButton == null)
            return;

        // The claim button shows only for a cleared battle whose IsReward flag is still 0.
        bool isSetActive = (Battle != null && Battle.IsSuccess() && Battle.IsReward == 0);
        GetRaidBattleClearRewardButton.SetActive(isSetActive);
    }

    void UpdateBottomButtons()
    {
        SetTeamCompareButton();
        SetNotReadyButton();
        SetRaidRankRewardToGetButton();
        SetRaidRankRewardedButton();
    }

    void SetTeamCompareButton()
    {
        if (TeamCompareButton)
        {
            // Because && binds tighter than ||, the button shows when the battle exists and is
            // raiding, or for any training raid.
            TeamCompareButton.gameObject.SetActive(Battle != null && Battle.IsRaiding() || GroupInfo.IsTrainingRaid);
            // The button is only clickable when battles remain: turning off the collider stops
            // NGUI from delivering clicks, and the disabled sprite shows this.
            if (Battle != null && Battle.BattleCount > 0)
            {
                TeamCompareButton.GetComponent<Collider>().enabled = true;
                NGUIService.SetUISprite("NewGameUI", TeamCompareOkSprName, TeamCompareButton);
            }
            else
            {
                TeamCompareButton.GetComponent<Collider>().enabled = false;
                NGUIService.SetUISprite("NewGameUI", TeamCompareDisableSprName, TeamCompareButton);
            }
        }

        if (TeamCompareLabel)
        {
            var arKey = (GroupInfo.IsTrainingRaid) ?
                15115 : 15116;

            TeamCompareLabel.text = GameData.UITextRepository.Instance.GetText(arKey);
            if (Battle != null && Battle.BattleCount > 0)
            {
                TeamCompareLabel.color = TeamCompareOkLabel;
                TeamCompareLabel.effectColor = TeamCompareOkBorder;
            }
            else
            {
                TeamCompareLabel.color = TeamCompareDisableLabel;
                TeamCompareLabel.effectColor = TeamCompareDisableBorder;
            }
        }
    }

    void SetNotReadyButton()
    {
        // The countdown to the battle's start shows only for a not-ready battle in a non-training
        // raid; it goes blank once the start time has passed.
        bool isActive = (Battle != null && Battle.IsNotReady() && !GroupInfo.IsTrainingRaid);
        if (NotReadyButton)
        {
            NotReadyButton.SetActive(isActive);
        }

        if (NotReady_LeftTimeLabel && isActive)
        {
            TimeSpan leftTime = Battle.StartDateTime - GamePlayer.Instance.serverTime;
            NotReady_LeftTimeLabel.text = (leftTime.TotalSeconds > 0) ?
                GameDataUtility.GetLeftTimeString(leftTime, true, false, true) : string.Empty;
        }
    }

    void SetRaidRankRewardToGetButton()
    {
        if (RaidRankRewardToGetButton)
        {
            // The two rank-reward buttons split on GroupIsReward: "to get" while it is still None,
            // "rewarded" otherwise. Both need an ended group, and "to get" also excludes training
            // raids.
            RaidRankRewardToGetButton.SetActive(GroupInfo != null && 
                                                GroupInfo.IsTrainingRaid == false &&
                                                GroupInfo.IsEnded() &&
                                                GroupInfo.GroupIsReward == (int)RaidRankRewardState.RaidRankRewardState_None);
        }
    }

    void SetRaidRankRewardedButton()
    {
        if (RaidRankRewardedButton)
        {
            RaidRankRewardedButton.SetActive(GroupInfo != null && GroupInfo.IsEnded() && GroupInfo.GroupIsReward != (int)RaidRankRewardState.RaidRankRewardState_None);
        }
    }

    void UpdateBatttleCountInfo()
    {
        if (BattleCountRoot)
        {
            // Training raids have no battle limit, so the whole count section is hidden and its
            // labels are left as they were.
            BattleCountRoot.SetActive(!GroupInfo.IsTrainingRaid);
        }
        
        if (GroupInfo.IsTrainingRaid == false)
        {
            SetBattleCountLabel();
            SetBattleCountRechargeTime();
        }
    }

    void SetBattleCountLabel()
    {
        if (BattleCountLabel == null)
            return;

        bool isZero = false;
        if (Battle != null)
        {
            // While raiding or not ready, the label shows the remaining count against the max,
            // e.g. 2 of 5, and turns red at 0. In any other state it shows 0 of max in red.
            // Without a battle entry it shows the table's count as both values (e.g. 3 of 3) in
            // white.
            if (Battle.IsRaiding() || Battle.IsNotReady())
            {
                BattleCountLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(15110), Battle.BattleCount, Battle.MaxBattleCount);
                isZero = (Battle.BattleCount == 0);
            }
            else
            {
                BattleCountLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(15110), 0, Battle.MaxBattleCount);
                isZero = true;
            }
        }
        else
        {
            int maxCount = (EnemyTable != null) ?
                EnemyTable.Battlecount : 0;

            BattleCountLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(15110), maxCount, maxCount);
            isZero = false;
        }

        BattleCountLabel.color = (isZero) ?
            BattleCountZeroColor : BattleCountNoneZeroColor;
    }

    void SetBattleCountRechargeTime()
    {
        if (BattleCountRechargeTime == null)
            return;

        // The recharge countdown is shown only while raiding and below the max. It counts down to
        // the battle's next charge-up time on the server clock.
        if (Battle != null && Battle.IsRaiding() && Battle.BattleCount < Battle.MaxBattleCount)
        {
            BattleCountRechargeTime.text =
                string.Format(GameData.UITextRepository.Instance.GetText(15111),
                GameDataUtility.GetLeftTimeString(
                Battle.GetNextChargeUpTime() - GamePlayer.Instance.serverTime, true, false, true));
        }
        else
        {
            BattleCountRechargeTime.text = string.Empty;
        }
    }
    #endregion Main Info

    #region Event Methods
    public void OnTeamCompareButton()
    {
        // The popup is initialised in the callback with this battle's RaidNo.
        SceneManager.Instance.ShowPopup<CombatSetup_Raid>(PopupType.TeamCompareRaid,
            (popup) =>
            {
                popup.Init(Battle.RaidNo);
            });
    }

    public void OnRaidBattleClearRewardButton()
    {
        if (Battle == null)
            return;

        // Uses the same ClearBoss lookup as the reward icon, so the capacity check covers exactly
        // the item that is displayed.
        var rewardData = RaidRewardRepository.Instance.Find(Battle.GroupRaidId, RaidRewardType.ClearBoss, 0f);
        if (rewardData == null)
            return;

        var commonItem = rewardData.GetBossReward(BossNum);
        if (commonItem == null)
            return;

        // 아이템 리스트를 만든다.
        List<CommonItemObject> itemList = new List<CommonItemObject>();
        itemList.Add(commonItem);

        CommonItemObject errorItem;
        // The request is sent only if the player can hold the item; otherwise the error names the
        // item that does not fit. The net-loading overlay is shown before the send.
        if (GamePlayer.Instance.CanReceiveItemList(itemList, false, out errorItem))
        {
            SceneManager.Instance.ShowNetLoading(true, false);
            SendManager.SendRaidReward(Battle.RaidNo, (int)RaidRankRewardState.RaidRankRewardState_None);
        }
        else
        {
            SceneManager.Instance.ShowCommonItemReceiveErrorMessage(errorItem);
        }
    }

    public void OnRaidRankRewardButton()
    {
        if (GroupInfo == null)
            return;

        // A ranking of 0 or below means the player has no rank, so a confirm popup is shown
        // instead of sending a request.
        if (GroupInfo.GroupMyRanking <= 0)
        {
            SceneManager.Instance.ShowConfirmPopup(14013, string.Empty, string.Empty);
            return;
        }

        if (Battle == null)
            return;

        var myRankingData = GamePlayer.Instance.RaidComponent.GetMyRaidRankingByRaidNo(Battle.RaidNo);
        if (myRankingData == null)
            return;
        // The reward tier is picked by the player's ranking rate for this raid. Every item in that
        // tier must fit before the request is sent with the RaidRankReward state.
        var rewardData = RaidRewardRepository.Instance.Find(GroupInfo.GroupRaidId, RaidRewardType.Rate, myRankingData.Rate);
        if (rewardData == null)
            return;

        var itemList = rewardData.BossRewardList.ToList();
        if (itemList == null || itemList.Count < 1)
            return;

        CommonItemObject errorItem;
        if (GamePlayer.Instance.CanReceiveItemList(itemList, false, out errorItem))
        {
            SceneManager.Instance.ShowNetLoading(true, false);
            SendManager.SendRaidReward(Battle.RaidNo, (int)RaidRankRewardState.RaidRankReward);
        }
        else
        {
            SceneManager.Instance.ShowCommonItemReceiveErrorMessage(errorItem);
        }
    }
    #endregion Event Methods
}
