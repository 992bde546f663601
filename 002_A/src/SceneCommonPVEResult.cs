/*
 * Runs the PVE battle result screen. Init stores the match summary, the stage and any pending
 * rank-up or quest data, updates the player's loss and repeat counters, sends analytics events and
 * starts building the UI. ShowFirstPhase draws the stars, hero exp label, rewards and next-stage
 * button on a win, or only the previous-stage button on a defeat, and the public Trigger methods
 * start the number and gauge animations. After a back touch or a completed result popup,
 * CheckPopups shows at most one pending cutscene, talk or popup per pass and decides whether
 * repeat play goes on by reopening team setup for the same stage. Buttons that navigate away call
 * CancelPVERepeat, which zeroes RepeatCount and stops the scheduled ReservePVERepeat coroutine.
 */
using A;
using Assets.GameClient.Script.Base;
using DG.Tweening;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// PVE 전투 결과 화면.
/// '일반스테이지' 와 '피버스테이지' 에서 공용으로 사용하며 레이아웃은 프리팹 케이스로 구분합니다.
/// </summary>
public class SceneCommonPVEResult : SceneBattleResultBase
{
    /// <summary>
    /// True only when a summary exists and the left team won, so a missing summary is handled as a
    /// defeat everywhere Win is read.
    /// </summary>
    protected override bool Win { get { return base.battleSummary != null && base.battleSummary.Winner == TeamSide.Left; } }

    private int _stageId;
    public int stageId
    {
        get { return _stageId; }
        // Setting the id also reloads stageTable from the stage repository, so the two stay in
        // step; stageTable is null when no row matches the id.
        private set
        {
            _stageId = value;
            stageTable = PVEStageCSVRepository.Instance.Find(_stageId);
        }
    }


    public int waveCount { get; private set; }
    /// <summary>
    /// Greater than zero while a quest-complete popup is pending; CheckPopups sets it to -1 after
    /// queuing the popup so it is shown once.
    /// </summary>
    public int completeQuestId { get; private set; }
    /// <summary>
    /// Non-null while a rank-up cutscene is pending; CheckPopups sets it to null after queuing the
    /// cutscene.
    /// </summary>
    public TcpJson.RankUpResult rankUpInfo { get; private set; }
    PVEStageTable stageTable;

    [SerializeField]
    private Transform trStarGroup;
    [SerializeField]
    private Transform trBtnPrev;
    [SerializeField]
    private Transform trBtnNext;
    [SerializeField]
    private Transform RewardsScrollView;

    /// <summary>
    /// Star objects in display order; DrawResultStar turns on the first starCount entries and turns
    /// off the rest.
    /// </summary>
    [SerializeField] private GameObject[] starObjs;
    [SerializeField] private GameObject New_AreaReward;

    // 전투 가이드
    [SerializeField] private GameObject GuideButtonObj;
    [SerializeField] GameObject GuidePopupPos;
    [SerializeField] GameObject GuidePopupPrefab;
    private CombatGuidePopup GuidePopup;
    /// <summary>
    /// Chosen by DecideGuideButtonEnabled and later passed to the guide popup, so the popup shows
    /// the same target the button was enabled for.
    /// </summary>
    private CombatGuideUtility.PvEResultGuideTargetType GuideTargetType;

    // 마라톤 이벤트 UI
    [SerializeField] private GameObject MarathonEventUIPosition;
    [SerializeField] private GameObject MarathonEventUIPrefab;
    private MarathonEventUI marathon;

    /// <summary>
    /// Set by DrawResultStar the first time the player clears a stage with fewer than three stars;
    /// CheckPopups consumes it to show the NPC talk after the result.
    /// </summary>
    private bool bReserveNot3Star;
    /// <summary>
    /// Hero level before the battle for each team slot 0-4, written by DrawHeroUnits and read by
    /// DrawHeroExpRewards to count level-ups.
    /// </summary>
    private Dictionary<int, int> PrevLevelDict = new Dictionary<int, int>();

    // Awake/OnDestroy - MessagingSystem.

    private void Awake()
    {
        // Listeners are attached in Awake and detached in OnDestroy, so this screen reacts to
        // popup completion, stage selection, hero thumb clicks and guide refresh only while it
        // exists.
        MessagingSystem.Instance.AttachListener(typeof(PVEResultPopupCompletedMessage), new MessageHandlerDelegate(HandlePVEResultPopupCompletedMessage));
        MessagingSystem.Instance.AttachListener(typeof(PVEResultPopupSelectStageMessage), new MessageHandlerDelegate(HandlePVEResultPopupSelectStageMessage));

        MessagingSystem.Instance.AttachListener(typeof(HeroThumbClickedMessage), new MessageHandlerDelegate(HandleHeroThumbClickedMessage));
        MessagingSystem.Instance.AttachListener(typeof(RefreshGuideButtonMessage), new MessageHandlerDelegate(HandleRefreshGuideButtonMessage));
    }


    private void OnDestroy()
    {
        // Detaches only while the MessagingSystem singleton is still alive, so no calls go to it
        // once it has been destroyed.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(PVEResultPopupCompletedMessage), new MessageHandlerDelegate(HandlePVEResultPopupCompletedMessage));
            MessagingSystem.Instance.DetachListener(typeof(PVEResultPopupSelectStageMessage), new MessageHandlerDelegate(HandlePVEResultPopupSelectStageMessage));

            MessagingSystem.Instance.DetachListener(typeof(HeroThumbClickedMessage), new MessageHandlerDelegate(HandleHeroThumbClickedMessage));
            MessagingSystem.Instance.DetachListener(typeof(RefreshGuideButtonMessage), new MessageHandlerDelegate(HandleRefreshGuideButtonMessage));
        }

