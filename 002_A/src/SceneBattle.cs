/*
 * Runs a battle scene as a state machine. Awake gathers the child logic, actor, background and
 * camera components and builds an effect host, Start subscribes four message handlers and creates
 * the frame clock, and InitScene reads the current match setting and sets Initialized so that
 * Update begins running. On each frame after a BattleState change, Update leaves the old
 * sub-scene, enters the new one and advances it, once per elapsed logic frame while in battle.
 * Coroutines chain the start camera into InBattle and the closing effects and ending pose into the
 * result popup, and OnDestroy releases the components and detaches the handlers.
 */
using A;
using Assets.GameClient.Script;
using Assets.GameClient.Script.Base;
using Assets.GameClient.Script.Network;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Subclasses supply the UI component and the background and direction ids, and may fill subScenes
/// and override Initialize, the virtual component accessors and the ending and finish coroutines.
/// </summary>
public abstract class SceneBattle : SceneBase
{
    public abstract BattleUIComponent UIComponent { get; }

    /// <summary>
    /// Setting this does not switch sub-scenes at once; Update notices the difference from
    /// previousState on its next run and performs the Leave/Enter pair then.
    /// </summary>
    public BattleState BattleState { get; set; }
    public bool Initialized { get; set; }

    public bool GamePaused { get; set; }

    /// <summary>
    /// Update dereferences this as soon as Initialized is true, so it has to be assigned by then; a
    /// state with no entry simply has no sub-scene to run.
    /// </summary>
    protected IDictionary<BattleState, SubScene> subScenes;
    /// <summary>
    /// The state whose sub-scene was last entered; Update compares it with BattleState to detect a
    /// transition.
    /// </summary>
    BattleState previousState;

    public SceneGameTime SceneGameTime { get; private set; }
    public int SceneFrame { get { return SceneGameTime.CurrentFrame; } }
    public int LastSceneFrame { get { return SceneGameTime.LastUpdateFrame; } }

    /// <summary>
    /// Held privately, unlike the other components, and reached only through the virtual
    /// LogicComponent property, which a subclass can override.
    /// </summary>
    BattleLogicComponent logicComponent;
    protected BattleBackgroundComponent backgroundComponent;
    protected BattleActorComponent actorComponent;
    protected BattleCameraComponent cameraComponent;

    public MatchTypes MatchType { get; private set; }

    /// <summary>
    /// Built in Start from the EffectComponent that Awake creates, so Awake has to run before
    /// Start.
    /// </summary>
    public CardEffectComponent cardEffectComponent { get; private set; }
    public EffectComponent EffectComponent { get; private set; }

    public abstract string GetBackgroundId();
    public abstract string GetDirectionId();

    public virtual BattleLogicComponent LogicComponent { get { return logicComponent; } }
    public virtual BattleBackgroundComponent BackgroundComponent { get { return backgroundComponent; } }
    public virtual BattleActorComponent ActorComponent { get { return actorComponent; } }
    public virtual BattleCameraComponent CameraComponent { get { return cameraComponent; } }

    public TcpJson.RankUpResult ReservedRankUpInfo { get; set; }

    /// <summary>
    /// Both counters are reset to zero in InitScene; in this class only PlayCard increments
    /// CardUsedCount.
    /// </summary>
    public int CardUsedCount { get; protected set; }
    public int TargetingUsedCount { get; protected set; }

