/*
 * Drives a PvE stage battle. Initialize prepends a fixed strategy card, then initializes the
 * logic, background, actor, camera and UI components, registers one subscene per BattleState and
 * snapshots hero levels and experience. Card buttons and the targeting popup button move
 * BattleState between InBattle, CardTargetSelect and ShowTargetPopup, with extra gating while a
 * tutorial runs. When the scene ends, a win sends the clear result, and OnFinish waits for rewards
 * before showing the result popup. Pause and Resume keep the presentation time scale and the logic
 * battle in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json;
using UnityEngine;

using A;
using Assets.GameClient.Script.Data;
using VALMEBEX.Core.Diagnostics;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Services;

public class SceneBattlePvE : SceneBattle
{
    #region Public fields
    /// <summary>
    /// Frame from which a scripted tutorial press is accepted before the tutorial's combat_frame;
    /// it is -1 after Initialize and reset to 0 once a card press uses it, and only values above 0
    /// open that path.
    /// </summary>
    public int TutorialButtonFrame;
    /// <summary>
    /// Cooldown in seconds between target changes, read from game constants with 10 as the default
    /// and turned into frames when a change is applied.
    /// </summary>
    public int ChangeTargetCooltime;
    /// <summary>
    /// SceneFrame must be past this before the targeting popup opens again; it is 0 after
    /// Initialize.
    /// </summary>
    public int ChangeTargetAvailableFrame;
    #endregion

    #region Serialized fields
    [SerializeField]
    private TargetingSettingPopup targetingSettingPopup;
    #endregion

    #region Fields
    protected BattlePVEUIComponent uiComponent;

    /// <summary>
    /// Hero level and experience ratio keyed by team slot 0 to 4, captured during Initialize; slots
    /// without a found hero have no entry.
    /// </summary>
    public Dictionary<int, KeyValuePair<int, float>> PrevHeroExpDic;
    #endregion

    #region Public properties
    public override BattleUIComponent UIComponent
    {
        get { return uiComponent; }
    }
    #endregion

    #region Public methods
    protected override void Awake()
    {
        base.Awake();

        // uiComponent 초기화
        uiComponent = gameObject.GetComponentInChildren<BattlePVEUIComponent>();

        // Attached in Awake and detached in OnDestroy, so this scene handles StartStageMessage for
        // its whole lifetime.
        MessagingSystem.Instance.AttachListener(typeof(StartStageMessage), HandleStartStageMessage);
    }

    protected override void OnDestroy()
    {
        if(MessagingSystem.IsAlive)
            MessagingSystem.Instance.DetachListener(typeof(StartStageMessage), HandleStartStageMessage);

        base.OnDestroy();
    }

    bool HandleStartStageMessage(BaseMessage msg)
    {
        // Returns true only for a StartStageMessage, after starting that stage on the player; any
        // other message returns false.
        var stageMessage = msg as StartStageMessage;
        if (stageMessage != null)
        {
            GamePlayer.Instance.StartPVEStage(stageMessage.StageId);
            return true;
        }
        return false;
    }

    protected override void Initialize(MatchSetting setting)
    {
        try
        {
            // Inserted at index 0 before any component reads the setting, so the logic and the
            // card buttons both see it first; each Initialize call inserts it again into the same
            // list.
            setting.LeftTeam.StrategyCards.Insert(0, 45003);

            // Logic goes first because the camera below reads
            // LogicComponent.Battle.BattleGroundData.
            LogicComponent.InitializePvE(this, setting);
            BackgroundComponent.Initialize(this, setting, false);
            ActorComponent.Initialize(this, setting);
            CameraComponent.Initialize(this, LogicComponent.Battle.BattleGroundData);
            uiComponent.Initialize(this, setting);
            InitCardSelectButton(setting.LeftTeam.StrategyCards);
            // The pause button is shown only when the current tutorial id is 0 or less.
            uiComponent.Button_Pause.SetActive((TutorialManager.Instance.GetCurrentTutorialId() <= 0));

            // Each BattleState maps to one subscene; ShowTargetPopup is the state the targeting
            // methods below switch to.
            subScenes = new Dictionary<BattleState, SubScene>();
            subScenes.Add(BattleState.Preparing, new PrepareSubScene(this));
            subScenes.Add(BattleState.InBattle, new PVEInBattleSubScene(this));
            subScenes.Add(BattleState.CardTargetSelect, new PVECardTargetSelectSubscene(this));
            subScenes.Add(BattleState.ShowTargetPopup, new TargetSelectPopupSubscene(this));
            subScenes.Add(BattleState.ShowCard, new PvEShowCardSubScene(this));
            subScenes.Add(BattleState.ShowEnding, new ShowEndingSubScene(this));
            subScenes.Add(BattleState.None, new NullSubScene());

            TutorialButtonFrame = -1;

            SetHeroExpBeforeBattleStart();


            ChangeTargetCooltime = GameConstantSQLiteRepository.Instance.GetInt("ChangeTargetCoolTime", 10);
            ChangeTargetAvailableFrame = 0;

            if (targetingSettingPopup)
            {
                targetingSettingPopup.gameObject.SetActive(false);
            }
        }
        catch (Exception e)
        {
            // A failure in any step skips the remaining ones, including the subscene map, and is
            // reported through the error popup instead of propagating.
            ShowErrorHandlingPopup(e);
        }
    }

    private void SetHeroExpBeforeBattleStart()
    {
        // The dictionary is reused across calls; Clear is needed because Add below throws on a key
        // already present.
        if (PrevHeroExpDic == null)
            PrevHeroExpDic = new Dictionary<int, KeyValuePair<int, float>>();
        PrevHeroExpDic.Clear();

        int[] playerTeamHeroIndexes = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(MatchTypes.PvE);
        if (playerTeamHeroIndexes == null)
        {
            return;
        }

        // Only the first five team indexes are read; a longer array is cut off and a shorter one
        // leaves the higher slots empty.
        const int TeamCount = 5;
        for (int i = 0; i < TeamCount; i++)
        {
            if (i < playerTeamHeroIndexes.Length)
            {
                int index = playerTeamHeroIndexes[i];
                PlayerHero hero;
                // A slot whose hero is not found is skipped, so the dictionary can have gaps, for
                // example only slots 0, 1 and 3.
                if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(index, out hero))
                {
                    PrevHeroExpDic.Add(i, new KeyValuePair<int, float>(hero.Level, GamePlayer.Instance.HeroesComponent.GetExpRatio(hero.HeroIndex)));
                }
            }
        }
    }

    #region Private methods
    protected void InitCardSelectButton(IList<int> availableCardIds)
    {
        if (availableCardIds == null) return;

        uiComponent.InitCards(availableCardIds, TeamSide.Left, false);
    }
    #endregion

    #region Overrides of Scene
    internal override void ProcessSceneStarting()
    {
        // Runs the camera-driven start as a coroutine, so this returns at once.
        StartCoroutine(ShowBattleStart());
    }

    IEnumerator ShowBattleStart()
    {
        yield return StartCoroutine(StartBattleAfterCamera());
    }

    internal override void ProcessSceneEnding()
    {
        base.ProcessSceneEnding();

        // Base ending runs first, then the clear result is sent.
        SendClearResult();
    }

    protected override IEnumerator OnFinish(float seconds)
    {
        // 일정시간 후에 표시
        yield return new WaitForSeconds(seconds * 0.6f);

        var isWin = LogicComponent.Battle.BattleSummary.Winner == TeamSide.Left;
        // On a win with no rewards yet, a loading overlay is shown and the coroutine waits until
        // PvERewards becomes non-null; a loss does not wait.
        if (isWin && GamePlayer.Instance.PvERewards == null)
        {
            SceneManager.Instance.ShowNetLoading(true, false);
            yield return new WaitUntil(() => GamePlayer.Instance.PvERewards != null);
        }
        SceneManager.Instance.ShowNetLoading(false, false);

        UIComponent.ShowResultPopup();
        // Cleared after the popup is shown, so the next won battle waits for its own rewards.
        GamePlayer.Instance.PvERewards = null;
        yield return null;
    }

    private void SendClearResult()
    {
        // The prologue subclass sends nothing, and neither does a loss or a missing summary.
        if (this is SceneBattleProloguePvE)
        {
            return;
        }

        var summary = LogicComponent.Battle.BattleSummary;
        if (summary != null && summary.Winner == TeamSide.Left)
        {
            var timeSpan = TimeService.LogicFrameToTimeSpan(summary.EndFrame);
            string appliedStrategyCards = string.Empty;
            string heroIndexes = string.Empty;
            string heroDamages = string.Empty;
            // Builds three comma-separated lists of five entries from the left team's heroes,
            // padding missing slots with 0: with two heroes of HeroIndex 11 and 12,
            // appliedStrategyCards becomes 11,12,0,0,0, heroIndexes gets their HitPoint values and
            // heroDamages their physical plus magic attack given.
            for (int i = 0; i < 5; i++)
            {
                if (i < summary.LeftTeam.Heroes.Count)
                {
                    appliedStrategyCards += (i == 0 ? string.Empty : ",") + summary.LeftTeam.Heroes[i].HeroIndex.ToString();
                    heroIndexes += (i == 0 ? string.Empty : ",") + summary.LeftTeam.Heroes[i].HitPoint.ToString();
                    heroDamages += (i == 0 ? string.Empty : ",") + (summary.LeftTeam.Heroes[i].PhysicalAttackGiven + summary.LeftTeam.Heroes[i].MagicAttackGiven).ToString();
                }
                else
                {
                    // Slot 0 adds no text when it is empty, so with no heroes each list reads
                    // ,0,0,0,0.
                    appliedStrategyCards += i == 0 ? string.Empty : ",0";
                    heroIndexes += i == 0 ? string.Empty : ",0";
                    heroDamages += i == 0 ? string.Empty : ",0";
                }
            }

            // The whole summary also goes as URL-escaped JSON, and the send is timed by a
            // SectionProfiler that ends when the using block closes.
            string jsonBody = JsonConvert.SerializeObject(summary);
            using (var profiler = new SectionProfiler("NetworkSender.SendStageClearResult"))
            {
                SendManager.SendPVEStageClear(
                    GamePlayer.Instance.selectedStage,
                    (float)timeSpan.TotalSeconds,
                    appliedStrategyCards, heroIndexes,
                    heroDamages,
                    WWW.EscapeURL(jsonBody)
                    );
            }
        }
    }

    public void ReturnToMain()
    {
        SceneManager.Instance.GoPrevScene();
    }

    /// <summary>
    /// Reports the elapsed scene time in whole seconds as a paused stage and stores the last
    /// explored stage, but does not leave the scene itself; a running tutorial blocks it.
    /// </summary>
    public void GoOutToPrevScene()
    {
        // 튜토리얼인 경우 나가기 기능을 막음
        if (TutorialManager.Instance.GetCurrentTutorialId() > 0)
            return;

        GamePlayer.Instance.PVEComponent.RepeatCount = 0;
        GameDataUtility.StoreLastExploreStageId(GamePlayer.Instance.selectedStage);
        
        // 이벤트 던전 정보기록
        var time = TimeService.LogicFrameToTimeSpan( SceneFrame );
        SendManager.SendPVEPauseStage( GamePlayer.Instance.selectedStage, (int)time.TotalSeconds);
    }

    public override void GoToPrevScene()
    {
        // 튜토리얼인 경우 나가기 기능을 막음
        if (TutorialManager.Instance.GetCurrentTutorialId() > 0)
            return;

        // When leaving from a paused game, the state goes to None and the time scale back to 1,
        // since the TimeManager singleton would otherwise keep the 0 scale into the next scene.
        if (GamePaused)
        {
            BattleState = BattleState.None;
            TimeManager.Instance.TimeScale = 1.0f;
        }
        GamePlayer.Instance.PVEComponent.RepeatCount = 0;
        GameDataUtility.StoreLastExploreStageId(GamePlayer.Instance.selectedStage);
        SceneManager.Instance.GoPrevScene();
    }

    public override string GetBackgroundId()
    {
        PVEStageTable pveStageData;
        // The map id comes from the PVEStage row for the selected stage; a missing row logs an
        // error and falls back to the default PvE background.
        if (PVEStageCSVRepository.Instance.TryGetValue(GamePlayer.Instance.selectedStage, out pveStageData)) return pveStageData.mapId;

        Debug.LogError("GamePlayer.Instance.selectedStage [" + GamePlayer.Instance.selectedStage + "]의 PVEStage 정보가 없습니다.");
        return GetDefaultBackgroundId(MatchTypes.PvE);
    }

    public override string GetDirectionId()
    {
        PVEStageTable pveStageData;
        // Same lookup as GetBackgroundId, returning the row's direction id or the default PvE
        // direction.
        if (PVEStageCSVRepository.Instance.TryGetValue(GamePlayer.Instance.selectedStage, out pveStageData)) return pveStageData.directionId;

        Debug.LogError("GamePlayer.Instance.selectedStage [" + GamePlayer.Instance.selectedStage + "]의 PVEStage 정보가 없습니다.");
        return GetDefaultDirectionId(MatchTypes.PvE);
    }

    public void OnClickCancelRepeat()
    {
        uiComponent.OnClickCancelRepeat();
    }

    public void CardAction0()
    {
        CardAction(0);
    }

    public void CardAction1()
    {
        CardAction(1);
    }

    public void CardAction2()
    {
        CardAction(2);
    }

    public override void CardAction(int index)
    {
        // Card presses are ignored while the targeting popup is open.
        if (BattleState == BattleState.ShowTargetPopup)
            return;

        // Under the battle_hardcode tutorial meta or in the prologue, card use follows the
        // tutorial script instead of the base handling.
        if (TutorialManager.Instance.IsMetaActive("battle_hardcode") || this is SceneBattleProloguePvE)
        {
            // 튜토리얼에서 진행하는 PvE 전투문 별도 처리
            if (BattleState == BattleState.CardTargetSelect)
                return;

            // A card still counting down wait frames cannot be used.
            if (LogicComponent.GetCardWaitFrame(index) > 0)
                return;

            var tutorial = TutorialManager.Instance.GetCurrentTutorial();  
            var step = TutorialManager.Instance.GetCurrentStep();

            // From the tutorial's combat_frame on, a press works as in normal play and opens
            // target selection; before it, only the scripted button frame allows it.
            if (SceneFrame >= tutorial.combat_frame)
            {
                uiComponent.CardAction(index);
                BattleState = BattleState.CardTargetSelect;
            }
            else if (TutorialButtonFrame > 0)
            {
                // 조건이 되기전까지는 넘어가지 않음
                if (TimeManager.Instance.TimeScale > 0)
                    return;

                // The press counts only while time is frozen at scale 0 and SceneFrame has reached
                // TutorialButtonFrame, and the reset to 0 makes it work once: with
                // TutorialButtonFrame 120, SceneFrame 125 opens selection and 110 does not.
                if (SceneFrame >= TutorialButtonFrame)
                {
                    uiComponent.CardAction(index);
                    TutorialButtonFrame = 0;
                    BattleState = BattleState.CardTargetSelect;
                }
            }
        }
        else
        {
            base.CardAction(index);
        }
    }

    public void OnClickTargetingPopupButton()
    {
        // 타겟 변경 쿨타임이 돌고 있다면 리턴한다.
        if (SceneFrame <= ChangeTargetAvailableFrame)
            return;

        // Besides the cooldown, the popup opens only from the InBattle state.
        if (BattleState != BattleState.InBattle)
            return;

        // 튜토리얼 hardcode 검사
        if (TutorialManager.Instance.IsMetaActive("battle_hardcode"))
        {
            // The same combat_frame and TutorialButtonFrame gate as in CardAction applies, but
            // TutorialButtonFrame is not reset here.
            var tutorial = TutorialManager.Instance.GetCurrentTutorial();
            var step = TutorialManager.Instance.GetCurrentStep();
            if (SceneFrame >= tutorial.combat_frame)
            {
                // 타겟 팝업 표시
                ShowTargetingSettingPopup();

                this.BattleState = BattleState.ShowTargetPopup;
            }
            else if (TutorialButtonFrame > 0)
            {
                // 조건이 되기전까지는 넘어가지 않음
                if (TimeManager.Instance.TimeScale > 0)
                    return;

                if (SceneFrame >= TutorialButtonFrame)
                {
                    // 타겟 팝업 표시
                    ShowTargetingSettingPopup();

                    this.BattleState = BattleState.ShowTargetPopup;
                }
            }
        }
        else
        {
            // 초필살기 연출 중에는 진입할 수 없도록 처리
            if (TimeManager.Instance.IsUltimateMode)
                return;

            // 타겟 팝업 표시
            ShowTargetingSettingPopup();

            this.BattleState = BattleState.ShowTargetPopup;
        }
    }

    void ShowTargetingSettingPopup()
    {
        if (targetingSettingPopup != null)
        {
            targetingSettingPopup.Init(this);
            targetingSettingPopup.Show();
        }
    }

    /// <summary>
    /// A null or empty hero-to-hero map means nothing changed, so the battle resumes at once with
    /// no cooldown and no added usage count.
    /// </summary>
    public void ProcessChangeTarget(IDictionary<HeroActor, HeroActor> targetDic)
    {
        if (targetDic != null && targetDic.Count > 0)
        {
            TargetingUsedCount++;

            // The cooldown is counted in battle frames: 10 seconds adds 10 times LogicFPS frames
            // to the current battle frame.
            ChangeTargetAvailableFrame = LogicComponent.Battle.Frame + (ChangeTargetCooltime * GlobalConstants.LogicFPS);

            StartCoroutine(ProcessChangeTargetCoroutine(targetDic));
        }
        else
        {
            BattleState = BattleState.InBattle;
            TimeManager.Instance.TimeScale = 1.0f;
        }
    }

    /// <summary>
    /// BattleState and time scale stay as the popup left them until the end, so the battle resumes
    /// only after the 0.3 second delay, the target display and a further second.
    /// </summary>
    IEnumerator ProcessChangeTargetCoroutine(IDictionary<HeroActor, HeroActor> targetDic)
    {
        // 대기 후 연출
        yield return new WaitForSeconds(0.3f);

        // 타겟 변경 연출
        ActorComponent.ShowHeroTargets(targetDic);

        LogicComponent.SetTargetForPvE(targetDic, ChangeTargetCooltime * 30);

        yield return new WaitForSeconds(1f);

        // 전투 단계로 돌림
        BattleState = BattleState.InBattle;
        TimeManager.Instance.TimeScale = 1.0f;
    }

    public void Pause()
    {
        // Presentation time and the logic battle are paused together so neither runs without the
        // other.
        TimeManager.Instance.TimeScale = 0f; 
        LogicComponent.Battle.Pause();
    }

    public void Resume()
    {
        TimeManager.Instance.TimeScale = 1f;
        LogicComponent.Battle.Resume();
    }
    #endregion

    #endregion
}
