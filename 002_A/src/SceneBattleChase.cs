/*
 * Runs a chase battle in which a lost stage can be continued. Awake attaches message listeners,
 * and OnDestroy detaches them: a StartStageMessage starts a PvE stage, and a
 * SpecterChaseContinueMessage either resumes the battle or ends it. When the battle ends,
 * WaitForAnimationEnd holds the heroes in result poses. On a loss it switches to the AskContinue
 * state, whose sub-scene stops time and shows the continue popup. A confirmed continue resumes
 * play from logic snapshots, while a refusal or the scene ending replays the ending without the
 * offer; a win is reported with the serialized battle summary.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using Newtonsoft.Json;
using VALMEBEX.Core.Diagnostics;
using VALMEBEX.GameLogic.Services;
using VALMEBEX.GameLogic.Logic;

/// <summary>
/// Carries the outcome of a continue; HandleSpecterChaseContinueMessage uses Success to choose
/// between resuming and ending the battle.
/// </summary>
public class SpecterChaseContinueMessage : BaseMessage
{
    public bool Success;

    public SpecterChaseContinueMessage(bool success)
    {
        Success = success;
    }
}

/// <summary>
/// Sub-scene for the AskContinue state. Entering it stops game time and opens the continue popup.
/// Advance closes the popup and moves to ShowEnding once the wait runs out, but only while
/// waitSeconds is above zero.
/// </summary>
class AskContinueSubScene : SubScene
{
    private SceneBattle sceneBattle;
    private int waitSeconds;
    private bool canContinue;
    private DateTime pivot;

    public AskContinueSubScene(SceneBattle sceneBattle)
    {
        this.sceneBattle = sceneBattle;
        // Zero turns off the timeout in Advance, and nothing in this class sets another value.
        this.waitSeconds = 0;
    }

    public override SceneBattle MainScene
    {
        get { return this.sceneBattle; }
    }

    public override void Enter()
    {
        base.Enter();
        AskContinue();
    }

    public override void Advance()
    {
        if (true == this.canContinue && this.waitSeconds > 0)
        {
            // Measured in wall-clock time from pivot, so the count goes on while TimeScale is 0.
            // Example: with waitSeconds 10, the popup closes on the first Advance more than 10
            // seconds after AskContinue.
            if ((DateTime.Now - pivot).TotalSeconds > this.waitSeconds)
            {
                // Cleared first so that the timeout fires only once.
                this.canContinue = false;
                MainScene.UIComponent.CloseAskContinuePopup();
                MainScene.BattleState = BattleState.ShowEnding;
            }
        }
    }

    // 참고 ProcessPrepareEnding 참조
    internal void AskContinue()
    {
        // Stopping time holds the battle still while the popup is open; ResumeContinuedGame sets
        // it back to 1.
        TimeManager.Instance.TimeScale = 0f;
        this.canContinue = true;
        this.pivot = DateTime.Now;
        MainScene.UIComponent.ShowAskContinuePopup();
    }
}

public class SceneBattleChase : SceneBattle
{
    public Dictionary<int, KeyValuePair<int, float>> PrevHeroExpDic;

    protected BattleChaseUIComponent uiComponent;

    public override BattleUIComponent UIComponent
    {
        get { return uiComponent; }
    }

    protected override void Awake()
    {
        base.Awake();

        uiComponent = gameObject.GetComponentInChildren<BattleChaseUIComponent>();
        
        // Both listeners are removed again in OnDestroy.
        MessagingSystem.Instance.AttachListener(typeof(StartStageMessage), HandleStartStageMessage);
        MessagingSystem.Instance.AttachListener(typeof(SpecterChaseContinueMessage), HandleSpecterChaseContinueMessage);
    }

    protected override void OnDestroy()
    {
        // Detaching is skipped when the messaging system is no longer alive.
        if (MessagingSystem.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(StartStageMessage), HandleStartStageMessage);
            MessagingSystem.Instance.DetachListener(typeof(SpecterChaseContinueMessage), HandleSpecterChaseContinueMessage);
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Starts the PvE stage named in the message, and returns true only when the message was a
    /// StartStageMessage.
    /// </summary>
    bool HandleStartStageMessage(BaseMessage msg)
    {
        if (msg is StartStageMessage)
        {
            StartStageMessage startStageMessage = msg as StartStageMessage;

            GamePlayer.Instance.StartPVEStage(startStageMessage.StageId);
            return true;
        }

        return false;
    }

    bool HandleSpecterChaseContinueMessage(BaseMessage msg)
    {
        if (msg is SpecterChaseContinueMessage)
        {
            SpecterChaseContinueMessage contMessage = msg as SpecterChaseContinueMessage;

            // Success resumes the battle. Failure takes the same path as refusing: the rebirth is
            // cancelled and the ending is shown.
            if (contMessage.Success)
                ConfirmContinueResultHandler();
            else
                DenyContinue();

            return true;
        }

        return false;
    }

    protected override void Initialize(MatchSetting setting)
    {
        try
        {
			LogicComponent.InitializeChase(this, setting);
            BackgroundComponent.Initialize(this, setting, false);
            ActorComponent.Initialize(this, setting);
            CameraComponent.Initialize(this, LogicComponent.Battle.BattleGroundData);
            uiComponent.Initialize(this, setting);
            // The pause button is visible only while the current tutorial id is 0 or below.
            uiComponent.Button_Pause.SetActive(TutorialManager.Instance.GetCurrentTutorialId() <= 0);

            subScenes = new Dictionary<BattleState, SubScene>();
                subScenes.Add(BattleState.Preparing, new PrepareSubScene(this));
                subScenes.Add(BattleState.InBattle, new InBattleSubScene(this));
                subScenes.Add(BattleState.CardTargetSelect, new NullSubScene());
                subScenes.Add(BattleState.ShowCard, new NullSubScene());
                // Unlike the other battle scenes, chase registers an AskContinue sub-scene;
                // WaitForAnimationEnd enters it after a loss.
                subScenes.Add(BattleState.AskContinue, new AskContinueSubScene(this));
                subScenes.Add(BattleState.ShowEnding, new ShowEndingSubScene(this));
                subScenes.Add(BattleState.None, new NullSubScene());
        }
        catch (Exception e)
        {
            ShowErrorHandlingPopup(e);
        }
    }

    /// <summary>
    /// First ending pass; it passes true so that a loss can still offer a continue.
    /// </summary>
    public override void ProcessPrepareEnding()
    {
        BattleState = BattleState.PrepareEnding;

        SceneGameTime.Pause();
        ActorComponent.ResetActors();
        
        StartCoroutine(WaitForAnimationEnd(true));
    }

    /// <summary>
    /// Ending pass used after a refusal and at scene ending. It also eases out effects and hides
    /// the UI, and it passes false so that no continue is offered again.
    /// </summary>
    private void ProcessPrepreEndingAfterContinue()
    {
        SceneGameTime.Pause();
        ActorComponent.ResetActors();

        EffectComponent.EaseoutAllEffects();

        UIComponent.DisableUIAnchor();
        UIComponent.HideAll();

        StartCoroutine(WaitForAnimationEnd(false));
    }

    IEnumerator WaitForAnimationEnd(bool canContinue)
    {
        // Stop 모션이 조금 빠르다. 받아들일 수 없다!
        // 좀더 기다렸다가 끊도록 한다.
        float pivot = Time.time + 1f;

        // Waits frame by frame while the main camera animation plays, but for at most about one
        // second after the coroutine began. The check comes after the yield, so a playing
        // animation always gets at least one frame.
        while (CameraComponent.CameraController.MainCameraHolder.cameraAnimation.isPlaying)
        {
            yield return null;

            // 진행 시간이 너무 길어진것을 cut. 1초 더 보여주자.
            if (Time.time > pivot)
            {
                break;
            }
        }

        CameraComponent.CameraController.StopBattleCamera();

        foreach (HeroActor heroActor in ActorComponent.Actors)
        {
            if (heroActor != null)
            {
                // Dead heroes are set back to Idle before the result pose is played on them.
                if (heroActor.CurrentBehavior == VALMEBEX.GameLogic.Character.BehaviorTypes.Dead)
                    heroActor.PlayBehavior(VALMEBEX.GameLogic.Character.BehaviorTypes.Idle);

                // Left-team heroes play stopResultL and right-team heroes play stopResultR.
                heroActor.Appearance.Play(heroActor.Team == TeamSide.Left ? "stopResultL" : "stopResultR");
            }
        }

        UIComponent.SceneEndingUIRoot.ActivateTouchUI();

        if (canContinue)
        {
            // Shows the result direction with true when the left team won.
            UIComponent.ShowDirectionBattleResultEnter(LogicComponent.Battle.BattleSummary.Winner == TeamSide.Left);
            // a lost stage asks whether to continue (AskContinueSubScene) before its ending
            if (LogicComponent.Battle.BattleSummary.Winner != TeamSide.Left)
                BattleState = BattleState.AskContinue;
        }

        yield return null;
    }

    internal override void ProcessSceneEnding()
    {
        // Runs the base ending, then the no-continue ending pass, then reports the result if it
        // was a win.
        base.ProcessSceneEnding();

        ProcessPrepreEndingAfterContinue();

        SendClearResult();
    }

    private void SendClearResult()
    {
        // Only a non-null summary with the left team as winner is sent; a loss sends nothing from
        // here.
        var summary = LogicComponent.Battle.BattleSummary;
        if (summary != null && summary.Winner == TeamSide.Left)
        {
            var battleTime = TimeService.LogicFrameToTimeSpan(summary.EndFrame);

            // 클리어
            string strHeroIndexList = "";
            string strHeroHPList = "";
            string strHeroDPSList = "";
            for (int i = 0; i < 5; ++i)
            {
                if (i < summary.LeftTeam.Heroes.Count)
                {
                    strHeroIndexList += ((i == 0) ? "" : ",") + summary.LeftTeam.Heroes[i].HeroIndex;
                    strHeroHPList += ((i == 0) ? "" : ",") + summary.LeftTeam.Heroes[i].TotalDamageTaken;
                    strHeroDPSList += ((i == 0) ? "" : ",") + (summary.LeftTeam.Heroes[i].PhysicalAttackGiven + summary.LeftTeam.Heroes[i].MagicAttackGiven);
                }
                else
                {
                    strHeroIndexList += (i == 0) ? "" : ",0";
                    strHeroHPList += (i == 0) ? "" : ",0";
                    strHeroDPSList += (i == 0) ? "" : ",0";
                }
            }

            var jsonBattleSummary = JsonConvert.SerializeObject(summary);

            using (new SectionProfiler("NetworkSender.SendSpecterChaseClear"))
            {
                int stage = GamePlayer.Instance.selectedStage;
                var positions = new List<int>();
                positions.AddRange(GamePlayer.Instance.SpecterChaseComponent.GetStageTeamHeroIndex(stage).Values);
                
                SendManager.SendSpecterChaseClear(stage, positions, WWW.EscapeURL(jsonBattleSummary));
            }
        }
    }

    public override void ConfirmContinue()
    {
        // Rebuilds a match setting from the current battle logic and sends it with the stage as a
        // rebirth request, showing the net-loading indicator. The battle resumes only in
        // ConfirmContinueResultHandler.
        var setting = new MatchSetting(LogicComponent.Battle.Logic);
        if (setting == null)
        {
            SceneManager.Instance.ShowConfirmPopup("안내", "오류 발생으로 인해 컨티뉴가 불가능합니다.", new EventDelegate(this, "GoToSceneMain"), string.Empty);
        }
        else
        {
            SceneManager.Instance.ShowNetLoading(true, false, string.Empty);

            SendManager.SendSpecterChaseRebirth(GamePlayer.Instance.selectedStage, setting);
        }
    }

    public void ConfirmContinueResultHandler()
    {
        // Continues the chase in the logic, then brings the actors and UI up to date and restarts
        // play.
        LogicComponent.ContinueChase();
        ResumeContinuedGame();
    }

    private void ResumeContinuedGame()
    {
        // Applies each logic snapshot from the frame after LastSceneFrame up to SceneFrame,
        // skipping frames that have no snapshot. Example: LastSceneFrame 100 and SceneFrame 103
        // apply frames 101, 102 and 103.
        for (int i = LastSceneFrame + 1; i <= SceneFrame; i++)
        {
            var snapshot = LogicComponent.GetSnapshot(i);
            if (snapshot != null)
            {
                ActorComponent.ApplyLogicUpdate(snapshot);
                UIComponent.ApplyLogicUpdate(snapshot);
            }
        }

        // Undoes the time freeze from AskContinue and returns to the InBattle sub-scene.
        TimeManager.Instance.TimeScale = 1f;
        this.BattleState = BattleState.InBattle;
    }

    public override void DenyContinue()
    {
        // Sends the rebirth cancel, then runs the ending pass that offers no continue.
        SendManager.SendSpecterChaseRebirthCancel();
        ProcessPrepreEndingAfterContinue();
    }

    public override string GetBackgroundId()
    {
        // Looks up the SpecterChase row for the selected stage to get its map. A missing row is
        // logged, and the Chase default background is used.
        SpecterChaseTable row;
        if (SpecterChaseCSVRepository.Instance.TryGetValue(GamePlayer.Instance.selectedStage, out row))
        {
            return row.map_id;
        }

        Debug.LogError("GamePlayer.Instance.selectedStage [" + GamePlayer.Instance.selectedStage + "]의 SpecterChase 정보가 없습니다.");

        return GetDefaultBackgroundId(MatchTypes.Chase);
    }

    public override string GetDirectionId()
    {
        // Same lookup as GetBackgroundId; returns the row's direction id, or the Chase default
        // when the row is missing.
        SpecterChaseTable row;
        if (SpecterChaseCSVRepository.Instance.TryGetValue(GamePlayer.Instance.selectedStage, out row))
        {
            return row.direction_id;
        }

        Debug.LogError("GamePlayer.Instance.selectedStage [" + GamePlayer.Instance.selectedStage + "]의 SpecterChase 정보가 없습니다.");

        return GetDefaultDirectionId(MatchTypes.Chase);
    }
}