    /// <summary>
    /// GetComponentInChildren combined with an as-cast leaves a field null when no child carries
    /// that component.
    /// </summary>
    protected virtual void Awake()
    {
        logicComponent = gameObject.GetComponentInChildren(typeof(BattleLogicComponent)) as BattleLogicComponent;
        actorComponent = gameObject.GetComponentInChildren(typeof(BattleActorComponent)) as BattleActorComponent;
        backgroundComponent = gameObject.GetComponentInChildren(typeof(BattleBackgroundComponent)) as BattleBackgroundComponent;
        cameraComponent = gameObject.GetComponentInChildren(typeof(BattleCameraComponent)) as BattleCameraComponent;

        // The effect host sits on a new root GameObject and is not parented under the scene
        // object.
        var effectObj = new GameObject("EffectComponent");
        EffectComponent = effectObj.AddComponent<EffectComponent>();

        AtlasManager.Instance.RegisterAtlases("BattleUI");

        // A black full-screen GUITexture covers the first 0.15 seconds of the scene; z 99999 draws
        // it above other GUI textures. If the texture fails to load, no cover is made.
        var fadeTexture = ResourceWrapper.Load<Texture2D>("Effect/Texture/T_Black_00");
        if (fadeTexture != null)
        {
            const float delayInSeconds = 0.15f;
            var obj = new GameObject("FadeObject-Start");
            obj.transform.position = new Vector3(0.5f, 0.5f, 99999);
            var tex = obj.AddComponent<GUITexture>();
            tex.texture = fadeTexture;

            StartCoroutine(DelayedDestroy(tex.gameObject, delayInSeconds));
        }
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so a time scale of zero would hold the object in place
    /// until time runs again.
    /// </summary>
    IEnumerator DelayedDestroy(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(obj);
    }

    protected override void Start()
    {
        try
        {
            // Update is kept idle until InitScene succeeds.
            Initialized = false;

            MessagingSystem.Instance.AttachListener(typeof(BattleSetVisibleHudMessage), new MessageHandlerDelegate(HandleBattleSetVisibleHudMessage));
            MessagingSystem.Instance.AttachListener(typeof(ShowUIAnimationEventMessage), new MessageHandlerDelegate(HandleShowUIAnimationEventMessage));
            MessagingSystem.Instance.AttachListener(typeof(BattleResumeMessage), new MessageHandlerDelegate(HandleBattleResumeMessage));
            MessagingSystem.Instance.AttachListener(typeof(HideBattlefieldMessage), new MessageHandlerDelegate(HandleHideBattlefieldMessage));

            // The clock and the card effect component are created before base.Start, because
            // InitScene's card preload goes through cardEffectComponent.
            SceneGameTime = new SceneGameTime();
            // The flag is true only when this scene is a SceneBattleRaid.
            cardEffectComponent = new CardEffectComponent(EffectComponent, this is SceneBattleRaid);
            base.Start();
        }
        catch (Exception ex)
        {
            // Any failure during start-up turns into the error popup, whose confirm button leaves
            // the scene.
            ShowErrorHandlingPopup(ex);
        }
    }

    protected void Update()
    {
        if (!Initialized)
            return;

        if (GamePaused)
            return;

        SubScene subScene = null;
        // On a state change, Leave is called on the old sub-scene and then Enter on the new one.
        // previousState is updated only after both succeed, so a throw retries the whole
        // transition on the next frame.
        if (previousState != BattleState)
        {
            try
            {
                SubScene previousScene;
                if (subScenes.TryGetValue(previousState, out previousScene))
                    previousScene.Leave();

                if (subScenes.TryGetValue(BattleState, out subScene))
                    subScene.Enter();

                previousState = BattleState;
            }
            catch (Exception ex)
            {
                ShowErrorHandlingPopup(ex);
            }
        }

        // With no transition this frame, the sub-scene for the current state is looked up
        // directly.
        if (subScene == null)
        {
            subScenes.TryGetValue(BattleState, out subScene);
        }

        if (subScene == null)
            return;

        try
        {
            if (BattleState == BattleState.InBattle)
            {
                // Tick refreshes the frame counters, and the loop runs Advance once for each frame
                // from LastUpdateFrame + 1 through CurrentFrame. For example, with LastUpdateFrame
                // at 10 and CurrentFrame at 13, it runs for frames 11, 12 and 13, three calls; if
                // the clock did not move, it runs none.
                SceneGameTime.Tick();

                for (int frame = SceneGameTime.LastUpdateFrame + 1; frame <= SceneGameTime.CurrentFrame; frame++)
                    subScene.Advance();
            }
            else
            {
                // Outside battle, the sub-scene advances exactly once per Unity frame, whatever
                // the logic clock says.
                subScene.Advance();
            }
        }
        catch (Exception ex)
        {
            ShowErrorHandlingPopup(ex);
        }
    }

    /// <summary>
    /// Unity passes true when the app goes to the background. Only an in-battle scene pauses, and
    /// nothing here resumes when false arrives.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused && BattleState == BattleState.InBattle)
        {
            PauseGame();
        }
    }

