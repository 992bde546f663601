/*
 * Runs the scripted prologue PvE battle that opens the tutorial. Initialize fixes the random seed,
 * puts a fixed strategy card first, sets up the PvE components and card buttons, hides pause and
 * sets tutorial 9000. At the end the heroes hold result poses; two seconds later time freezes and
 * the tutorial advances. PrologueCompleted plays closing effects and starts the prologue raid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using UnityEngine;
using VALMEBEX.GameLogic.Logic;

public class SceneBattleProloguePvE : SceneBattlePvE
{
    public SceneBattleProloguePvE() : base()
    {
    }

    protected override void Initialize(MatchSetting setting)
    {
        try
        {
            // A seed of 0 gives every prologue run the same seed.
            setting.RandomSeed = 0;

            // 첫번째 강제로 시간을 정지시키는 카드
            setting.LeftTeam.StrategyCards.Insert(0, 45003);

            // The card is inserted before the logic and the card buttons are built, so both see it
            // in the first slot.
            LogicComponent.InitializePvE(this, setting);

            BackgroundComponent.Initialize(this, setting, true);
            ActorComponent.Initialize(this, setting);
            CameraComponent.Initialize(this, LogicComponent.Battle.BattleGroundData);

            uiComponent.Initialize(this, setting);
            uiComponent.InitCardAnimator(this);

            InitCardSelectButton(setting.LeftTeam.StrategyCards);

            uiComponent.Button_Pause.SetActive(false);

            subScenes = new Dictionary<BattleState, SubScene>();
                subScenes.Add(BattleState.Preparing       , new PrepareSubScene(this));
                subScenes.Add(BattleState.InBattle        , new PVEInBattleSubScene(this));
                subScenes.Add(BattleState.CardTargetSelect, new PVECardTargetSelectSubscene(this));
                subScenes.Add(BattleState.ShowCard        , new ShowCardSubScene(this));
                subScenes.Add(BattleState.ShowEnding      , new ShowEndingSubScene(this));
                subScenes.Add(BattleState.None            , new NullSubScene());

            TutorialButtonFrame = -1;                                // 튜토리얼 출동 버튼 이슈 방지
            TutorialManager.Instance.SetCurrentTutorialId(9000);     // 프롤로그 튜토리얼임을 설정

            TapjoyManager.TrackFunnelEvent(TapjoyManager.FunnelStep.PrologueBegin);
        }
        catch (Exception e)
        {
            ShowErrorHandlingPopup(e);
        }
    }

	public override string GetBackgroundId()
	{
		return "RM01";
	}

    public override string GetDirectionId()
    {
        return "pve_prologue";
    }

    public override void ProcessPrepareEnding()
    {
        // Pauses game time, hides all UI and resets the actors before the result-pose coroutine
        // starts.
        BattleState = BattleState.PrepareEnding;

        SceneGameTime.Pause();
        UIComponent.HideAll();
        ActorComponent.ResetActors();

        StartCoroutine(PrepareEnding());
    }

    IEnumerator PrepareEnding()
    {
        foreach (HeroActor heroActor in ActorComponent.Actors)
        {
            if (heroActor != null)
            {
                heroActor.Appearance.Play(heroActor.Team == TeamSide.Left ? "stopResultL" : "stopResultR");
            }
        }

        UIComponent.SceneEndingUIRoot.ActivateTouchUI();
        // Keeps the result poses on screen for 2.5 seconds, then switches the BattleResult
        // direction off.
        yield return new WaitForSeconds(2.5f);
        UIComponent.SetDirectionActive("BattleResult", false);
    }
    
    internal override void ProcessSceneEnding()
    {
        // Time runs at normal speed for two seconds, then ProgressTutorial freezes it and hands
        // control to the next tutorial step.
        TimeManager.Instance.TimeScale = 1f;
		UIComponent.HideAllHud(BattleUIComponent.HudMode.Default);

        StartCoroutine(ProgressTutorial());
    }

    IEnumerator ProgressTutorial()
    {
        yield return new WaitForSeconds(2f);

        TimeManager.Instance.TimeScale = 0f;
        TutorialManager.Instance.AdvanceStep(false);
    }

    /// <summary>
    /// 튜토리얼을 종료하고, 씬을 넘어간다.
    /// </summary>
    public void PrologueCompleted()
    {
        // Does nothing outside the ShowEnding state.
        if (BattleState == BattleState.ShowEnding)
        {
            TimeManager.Instance.TimeScale = 1f;

            if (CameraComponent.CameraController.DirectionData != null)
            {
                foreach (var effectData in CameraComponent.CameraController.DirectionData.ClosingEffects.EffectDataList)
                {
                    EffectComponent.AddEffect(effectData, new EffectSource(), new EffectTarget(), new BehaviorEffectOption(0, 1, TimeManager.Instance.TimeScale));
                }
            }

            BackgroundComponent.DespawnPooledBackground();

            BattleDirectionData directionData = CameraComponent.CameraController.DirectionData;
            // Integer division by 30 gives the whole seconds OnFinish waits. Example: 75 gives 2,
            // anything under 30 gives 0, and no direction data also gives 0.
            int waitFrame = directionData != null ? directionData.ClosingExtraFrames / 30 : 0;
            StartCoroutine(OnFinish(waitFrame));
        }
    }

    protected override IEnumerator OnFinish(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        // Moves straight on to the prologue raid.
        GamePlayer.Instance.StartPrologueRaid();
    }
    
    public override void GoToSceneMain()
    {
        // 튜토리얼에서는 메인으로 갈 수 없다.
    }
}