        GuidePopup = null; // 여기서 abort 시키지는 않으나 popup 객체 자체가 destroy 되기 때문에 utility 쪽 상태도 따라가도록 해 둔다.
    }



    public void Init(Battle.MatchResult summary, IEnumerable<CommonObjectInfo> rewards, int stageId, int waveCount, int completeQuestId, TcpJson.RankUpResult rankUpInfo)
    {
        // A null summary is rejected before any state changes, since Win, the stars and the
        // analysis popup all read it.
        if (summary == null)
            throw new ArgumentNullException("summary");

        base.Init(summary);
        this.stageId = stageId;
        this.waveCount = waveCount;
        this.completeQuestId = completeQuestId;
        this.rankUpInfo = rankUpInfo;
        // Cleared before the UI coroutine starts so the flag from an earlier result does not carry
        // over; DrawResultStar may set it again.
        bReserveNot3Star = false;

        if (Win)
        {
            // A win ends the losing streak that CheckPopups uses for the five-defeats talk.
            GamePlayer.Instance.PVEComponent.LoseCount = 0;
            StartCoroutine(SetupUI(rewards));
        }
        else
        {
            StartCoroutine(SetupUI(rewards));
            // Each defeat adds one to the streak; CheckPopups shows a talk and resets it to 0 once
            // it reaches 5.
            GamePlayer.Instance.PVEComponent.LoseCount++;

            // A defeat during repeat play stops the repeat at once with confirm popup 10208; its
            // confirm callback zeroes the count again through ResetRepeatCount.
            if (GamePlayer.Instance.PVEComponent.RepeatCount > 0)
            {
                SceneManager.Instance.ShowConfirmPopup(10208, string.Empty, string.Empty, new EventDelegate(ResetRepeatCount));
                GamePlayer.Instance.PVEComponent.RepeatCount = 0;
            }
        }

        // Analytics, the area-reward marker and the guide button are decided from the stage and
        // Win values set above, before the screen is shown.
        TrackEvent();
        SetAreaRewardIcon();
        DecideGuideButtonEnabled();

        Show();

        // popup 호출 시점은 Dismiss 시점으로 처리.
    }

    /// <summary>
    /// Waits two seconds, then shows NPC talk text 100001; CheckPopups starts it on the player's
    /// first recorded defeat.
    /// </summary>
    IEnumerator ShowFirstDefeatTalk()
    {
        yield return new WaitForSeconds(2.0f);
        CommonUIManager.Instance.ShowNPCTalk(GameData.UITextRepository.Instance.GetText(100001), 1, true, true);
    }

    /// <summary>
    /// Same two-second delay, showing NPC talk text 100004; CheckPopups starts it once the losing
    /// streak reaches 5.
    /// </summary>
    IEnumerator ShowDefeat5TimesTalk()
    {
        yield return new WaitForSeconds(2.0f);
        CommonUIManager.Instance.ShowNPCTalk(GameData.UITextRepository.Instance.GetText(100004), 1, true, true);
    }

    private void TrackEvent()
    {
        // tapjoy event
        if (!Win)
        {
            // Defeats send the scenario event here with an empty reward part; wins send it from
            // ShowFirstPhase with the reward list.
            TrackTapjoyCustomEvent(null);

            // Losing the stored stage again requests the same-stage-fail placement and stores -1;
            // later defeats leave -1 unchanged until a win sets the value back to 0. Example:
            // value 0, lose stage 100105, stored becomes 100105; lose it again, placement fires
            // and value becomes -1.
            if (TapjoyManager.PveLostStageId == stageId)
            {
                TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.CampaignSameStageFail2);
                TapjoyManager.PveLostStageId = -1;
            }
            else if (TapjoyManager.PveLostStageId != -1)
            {
                TapjoyManager.PveLostStageId = stageId;
            }
        }
        else
        {
            TapjoyManager.PveLostStageId = 0;
        }

        // Each funnel branch needs both a tutorial id and a specific stage id, and the else-if
        // chain sends at most one funnel event per result.
        int tutorialId = TutorialManager.Instance.GetCurrentTutorialId();
        int finishedTutorialId = TutorialManager.Instance.GetFinishedTutorialId();

        // funnel event
        if (tutorialId == 10010 && stageId == 100101)      // complete 1-1
        {
            TapjoyManager.TrackFunnelEvent(TapjoyManager.FunnelStep.ChapterClear1_1);

            AdjustManager.TrackEvent(AdjustEventType.StageComplete_1_1);
        }
        else if (tutorialId == 10011 && stageId == 100102)     // complete 1-2
        {
            TapjoyManager.TrackFunnelEvent(TapjoyManager.FunnelStep.ChapterClear1_2);
        }
        else if (tutorialId == 10012 && stageId == 100103)     // complete 1-3
        {
            TapjoyManager.TrackFunnelEvent(TapjoyManager.FunnelStep.ChapterClear1_3);
        }
        else if (finishedTutorialId == 10025 && stageId == 100110)    // complete 1-10
        {
            TapjoyManager.TrackFunnelEvent(TapjoyManager.FunnelStep.ChapterClear1_10);

            AdjustManager.TrackEvent(AdjustEventType.StageComplete_1_10);
        }
        else if (finishedTutorialId == 10025 && stageId == 100201)     // complete 2-1
        {
            TapjoyManager.TrackFunnelEvent(TapjoyManager.FunnelStep.ChapterClear2_1);
        }
        else if (finishedTutorialId == 10025 && stageId == 100210)     // complete 2-10
        {
            TapjoyManager.TrackFunnelEvent(TapjoyManager.FunnelStep.ChapterClear2_10);
        }
    }


    protected override void ShowFirstPhase(bool bWin, IEnumerable<CommonObjectInfo> rewards)
    {
        // The base phase runs first; the win branch then fills in stage-specific parts and the
        // animator clip is chosen last by Win.
        base.ShowFirstPhase(bWin, rewards);

        if (Win)
        {
            DrawResultStar();
            DrawStageExpLabel();
            DrawRewards(rewards);
            DrawButtonsWhenWin();
            TrackTapjoyCustomEvent(rewards);
        }
        else
        {
            if (stageTable != null)
            {
                // On a defeat the previous-stage button appears only when the stage names a
                // previous stage that the repository can find.
                PVEStageTable prevTable = PVEStageCSVRepository.Instance.Find(stageTable.idPrevStage);
                trBtnPrev.gameObject.SetActive(!(prevTable == null));
            }
            else
            {
                trBtnPrev.gameObject.SetActive(false);
            }

            // The next-stage button is never offered after a defeat.
            trBtnNext.gameObject.SetActive(false);
        }

        resultAnimator.Play(Win ? "PVE_Win" : "PVE_Defeat");
    }


    /// <summary>
    /// One item icon a reward in the scroll view's grid, each with its tooltip.
    /// </summary>
    private void DrawRewards(IEnumerable<CommonObjectInfo> rewards)
    {
        // One ItemIcon80 icon per reward, each with its tooltip. Nothing is drawn when rewards or
        // the scroll view is missing.
        if (rewards == null || RewardsScrollView == null)
            return;

        UIGrid grid = RewardsScrollView.GetComponentInChildren<UIGrid>();
        // Icons go under the UIGrid when one exists so Reposition can lay them out; otherwise they
        // are added directly to the scroll view.
        GameObject parent = (grid != null) ? grid.gameObject : RewardsScrollView.gameObject;
        GameObject pref = ResourceWrapper.Load<GameObject>("Prefab/UI/Scene/SceneCommon/Item/ItemIcon80");
        foreach (CommonObjectInfo reward in rewards)
        {
            GameObject obj = NGUITools.AddChild(parent, pref);
            NGUIService.SetCommonIcon(obj.transform, reward);
            ItemIconUI icon = obj.GetComponent<ItemIconUI>();
            if (icon != null)
                icon.AddTooltipHandler(reward);
        }
        if (grid != null)
            grid.Reposition();
    }

    /// <summary>
    /// Tapjoy PVE scenario event: the stage, win or defeat, the rewards as kind_id_amount (none on a
    /// defeat) and the common info.
    /// </summary>
    private void TrackTapjoyCustomEvent(IEnumerable<CommonObjectInfo> rewards)
    {
        // Each reward becomes kind_id_amount and they are joined with commas; e.g. rewards (3,
        // 500, 20) and (1, 7, 1) give "3_500_20,1_7_1", and the context becomes
        // "stageId;Win;3_500_20,1_7_1;common info". A null list gives an empty reward part.
        string rewardText = (rewards == null) ? string.Empty : string.Join(",", rewards.Select(r => string.Format("{0}_{1}_{2}", (int)r.Kind, r.ObjectId, r.Amount)).ToArray());
        string context = string.Format("{0};{1};{2};{3}", stageId, Win ? "Win" : "Defeat", rewardText, TapjoyManager.GetCommonInfoString(true));
        TapjoyManager.TrackScenarioEvent(TapjoyManager.CustomEventScenarioCategory.PVE, GamePlayer.Instance.PlayerRank.ToString(), context);
    }


    private void DrawStageExpLabel()
    {
        // exp is the hero exp the player actually gets for this stage; diff is how much it exceeds
        // the table's base clear_hero_exp.
        int exp = GamePlayer.Instance.PVEComponent.GetStageClearRewardHeroExp(stageTable);
        // Example: exp 1200 and clear_hero_exp 1000 give diff 200, so the format becomes
        // "{0}(+200)"; with no bonus it stays "{0}".
        int diff = exp - stageTable.clear_hero_exp;
        var sb = new System.Text.StringBuilder();
        sb.Append("{0}");
        if (diff > 0)
        {
            sb.Append("(+");
            sb.Append(diff.ToString("N0"));
            sb.Append(")");
        }

        UILabel label = trWinSecond.FindChild("HeroExp/value").GetComponent<UILabel>();
        if (label != null)
        {
            // The label first shows 0 with the bonus suffix; the NumberAnimation set up next
            // counts from 0 to exp with the same format when TriggerStageHeroRewardAnimationStart
            // runs.
            label.text = string.Format(sb.ToString(), 0);
        }
        NumberAnimation numAnim = trWinSecond.FindChild("HeroExp/value").GetComponent<NumberAnimation>();
        if (numAnim != null)
        {
            numAnim.startValue = 0;
            numAnim.endValue = exp;
            numAnim.FormatString = sb.ToString();
        }
    }


    protected override void DrawHeroUnits(int bestIndex, int worstIndex, int[] killCount)
    {
        base.DrawHeroUnits(bestIndex, worstIndex, killCount);
        // Cleared on each draw so Add below does not throw on a slot already recorded by an
        // earlier draw.
        PrevLevelDict.Clear();

        int[] teamIndexes = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(MatchTypes.PvE);
        // The result shows five fixed slots; slot i maps to the i-th hero index of the PvE team.
        for (int i = 0; i < 5; ++i)
        {
            if (i < teamIndexes.Length)
            {
                int heroIndex = teamIndexes[i];
                PlayerHero hero;
                if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(heroIndex, out hero))
                {
                    HeroThumb heroThumb = heroThumbs[i];
                    if (heroThumb != null)
                    {
                        heroThumb.SetHeroEnableInteraction(hero, HeroThumb.HeroThumbType.Normal, TeamSide.Left, true, false);
                        heroThumb.MatchType = MatchTypes.PvE;
                    }

                    // 경험치 작업
                    SceneBattlePvE pveScene = GameObject.Find("_SceneHandler").GetComponent<SceneBattlePvE>();
                    var prevHeroExpDic = pveScene.PrevHeroExpDic;
                    if (prevHeroExpDic != null && prevHeroExpDic.ContainsKey(i))
                    {
                        // The pair's Key is the level before the battle and its Value the exp
                        // ratio (0-1) before the battle.
                        var newLevel = prevHeroExpDic[i].Key;
                        var prevValue = prevHeroExpDic[i].Value;

                        // Recorded per slot so DrawHeroExpRewards can compare it with the hero's
                        // current level.
                        PrevLevelDict.Add(i, newLevel);
                        HeroLevelLabelUpdater levelLabel = heroThumb.gameObject.GetComponent<HeroLevelLabelUpdater>();
                        if (levelLabel != null)
                        {
                            levelLabel.Init(teamIndexes[i], newLevel);
                        }
                        // 원래 Exp Gauge와 label은 꺼져있음.
                        var expBar = heroThumb.transform.Find("exp_gauge");
                        if (expBar != null)
                        {
                            expBar.gameObject.SetActive(true);
                            var expBarImple = expBar.GetComponent<UIProgressBar>();
                            if (expBarImple != null)
                            {
                                // Bar animation is off here so the gauge simply sits at the
                                // pre-battle ratio until DrawHeroExpRewards animates it.
                                expBarImple.barAnimation = false;
                                expBarImple.loopAnimation = false;
                                expBarImple.value = prevValue;
                            }
                        }
                        var expLabel = heroThumb.transform.Find("label_exp");
                        if (expLabel != null)
                        {
                            UILabel setExpLabel = expLabel.GetComponent<UILabel>();
                            if (setExpLabel != null)
                            {
                                // Ratio to a truncated percent: 0.456 becomes 45, shown as "45%".
                                setExpLabel.text = (((int)(prevValue * 100)).ToString() + "%");
                            }
                        }
                    }

                    heroThumb.gameObject.SetActive(true);
                }
            }
        }
    }


    // 맨 마지막에 호출되는 부분에서 숨겨져있던 애니메이션 적용.
    private void DrawHeroExpRewards()
    {
        // Animates each slot from the pre-battle state set by DrawHeroUnits to the hero's current
        // level and exp; it reads PrevLevelDict[i] for every slot with a hero, so DrawHeroUnits
        // must have recorded that slot first.
        bool bLevelUp = false;
        // 0, 1, 2, 3, 4번 고정.
        int[] teamIndexes = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(MatchTypes.PvE);
        for (int i = 0; i < 5; ++i)
        {
            if (i < teamIndexes.Length)
            {
                PlayerHero hero;
                if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(teamIndexes[i], out hero))
                {
                    // Levels gained in this battle: level 12 now and 10 before gives 2.
                    int diff = hero.Level - PrevLevelDict[i];
                    bLevelUp = bLevelUp || diff != 0;

                    HeroThumb heroThumb = heroThumbs[i];
                    HeroLevelLabelUpdater levelLabel = heroThumb.gameObject.GetComponent<HeroLevelLabelUpdater>();
                    if (levelLabel != null)
                    {
                        // The level-up effect is started on the HeroUnit_i object under trHeroes
                        // only for heroes not yet at max level.
                        if (!GamePlayer.Instance.HeroesComponent.IsHeroMaxLevel(teamIndexes[i]))
                        {
                            trHeroes.Find("HeroUnit_" + i).GetComponent<HeroLevelLabelUpdater>().ActivateEffect();
                        }
                    }
                    // Exp Gauge와 label은 원래 꺼져있음. 건드려줘야 함.
                    float percent = GamePlayer.Instance.HeroesComponent.GetExpRatio(teamIndexes[i]);
                    var expBar = heroThumb.transform.Find("exp_gauge");
                    if (expBar != null)
                    {
                        expBar.gameObject.SetActive(true);
                        var expBarImple = expBar.GetComponent<UIProgressBar>();
                        if (expBarImple != null)
                        {
                            expBarImple.barAnimation = true;
                            expBarImple.loopAnimation = true;
                            // The gauge loops once per level gained before settling on the current
                            // ratio; e.g. 2 levels gained means two full loops, then stop at
                            // percent.
                            expBarImple.loopCount = diff > 0 ? diff : 0;
                            expBarImple.value = percent;
                        }
                    }
                    var expLabel = heroThumb.transform.Find("label_exp");
                    if (expLabel != null)
                    {
                        UILabel setExpLabel = expLabel.GetComponent<UILabel>();
                        if (setExpLabel != null)
                        {
                            setExpLabel.text = (((int)(percent * 100)).ToString() + "%");
                        }
                    }
                }
                else
                {
                    // Slots whose hero is not found, or which lie beyond the team size, are
                    // hidden.
                    heroThumbs[i].gameObject.SetActive(false);
                }
            }
            else
            {
                heroThumbs[i].gameObject.SetActive(false);
            }
        }

        if (bLevelUp)
        {
            // One level-up sound is played for the whole team, not once per hero.
            SoundEffectManager.Instance.PlayClip("sfx_ui_hero_levelup", true);
        }
    }


    private void DrawButtonsWhenWin()
    {
        // On a win the previous-stage button is always hidden and the next-stage button shows only
        // when next_stage_id is found in the repository.
        trButtons.gameObject.SetActive(true);
        trBtnPrev.gameObject.SetActive(false);

        if (stageTable != null)
        {
            PVEStageTable nextTable = PVEStageCSVRepository.Instance.Find(stageTable.next_stage_id);
            trBtnNext.gameObject.SetActive(!(nextTable == null));
        }
        else
        {
            trBtnNext.gameObject.SetActive(false);
        }
    }

    private void DrawResultStar()
    {
        if (starObjs != null)
        {
            // Heroes alive on the left team plus the match time decide the star count through
            // TimeLogicUtility.CalculateStar.
            int aliveCount = battleSummary.LeftTeam.Heroes.Count(h => h.IsDead == false);
            int starCount = TimeLogicUtility.CalculateStar(stageTable, MatchElapsedTime, aliveCount);
            for (int i = 0; i < starObjs.Length; ++i)
            {
                if (starObjs[i] != null)
                {
                    // Star i is shown when i < starCount: with 2 stars, indices 0 and 1 are on and
                    // index 2 is off.
                    starObjs[i].SetActive(i < starCount);
                }
            }
            if (starCount < 3)
            {
                // The first_not3star client value is empty only until the first clear under three
                // stars; saving "1" makes the NPC talk a one-time event.
                string sval = GamePlayer.Instance.GetClientStringData("first_not3star");
                if (string.IsNullOrEmpty(sval))
                {
                    bReserveNot3Star = true;
                    GamePlayer.Instance.SetClientStringData("first_not3star", "1", true);
                }
            }
        }
    }




    #region 버튼 클릭 핸들러

    public void OnClickAnalyze()
    {
        // Opening analysis cancels repeat play before showing the popup with this stage and
        // summary.
        CancelPVERepeat();
        SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);
        SceneManager.Instance.ShowCombatAnalysisPVE(this.stageId, this.battleSummary);
    }

    public void OnClickStarHelp()
    {
        CancelPVERepeat();
        SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);
        SceneManager.Instance.ShowPopup<PanelBase>(PopupType.CombatStarHelp, delegate (PanelBase popup)
        {
            popup.Show();
        }, false);
    }


    public void OnClickReport()
    {
        SoundEffectManager.Instance.PlayClip("sfx_click", true);
    }


    public void OnClickGoPrev()
    {
        CancelPVERepeat();
        // Uses idPrevStage; the button that calls this is only shown when that previous stage
        // exists.
        SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);
        // 팝업 레이아웃이 다 숨겨지고 내용물만 갱신되지 않도록 이벤트 내용 수정.
        OnSelectStage(stageTable.idPrevStage);

    }

    public void OnClickNext()
    {
        CancelPVERepeat();
        // Uses next_stage_id; the button is only shown after a win when the next stage exists.
        SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);
        // 팝업 레이아웃이 다 숨겨지고 내용물만 갱신되지 않도록 이벤트 내용 수정.
        OnSelectStage(stageTable.next_stage_id);
    }



    // 다시하기!
    public override void OnClickReplay()
    {
        // Repeat is cancelled first, then the base handler fades out and team setup is opened for
        // the same stage.
        CancelPVERepeat();
        base.OnClickReplay(); // fadeout
        OnSelectStage(stageId);
    }

    public override void OnClickExit()
    {
        CancelPVERepeat();
        SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);

        // ShowSpecialFirst sends the player to the special explore scene; otherwise the stage id
        // is stored before opening the explore book so it can return to this stage.
        if (GamePlayer.Instance.PVEComponent.ShowSpecialFirst)
            SceneManager.Instance.ChangeScene("SceneExploreSpecial", false);
        else
        {
            GameDataUtility.StoreLastExploreStageId(stageId);
            SceneManager.Instance.ChangeScene("SceneExploreBook", false);
        }
    }
    public override void OnClickMain()
    {
        // Only zeroes the repeat count before the base handler leaves for the main screen.
        ResetRepeatCount();
        base.OnClickMain();
    }

    void OnSelectStage(int stage)
    {
        CancelPVERepeat();
        // With plays left for the stage, the team setup popup opens for it; otherwise the refill
        // popup for that stage is shown instead.
        if (GamePlayer.Instance.PVEComponent.DoesStagePlayCountRemain(stage))
        {
            CommonUIManager.Instance.ShowTopAccountPanel();
            SceneManager.Instance.ShowPopup<CombatSetup_Explore>(PopupType.TeamCompareExplore, delegate (CombatSetup_Explore popup)
            {
                // SetAuto is applied only if RepeatCount is still above zero when the popup
                // callback runs.
                popup.Init(stage);   // 출전설정은 우선 기본 pvelevel로.
                if (GamePlayer.Instance.PVEComponent.RepeatCount > 0)
                {
                    popup.SetAuto();
                }
            }, false);
        }
        else
        {
            SceneManager.Instance.ShowRefillExploreCountPopup(stage);
        }
    }

    public override void OnTouchBack()
    {
        // bTouchBlocked keeps a win's back touch from running twice after the animation has been
        // forced to its end state.
        if (bTouchBlocked)
        {
            return;
        }
        base.OnTouchBack();
        if (Win)
        {
            // Hero thumbs become clickable once the win animation is skipped.
            if (heroThumbs != null)
            {
                for (int i = 0; i < heroThumbs.Length; ++i)
                {
                    if (heroThumbs[i] != null)
                    {
                        heroThumbs[i].EnableInteraction(true);
                    }
                }
            }
            // 강제로 애니메이션을 즉시 종료시킴.
            this.resultAnimator.Play("PVE_Win_end");
            bTouchBlocked = true;
        }

        // Every accepted back touch schedules a CheckPopups pass after a two-second delay.
        StartCoroutine(ReserveCheckPopup());
    }

    IEnumerator ReserveCheckPopup()
    {
        yield return new WaitForSeconds(2.0f);
        CheckPopups();
    }

    #endregion



    #region MessageHandlers

    bool HandlePVEResultPopupCompletedMessage(BaseMessage msg)
    {
        var castedMessage = msg as PVEResultPopupCompletedMessage;
        if (castedMessage != null)
        {
            // Each completed result popup triggers another CheckPopups pass, so pending popups
            // appear one after another.
            CheckPopups();
            return true;
        }
        return false;
    }

    // on click stage slot
    bool HandlePVEResultPopupSelectStageMessage(BaseMessage msg)
    {
        // Selecting a stage in a result popup goes through the same play-count check as the stage
        // buttons; the message is reported as handled even when the cast fails.
        var castedMessage = msg as PVEResultPopupSelectStageMessage;
        if (castedMessage != null)
        {
            this.OnSelectStage(castedMessage.SelectedStageId);
        }
        return true;
    }

    bool HandleHeroThumbClickedMessage(BaseMessage msg)
    {
        var castedMessage = msg as HeroThumbClickedMessage;
        if (castedMessage != null)
        {
            // Opening a hero from the result stops repeat play with confirm popup 10209.
            if (GamePlayer.Instance.PVEComponent.RepeatCount > 0)
            {
                SceneManager.Instance.ShowConfirmPopup(10209, string.Empty, string.Empty, new EventDelegate(ResetRepeatCount));
                GamePlayer.Instance.PVEComponent.RepeatCount = 0;
            }
            return true;
        }
        return false;
    }

    bool HandleRefreshGuideButtonMessage(BaseMessage msg)
    {
        var castedMessage = msg as RefreshGuideButtonMessage;
        if (castedMessage != null)
        {
            // Re-runs the guide button decision when asked, so the button follows the current
            // tutorial and result state.
            DecideGuideButtonEnabled();
            return true;
        }
        return false;
    }


    #endregion


    /// <summary>
    /// Each call walks an else-if chain and handles at most one item: rank-up cutscene, tutorial
    /// step, story, not-three-star talk, first-defeat talk, five-defeats talk, then quest popup.
    /// Items that need the player's attention set requiredNewTouch, which stops repeat play below.
    /// Pending data is cleared after queuing, so the next call moves on to the next item.
    /// </summary>
    public void CheckPopups()
    {
        // 이 안에서 팝업이 화면에 추가된 경우는 리워드 처리 조건을 체크하여 별도의 '화면 터치' 같은걸 하지 않고 반복 실행할 수 있도록 한다.

        bool requiredNewTouch = false;
        if (Win && rankUpInfo != null)
        {
            // The cutscene is forced active after it starts because the popup object may have been
            // left inactive.
            SceneManager.Instance.ShowPopup<RankUpCutscene>(PopupType.RankUpCutscene, delegate (RankUpCutscene cutscene)
            {
                if (cutscene != null)
                {
                    cutscene.ShowRankUpCutscene(rankUpInfo);

                    // 혹시 이벤트 시스템에 의해 팝업이 비활성화 돼있을지도 모르니~
                    cutscene.gameObject.SetActive(true);
                }
            }, false);
            rankUpInfo = null;
            requiredNewTouch = true;
        }

        // 용사랭크 튜토리얼.
        else if (Win && TutorialManager.Instance.GetCurrentTutorialId() > 0)
        {
            // With a tutorial running on a win, this branch is taken even when battle_hardcode is
            // not active, so none of the later items are handled in that pass.
            if (TutorialManager.Instance.IsMetaActive("battle_hardcode"))
            {
                TutorialManager.Instance.AdvanceStep(false);
                requiredNewTouch = true;
            }
        }
        else if (Win && StoryManager.Instance.CheckStory(stageId, 3))
        {
            // CheckStory is evaluated as part of the condition; when it is true the story needs
            // the player's touch.
            requiredNewTouch = true;
        }
        else if (Win && bReserveNot3Star)
        {
            CommonUIManager.Instance.ShowNPCTalk(GameData.UITextRepository.Instance.GetText(100002), 1, true, true);
            bReserveNot3Star = false;
            requiredNewTouch = true;
        }

        else if (!Win && string.IsNullOrEmpty(GamePlayer.Instance.GetClientStringData("first_defeat")))
        {
            // The first_defeat value is set at once, so the first-defeat talk is shown only once
            // for the player.
            StartCoroutine(ShowFirstDefeatTalk());
            GamePlayer.Instance.SetClientStringData("first_defeat", "1", true);
        }
        else if (!Win && GamePlayer.Instance.PVEComponent.LoseCount >= 5)
        {
            StartCoroutine(ShowDefeat5TimesTalk());
            // Resetting the streak here means the talk comes back only after another five defeats
            // in a row.
            GamePlayer.Instance.PVEComponent.LoseCount = 0;
        }

        else if (completeQuestId > 0)
        {
            // Quest completion is checked for wins and defeats alike, but only when no earlier
            // branch matched in this pass.
            SceneManager.Instance.ShowPopup<QuestCompletePopup>(PopupType.QuestComplete, delegate (QuestCompletePopup popup)
            {
                if (popup != null)
                {
                    popup.Show(completeQuestId);
                }
            }, false);
            completeQuestId = -1;
            requiredNewTouch = true;
        }

        // 추가로 필요한 건 띄운 뒤 반복 체크.
        if (GamePlayer.Instance.PVEComponent.RepeatCount > 0)
        {
            // 추가 팝업
            if (requiredNewTouch)
            {
                // When this pass showed something that needs a touch, repeat play stops with
                // confirm popup 10209.
                SceneManager.Instance.ShowConfirmPopup(10209, string.Empty, string.Empty, new EventDelegate(ResetRepeatCount));
                GamePlayer.Instance.PVEComponent.RepeatCount = 0;
            }
            else
            {
                // Otherwise repeat play continues only if energy, inventory room and play count
                // all allow another run; each failing check shows its own popup and zeroes
                // RepeatCount.
                PVEStageTable stage = PVEStageCSVRepository.Instance.Find(stageId);
                // Example: a stage costing 6 energy with 4 left shows popup 10210 and requests the
                // not-enough-energy placement.
                if (stage != null
                    && GamePlayer.Instance.PVEComponent.GetExploreConsumeEnergy(stage) > GamePlayer.Instance.CurrentEnergy)
                {
                    SceneManager.Instance.ShowConfirmPopup(10210, string.Empty, string.Empty, new EventDelegate(ResetRepeatCount));
                    GamePlayer.Instance.PVEComponent.RepeatCount = 0;

                    // tapjoy - not enough energy
                    TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughEnergyExpose);
                }

                List<CommonItemObject> reward = new List<CommonItemObject>();
                for (int i = 0; i < stage.ClearItem.Count; i++)
                {
                    // Clear items with Kind 2 and ObjectId 1 are left out of the inventory-room
                    // check; all other clear items must fit.
                    if (stage.ClearItem[i].Item.Kind == 2 && stage.ClearItem[i].Item.ObjectId == 1)
                        continue;
                    reward.Add(stage.ClearItem[i].Item);
                }
                CommonItemObject errorObj;
                if (!GamePlayer.Instance.CanReceiveItemList(reward, true, out errorObj))
                {
                    SceneManager.Instance.ShowConfirmPopup(10211, string.Empty, string.Empty, new EventDelegate(ResetRepeatCount));
                    GamePlayer.Instance.PVEComponent.RepeatCount = 0;
                }

                // With no plays left for the stage, the refill popup is shown instead of a confirm
                // popup.
                if (!GamePlayer.Instance.PVEComponent.DoesStagePlayCountRemain(stageId))
                {
                    SceneManager.Instance.ShowRefillExploreCountPopup(stageId);
                    GamePlayer.Instance.PVEComponent.RepeatCount = 0;
                }
            }

            // 단, 특수상황에서는 Stop!
            if (GamePlayer.Instance.PVEComponent.RepeatCount > 0)
            {
                // Started by name so CancelPVERepeat's StopCoroutine with the same name can stop
                // it during its one-second wait.
                StartCoroutine("ReservePVERepeat");
            }
        }
    }

    private void ResetRepeatCount()
    {
        GamePlayer.Instance.PVEComponent.RepeatCount = 0;
    }

    IEnumerator ReservePVERepeat()
    {
        // After one second the team setup popup reopens for the same stage; SetAuto is applied
        // only if RepeatCount is still above zero when the popup callback runs.
        yield return new WaitForSeconds(1.0f);
        CommonUIManager.Instance.ShowTopAccountPanel();
        SceneManager.Instance.ShowPopup<CombatSetup_Explore>(PopupType.TeamCompareExplore, delegate (CombatSetup_Explore popup)
        {
            popup.Init(stageId);   // 출전설정은 우선 기본 pvelevel로.
            if (GamePlayer.Instance.PVEComponent.RepeatCount > 0)
            {
                popup.SetAuto();
            }
        }, false);
    }

    /// <summary>
    /// 칭호, 아이템 외
    /// gold, exp는 몽땅 여기에서 애니메이션을 적용한다.
    /// </summary>
    public void TriggerStageRewardAnimationStart()
    {
        // Each counts from 0 to the stage's reward, as the stage panel shows it (StageClearRewardInfo).
        NumberAnimation goldNum = trWinSecond.FindChild("reward/reward_gold").GetComponent<NumberAnimation>();
        if (goldNum != null)
        {
            // Gold and town exp both count up from 0 to the stage's clear reward as computed by
            // PVEComponent for this stage.
            goldNum.StartAnimation(0, GamePlayer.Instance.PVEComponent.GetStageClearRewardGold(stageTable));
        }

        NumberAnimation expNum = trWinSecond.FindChild("reward/reward_exp").GetComponent<NumberAnimation>();
        if (expNum != null)
        {
            expNum.StartAnimation(0, GamePlayer.Instance.PVEComponent.GetStageClearRewardTownExp(stageTable));
        }
    }

    public void TriggerStageHeroRewardAnimationStart()
    {
        NumberAnimation heroExpNum = trWinSecond.FindChild("HeroExp/value").GetComponent<NumberAnimation>();
        if (heroExpNum != null)
        {
            // Runs the hero-exp count that DrawStageExpLabel set up with its start value, end
            // value and format string.
            heroExpNum.StartAnimation();
        }
    }

    public void TriggerHeroExpGaugeStart()
    {
        // Starts the per-hero level and gauge animation from the pre-battle values recorded by
        // DrawHeroUnits.
        DrawHeroExpRewards();
    }


    // ---------------------------------------------------------------------------

    private void SetAreaRewardIcon()
    {
        // The marker is skipped when no marker object is assigned.
        if (New_AreaReward == null)
        {
            return;
        }

        // The area comes from the area repository first; if none is found, the event dungeon
        // lookup fills areaTable through its out parameter.
        PVEAreaTable areaTable = GameData.PVEAreaRepository.Instance.Find(stageTable.idArea);

        // 일반 지역
        if (areaTable != null
            || areaTable == null && GamePlayer.Instance.EventComponent.TryGetEventDungeon(stageTable.idArea, true, out areaTable))
        {
            // The marker is on only when that area has an area reward waiting to be received; when
            // neither lookup finds the area it is off.
            New_AreaReward.SetActive(GamePlayer.Instance.PVEComponent.HasAreaRewardToReceive(areaTable));
        }
        // 이벤트 지역
        else
        {
            New_AreaReward.SetActive(false);
        }
    }

    /// <summary> FSM 관련해서 어디가 호출 될 지 혼동되니 단일 함수 안에서 처리하도록 조치함. </summary>
    private void CancelPVERepeat()
    {
        // Stopping the named coroutine and zeroing the count together means a repeat already
        // scheduled with ReservePVERepeat cannot reopen team setup afterwards.
        StopCoroutine("ReservePVERepeat");
        GamePlayer.Instance.PVEComponent.RepeatCount = 0;
    }

	/// <summary> 
    /// 전투 가이드 버튼 활성화/비활성화 여부 판정
    /// </summary>
    private void DecideGuideButtonEnabled()
    {
        // Without a button object there is nothing to decide and GuideTargetType keeps its last
        // value.
        if (GuideButtonObj == null)
        {
            return;
        }

        // 튜토리얼 진행중에는 작동 안해!
        if (TutorialManager.Instance.IsTutorialCompleted() == false)
        {
            GuideButtonObj.SetActive(false);
            return;
        }

        // 패배했을 경우에만 등장하여 선봉대 조합 정보를 제공.
        if (Win == false)
        {
            // The target type is stored for the popup; the button is shown only when the utility
            // returns a type other than None for the selected stage.
            GuideTargetType = CombatGuideUtility.Instance.DecidePvEResultGuideTargetType(GamePlayer.Instance.selectedStage);
            GuideButtonObj.SetActive(GuideTargetType != CombatGuideUtility.PvEResultGuideTargetType.None);
        }
        else
        {
            // 이기면 꺼진다.
            GuideButtonObj.SetActive(false);
        }
    }

    /// <summary>
    /// 전투 가이드 버튼 Click Event Handler
    /// </summary>
    public void OnClickCombatGuideButton()
    {
        // Nothing happens without a popup prefab; otherwise the button state and target type are
        // decided again on every click.
        if (GuidePopupPrefab != null)
        {
            // 버튼 OnClick 이벤트가 중복으로 호출되는 경우도 있으니까 버튼을 누를 때마다 체크하는 것으로... 
            DecideGuideButtonEnabled();

            // guide 팝업은 게임 중 딱 한번만 생성
            if (GuidePopup == null)
            {
                // The popup is created once under GuidePopupPos and reused afterwards; OnDestroy
                // only drops the reference.
                GuidePopup = NGUIService.AddChild<CombatGuidePopup>(GuidePopupPos, GuidePopupPrefab);
            }

            // 생성한 guide 팝업 보여주기
            if (GuidePopup != null)
            {
                GuidePopup.gameObject.SetActive(true);
                // Reactivated and re-initialized on every click with the target type just decided.
                GuidePopup.InitPvEResult(GuideTargetType);
            }
        }
    }



    private void SetMarathonEventUI(int rewardAmount)
    {
        // The marathon UI is created once and initialized with the first id from the event list
        // and the given reward amount; with no marathon event an existing UI is hidden.
        if (GamePlayer.Instance.EventComponent.GetMarathonEventCount() > 0)
        {
            if (marathon == null)
            {
                //  Event UI 생성주기.
                marathon = NGUIService.AddChild<MarathonEventUI>(MarathonEventUIPosition, MarathonEventUIPrefab);
            }

            // Marathon UI를 켜준다.
            var list = GamePlayer.Instance.EventComponent.GetMarathonEventIdList();
            int id = list.First();
            marathon.Init(id, true, 0, rewardAmount);
        }
        else if (marathon != null)
        {
            marathon.gameObject.SetActive(false);
        }
    }
}