    protected virtual void OnDestroy()
    {
        EffectComponent.Cleanup();

        LogicComponent.Clear();
        ActorComponent.ReleaseAll();

        // Detaching is skipped once the messaging singleton is gone, so teardown does not touch
        // it.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(BattleSetVisibleHudMessage), new MessageHandlerDelegate(HandleBattleSetVisibleHudMessage));
            MessagingSystem.Instance.DetachListener(typeof(ShowUIAnimationEventMessage), new MessageHandlerDelegate(HandleShowUIAnimationEventMessage));
            MessagingSystem.Instance.DetachListener(typeof (BattleResumeMessage), new MessageHandlerDelegate(HandleBattleResumeMessage));
            MessagingSystem.Instance.DetachListener(typeof(HideBattlefieldMessage), new MessageHandlerDelegate(HandleHideBattlefieldMessage));
        }
    }

    /// <summary>
    /// Each handler returns true when the message is of its own type, and false otherwise.
    /// </summary>
    private bool HandleBattleSetVisibleHudMessage(BaseMessage msg)
    {
        BattleSetVisibleHudMessage battleSetVisibleHudMessage = msg as BattleSetVisibleHudMessage;
        if (battleSetVisibleHudMessage != null)
        {
            if (battleSetVisibleHudMessage.ShowHud)
                UIComponent.ShowAllHud(battleSetVisibleHudMessage.Mode);
            else
                UIComponent.HideAllHud(battleSetVisibleHudMessage.Mode);

            return true;
        }
        return false;
    }

    private bool HandleShowUIAnimationEventMessage(BaseMessage msg)
    {
        if (UIComponent == null)
            return false;

        ShowUIAnimationEventMessage eventMessage = msg as ShowUIAnimationEventMessage;
        if (eventMessage != null)
        {
            // Only GameStart and BossWarning show anything; other event types are still reported
            // as handled.
            switch (eventMessage.EventType)
            {
                case UIEffectData.UIAnimationEventTypes.GameStart:
                    UIComponent.ShowCombatStart();
                    break;

                case UIEffectData.UIAnimationEventTypes.BossWarning:
                    UIComponent.ShowBossWarning();
                    break;

                default:
                    break;
            }

            return true;
        }
        return false;
    }

    bool HandleHideBattlefieldMessage(BaseMessage msg)
    {
        var hideBattlefieldMessage = msg as HideBattlefieldMessage;
        if (hideBattlefieldMessage != null)
        {
            // The counter is a reference count of hide requests: each hide adds 1 and each show
            // subtracts 1, and the main camera renders only at zero. For example, two hides and
            // one show leave the count at 1 and the camera off; a second show returns it to 0 and
            // turns the camera back on.
            CameraComponent.hideFlagCount +=(hideBattlefieldMessage.bHide) ? 1 : -1;

            CameraComponent.CameraController.MainCamera.enabled = (CameraComponent.hideFlagCount == 0);

            return true;
        }

        return false;
    }

    bool HandleBattleResumeMessage(BaseMessage msg)
    {
        // The message content is ignored; ResumeGame itself does nothing outside InBattle.
        ResumeGame();
        return true;
    }

    protected override void OnBackButtonPressed()
    {
        // The back button only toggles pause, and only during battle; in every other state it is
        // ignored.
        if (BattleState == BattleState.InBattle)
        {
            if (GamePaused)
                ResumeGame();
            else
                PauseGame();
        }
    }

    protected string GetDefaultBackgroundId(MatchTypes matchType)
    {
        // The chase type shares the pve id, and any unlisted combat type falls back to the league
        // id.
        switch (matchType.GetCombatType())
        {
            case CombatTypes.raid:
                return "RD01";
            case CombatTypes.pve:
                return "PF01";
            case CombatTypes.arena:
                return "AR01";
            case CombatTypes.league:
                return "LL01";
            case CombatTypes.tournament:
                return "TO01";
            case CombatTypes.collection:
                return "CO01";
            case CombatTypes.chase:
                return "PF01";
            default:
                return "LL01";
        }
    }

    protected string GetDefaultDirectionId(MatchTypes matchType)
    {
        CombatTypes combatType = matchType.GetCombatType();
        // The direction id is the enum name of the combat type.
        return combatType.ToString();
    }

    protected override void InitScene()
    {
        // Without a match setting nothing runs, so Initialized stays false and Update stays idle.
        if (GamePlayer.Instance.CurrentMatchSetting != null)
        {
            base.InitScene();

            // MatchType is set before Initialize, so overrides can read it.
            MatchType = GamePlayer.Instance.CurrentMatchSetting.MatchType;

            Initialize(GamePlayer.Instance.CurrentMatchSetting);

            PreloadCardCommonEffectData(GamePlayer.Instance.CurrentMatchSetting);

            BattleState = BattleState.Preparing;

            ReservedRankUpInfo = null;

            CardUsedCount = 0;
            TargetingUsedCount = 0;

            Initialized = true;
        }
    }

    protected virtual void Initialize(MatchSetting matchSetting)
    {
    }

    private void PreloadCardCommonEffectData(MatchSetting matchSetting)
    {
        // Effect data for every strategy card on both teams is loaded up front, so it is ready
        // when a card is played.
        foreach (int card in matchSetting.LeftTeam.StrategyCards)
            cardEffectComponent.LoadCardEffectData(card, false);

        foreach (int card in matchSetting.RightTeam.StrategyCards)
            cardEffectComponent.LoadCardEffectData(card, false);
    }

    public void PauseGame()
    {
        // A positive tutorial id blocks pausing.
        if (TutorialManager.Instance.GetCurrentTutorialId() > 0)
            return;

        if (BattleState == BattleState.InBattle)
        {
            GamePaused = true;
            // Freezing the TimeManager time scale and then showing the pause popup; ResumeGame
            // restores the scale to 1 but does not touch the popup.
            TimeManager.Instance.TimeScale = 0;

            UIComponent.ShowGamePausedPopup();
        }
    }

    public void ResumeGame()
    {
        if (BattleState == BattleState.InBattle)
        {
            GamePaused = false;

            TimeManager.Instance.TimeScale = 1;
        }
    }

    /// <summary>
    /// Reached by name through the EventDelegate in ShowErrorHandlingPopup, so renaming it breaks
    /// that popup's confirm button. During a tutorial it returns without leaving.
    /// </summary>
    public virtual void GoToPrevScene()
    {
        if (TutorialManager.Instance.GetCurrentTutorialId() > 0)
            return;

        // When leaving while paused, the state is cleared and the time scale restored, so the game
        // does not stay frozen after the scene changes.
        if (GamePaused)
        {
            BattleState = BattleState.None;
            TimeManager.Instance.TimeScale = 1;
        }

        GamePlayer.Instance.PVEComponent.RepeatCount = 0;
        SceneManager.Instance.GoPrevScene();
    }

    public virtual void ShowErrorHandlingPopup(Exception ex)
    {
        // The scene's ToString serves as the source label of the exception popup.
        SceneManager.Instance.ShowExceptionPopup(ToString(), ex);

        SceneManager.Instance.ShowConfirmPopup("안내", "오류 발생으로 인해 전투가 취소되었습니다.", new EventDelegate(this, "GoToPrevScene"));
    }

    /// <summary>
    /// Unlike GoToPrevScene, this has no tutorial check.
    /// </summary>
    public virtual void GoToSceneMain()
    {
        if (GamePaused)
        {
            BattleState = BattleState.None;
            TimeManager.Instance.TimeScale = 1;
        }

        GamePlayer.Instance.PVEComponent.RepeatCount = 0;
        SceneManager.Instance.ChangeScene("SceneMain");
    }

    internal virtual void ProcessSceneStarting()
    {
        // Every actor plays its appearance behaviour, then the camera sequence runs and finally
        // sets BattleState to InBattle.
        StartCoroutine(ShowBattleStart());
    }

    IEnumerator ShowBattleStart()
    {
        foreach (var actor in ActorComponent.Actors)
            actor.PlayEtcBehavior(EtcBehaviorTypes.appearance, false);

        yield return StartCoroutine(StartBattleAfterCamera());
    }

    protected void ReadyCamera()
    {
        // The camera always enters Ready first, and moves on to Starting only when the direction
        // data defines starting camera settings.
        CameraComponent.CameraController.SetCombatReplayState(CombatReplayState.Ready);
        if (CameraComponent.CameraController.DirectionData.StartingCameraSettings.Count > 0)
            CameraComponent.CameraController.SetCombatReplayState(CombatReplayState.Starting);
    }

    // waiting battle and ready battle camera.
    protected IEnumerator ChangeCameraState()
    {
        // When the camera is already in its battle state, nothing is waited for. Otherwise the
        // wait is frames divided by RenderFPS; for example, 45 frames at 30 fps wait 1.5 seconds.
        if (CameraComponent.State != CombatReplayState.InBattle)
        {
            CameraComponent.CameraController.SetCombatReplayState(CombatReplayState.InBattle);
            int frames = EffectService.ComputeFrames(CameraComponent.CameraController.DirectionData.WaitingForBattleFrames);
            float waitingTime = (float)frames / GlobalConstants.RenderFPS;
            yield return new WaitForSeconds(waitingTime);
        }
    }

    // ready camera, the starting camera's frames, then the battle camera and the battle itself.
    protected IEnumerator StartBattleAfterCamera()
    {
        ReadyCamera();
        // This is read after ReadyCamera, so it reflects whichever Ready or Starting setting was
        // just applied, plus the extra starting frames.
        int frames = CameraComponent.CameraController.CurrentCameraAnmationSetting.AnimationFrames + CameraComponent.CameraController.DirectionData.StartingCameraExtraFrames;
        yield return new WaitForSeconds(EffectService.ComputeFrames(frames) * GlobalConstants.RenderSecondPerFrame);
        yield return StartCoroutine(ChangeCameraState());
        // Update enters the InBattle sub-scene on its next run.
        BattleState = BattleState.InBattle;
    }

    public virtual void ProcessPrepareEnding()
    {
        BattleState = BattleState.PrepareEnding;
        // The logic clock stops, and actors, UI and effects are reset or hidden, before the ending
        // UI waits for touch.
        SceneGameTime.Pause();

        ActorComponent.ResetActors();

        UIComponent.HideAll();
        EffectComponent.EaseoutAllEffects(EffectClosingLevel.Default);

        StartCoroutine(PrepareEnding());
    }

    // The ending waits for a touch on the ending UI (which shows the ending), as in the modes that prepare their own.
    IEnumerator PrepareEnding()
    {
        // Returns right after activating the touch UI; what happens next depends on that UI.
        UIComponent.SceneEndingUIRoot.ActivateTouchUI();
        yield break;
    }

    internal virtual void ProcessSceneEnding()
    {
        StartCoroutine(ShowCurtainCall());
    }

    protected virtual IEnumerator ShowCurtainCall()
    {
        var def = CameraComponent.CameraController.DirectionData;
        // Missing direction data is replaced by defaults built from the combat type.
        if (def == null)
        {
            DebugTools.LogWarning("NO BattleDirectionData !");
            var combatType = MatchType.GetCombatType();
            def = new BattleDirectionData(combatType);
        }

        if (def != null)
        {
            foreach (var closingEffect in def.ClosingEffects.EffectDataList)
                EffectComponent.AddEffect(closingEffect, new EffectSource(), new EffectTarget(), new EffectOption());
        }

        yield return new WaitForSeconds(def.ClosingExtraFrames / GlobalConstants.LogicFPS);

        // Each of the three flags independently skips hiding actors, easing out effects or
        // switching to the ending camera.
        if (!def.WillNotHideOthers)
            ActorComponent.HideActors();

        if (!def.WillNotCleanupEffects)
            EffectComponent.EaseoutAllEffects(EffectClosingLevel.EndingScene);


        if (!def.DisableEndingCamera)
            CameraComponent.CameraController.SetCombatReplayState(CombatReplayState.Ending);

        var currentDegree = CameraComponent.CameraController.MainCamera.fieldOfView;
        // Rescales the field of view by (height × 1280) / (width × 720), leaving 16:9 screens
        // unchanged. For example, at 2048×1536 the factor is 1966080 / 1474560 ≈ 1.333, so 30°
        // becomes 40°.
        var newDegree = Screen.height * 1280f * currentDegree / (Screen.width * 720f);
        CameraComponent.CameraController.MainCamera.fieldOfView = newDegree;

        // The win is judged against the ending team and flipped when the player's team was
        // swapped.
        var playerWin = LogicComponent.Battle.BattleSummary.Winner == def.EndingTeam;
        if (GamePlayer.Instance.TeamSwapped)
            playerWin = !playerWin;

        if ((playerWin && !def.DisableWinningPos) || (!playerWin && !def.DisableDefeatedPose))
        {
            // On a win, a living hero of the ending team is preferred; on a loss, any hero
            // qualifies. The second lookup drops the alive requirement.
            var targetCharacter = ActorComponent.AnyHeroActor(def.EndingTeam, actor => !playerWin || actor.IsAlive);
            if (targetCharacter == null)
                targetCharacter = ActorComponent.AnyHeroActor(def.EndingTeam, actor => true);

            targetCharacter.gameObject.SetActive(true);
            targetCharacter.Shadow.gameObject.SetActive(true);
            targetCharacter.Shadow.ShowBorder(false);
            targetCharacter.Shadow.ShowBody(true);

            targetCharacter.Appearance.Play(HeroConditions.fx_outline_thin.ToString());
            targetCharacter.Appearance.Play(HeroConditions.fx_con_base.ToString());

            if (def.MoveEndingPosition)
            {
                targetCharacter.Position = def.EndingPosition;
                targetCharacter.RotationLayer.localEulerAngles = def.EndingRotation;
            }

            // The pose waits EndingWaitFrames before the victory or defeated behaviour plays.
            yield return new WaitForSeconds(EffectService.ComputeFrames(def.EndingWaitFrames) * GlobalConstants.RenderSecondPerFrame);

            targetCharacter.PlayEtcBehavior(playerWin ? EtcBehaviorTypes.victory : EtcBehaviorTypes.defeated, false);
        }

        yield return StartCoroutine(OnFinish(EffectService.ComputeFrames(def.EndingFrames) * GlobalConstants.RenderSecondPerFrame));
    }

    /// <summary>
    /// The result popup appears after 60% of the given time; for example, 2 seconds gives 1.2
    /// seconds.
    /// </summary>
    protected virtual IEnumerator OnFinish(float seconds)
    {
        yield return new WaitForSeconds(seconds * 0.6f);
        UIComponent.ShowResultPopup();
        yield return null;
    }

    public virtual void CardAction(int index)
    {
        // While a target is being selected, any card action cancels back to InBattle, whatever the
        // index.
        if (this.BattleState == BattleState.CardTargetSelect)
        {
            BattleState = BattleState.InBattle;
        }
        else
        {
            // A card still waiting out its frames, a state other than InBattle, or ultimate mode
            // blocks the action. The UI's answer decides whether targeting begins.
            if (this.LogicComponent.GetCardWaitFrame(index) > 0)
                return;

            if (this.BattleState != BattleState.InBattle)
                return;

            if (TimeManager.Instance.IsUltimateMode)
                return;

            if (UIComponent.CardAction(index))
                BattleState = BattleState.CardTargetSelect;

        }
    }

    public void PlayCard()
    {
        // Casts the currently selected card with no target entity.
        PlayCard(EntityId.Invalid);
    }

    public void PlayCard(EntityId id)
    {
        LogicComponent.HardCastCard(UIComponent.SelectedCardId, id);
        CardUsedCount++;
    }

    /// <summary>
    /// Primary and secondary ids are split into casters on the using team and targets on the other
    /// team. Secondary ids are read only when primary ids exist, and null secondaries count as
    /// empty. For example, [A1 on the using team, B1, B2] gives one caster and two targets, so the
    /// third branch plays A1 against both targets at B1's position.
    /// </summary>
    public void PlayActivatedCardEffect(Battle.CardUsage snapshot, bool playAnimation)
    {
        int frame = 0;
        var casterHeroActor = new List<HeroActor>();
        var targetHeroActor = new List<HeroActor>();

        if (snapshot.PrimaryEntityIds != null)
        {
            foreach (EntityId id in snapshot.PrimaryEntityIds.Concat(snapshot.SecondaryEntityIds ?? new EntityId[0]))
            {
                var actor = ActorComponent.GetActor(id);
                if (actor != null && actor.Team == snapshot.UsedTeam)
                    casterHeroActor.Add(actor);
            }
        }

        if (snapshot.PrimaryEntityIds != null)
        {
            foreach (EntityId id in snapshot.PrimaryEntityIds.Concat(snapshot.SecondaryEntityIds ?? new EntityId[0]))
            {
                var actor = ActorComponent.GetActor(id);
                if (actor != null && actor.Team != snapshot.UsedTeam)
                    targetHeroActor.Add(actor);
            }
        }

        // Multiple casters with multiple targets only log a warning. One caster with no targets
        // matches no branch, so nothing plays and frame stays 0.
        if (casterHeroActor.Count > 1 && targetHeroActor.Count > 1)
        {
            Debug.LogWarning("뭔가 이상하다. 카드 타깃 수가 1 이 아님. " + targetHeroActor.Count);
        }
        else if (casterHeroActor.Count > 1)
        {
            HeroActor targetActor = null;
            if (targetHeroActor.Count > 0)
                targetActor = targetHeroActor[0];

            cardEffectComponent.PlayCardEffects(snapshot.StrategyCardId, casterHeroActor, targetActor, targetActor != null ? targetActor.PositionLayer.position : Vector3.zero);
            frame = EffectService.ComputeFrames(cardEffectComponent.GetPlayCardFrame(snapshot.StrategyCardId, casterHeroActor.Count));
        }
        else if (targetHeroActor.Count >= 1)
        {
            HeroActor casterActor = null;
            if (casterHeroActor.Count > 0)
                casterActor = casterHeroActor[0];

            cardEffectComponent.PlayCardEffects(snapshot.StrategyCardId, casterActor, targetHeroActor, targetHeroActor[0].PositionLayer.position);
            frame = EffectService.ComputeFrames(cardEffectComponent.GetPlayCardFrame(snapshot.StrategyCardId, targetHeroActor.Count));
        }

        // The end coroutine runs even when no effect played.
        StartCoroutine(WaitForCardEffectEnd(frame, snapshot, playAnimation));
    }

    IEnumerator WaitForCardEffectEnd(int cardEffectFrame, Battle.CardUsage cardSnapshot, bool playAnimation)
    {
        // The wait shrinks with playback speed; for example, 60 frames at 1/30 s per frame and
        // speed 2 wait 1 second. The finished message is sent in every case, even with zero
        // frames.
        yield return new WaitForSeconds(cardEffectFrame * GlobalConstants.RenderSecondPerFrame / TimeManager.Instance.PlaybackSpeed);

        if (playAnimation)
            UIComponent.PlayCardEndAnimation(cardSnapshot);

        MessagingSystem.Instance.TriggerMessage(new CardPresentationFinishedMessage());
    }

    /// <summary>
    /// Both continue hooks are empty here, so a subclass has to override them to react.
    /// </summary>
    public virtual void ConfirmContinue()
    {
    }

    public virtual void DenyContinue()
    {
    }
}
