/*
 * Directs the battle camera from BattleDirectionData. SetBattleDirection loads the data and an
 * optional profile index, and SetCombatReplayState applies the camera profile and starting
 * direction for each replay state. Every frame, UpdateIdle and UpdateForFlock run automatic camera
 * work while the battle is InBattle: scheduled slider slides, a one-to-one focus when one hero per
 * side lives, periodic idle focus effects, and zoom changes that follow how spread out living
 * actors are. Camera work is queued as effects on the SceneBattle's EffectComponent, and the
 * priority constants decide when automatic behaviour steps aside. InitStartCameraSetting must run
 * before the Starting state, which reads the setting it picks.
 */
using UnityEngine;
using EffectSystem.CameraSystem;
using VALMEBEX.GameLogic.Logic;
using System.Collections.Generic;
using System.Linq;
using System;

public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Camera priorities given to effects this class creates; UpdateIdle yields to any camera owner
    /// above 0 and UpdateForFlock to owners above Flock_Priority.
    /// </summary>
    const int FocusingOneToOnePriority = 20;
    const int DraggingPriority = 99;
    const int ThumbnailPriority = 90;
    const int Flock_Priority = 10;

    SceneBattle _combatHandler;
    [SerializeField] UnityEngine.Camera _uiCamera;

    [SerializeField] EffectSystem.CameraSystem.CameraHolder _cameraHolder;

    public SceneBattle CombatHandler
    {
        get {
            return _combatHandler;
        }
    }

    public Camera UICamera
    {
        get { return _uiCamera; }
    }

    public EffectSystem.CameraSystem.CameraHolder MainCameraHolder
    {
        get {
            return _cameraHolder;
        }
        set {
            _cameraHolder = value;
        }
    }

    public Camera MainCamera
    {
        get {
            return MainCameraHolder.mainCamera;
        }
    }

    public BattleDirectionData DirectionData
    {
        get { return _directionData; }
    }

    BattleDirectionData _directionData;

    public CameraAnimationSetting CurrentCameraAnmationSetting
    {
        get { return _camSetting; }
    }

    CameraAnimationSetting _camSetting;

    /// <summary>
    /// Static, so the starting animation chosen rotates across battles rather than restarting at
    /// the first one.
    /// </summary>
    public static int animationNo = 0;
    bool Started = false;

    float idleTime = 0f;
    BattleDirector battleDirector;

    /// <summary>
    /// Last zoom mode started by UpdateForFlock; a new zoom is started only when the mode changes.
    /// </summary>
    FlockModes flockMode = FlockModes.Far;
    public CombatReplayState State
    {
        get;
        private set;
    }

    int battleProfileId;
    public int BattleProfileId
    {
        get
        {
            return battleProfileId;
        }
    }

    /// <summary>
    /// Id of the most recent drag camera effect, checked so a new one is not stacked while it is
    /// still in keep.
    /// </summary>
    int effectId;
    private CameraEffectData nomoveED;

	void Awake()
	{
        // Created in Awake so SetBattleDirection can use it even before Start runs.
        GameObject directions = new GameObject("BattleDirector");
        battleDirector = directions.AddComponent<BattleDirector>();
        directions.transform.SetParent(transform);
	}

    // Use this for initialization
    void Start()
    {
        _combatHandler = FindObjectOfType<SceneBattle>();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateIdle();
        UpdateForFlock();
    }

    void OnDestroy()
    {
        _combatHandler = null;
    }

    /// <summary>
    /// Splits an id such as "abc#2" into direction "abc" and profile 2; without a '#' the profile
    /// is 0. The suffix goes through int.Parse, which throws on non-numeric text.
    /// </summary>
    public void SetBattleDirection(string bdId) {
        int pos = bdId.IndexOf("#");
        battleProfileId = 0;
        if (pos >= 0)
        {
            this.battleProfileId = int.Parse(bdId.Substring(pos + 1));
            bdId = bdId.Substring(0, pos);
        }

        _directionData = battleDirector.GetData(bdId);
        // Missing data, or a profile index outside the InBattle profile count, falls back to 0.
        // Example: with 2 profiles, "#2" becomes 0.
        if (_directionData == null || this.battleProfileId < 0 ||
            this.battleProfileId >= _directionData.GetProfilesCount(CombatReplayState.InBattle))
        {
            this.battleProfileId = 0;
        }
        
        // A custom camera holder prefab is swapped in only when the data names one; if it fails to
        // load, the method logs and keeps the current camera.
        if (MainCameraHolder != null && _directionData != null && !string.IsNullOrEmpty(_directionData.CameraHolderName))
        {
            GameObject holderPrefab = _directionData.LoadCameraObject();
            if (holderPrefab == null)
            {
                DebugTools.Log("No camera in " + _directionData.CameraHolderName);
                return;
            }

            MainCameraHolder.SetCamera(holderPrefab);
        }
    }

    public void SetCombatReplayState(CombatReplayState state)
    {
        if (DirectionData == null)
        {
            Debug.LogError("DirectionData is null.");
            return;
        }

        State = state;

        // Profile 0 is the default for every state; InBattle may replace it below.
        CameraProfile profile = DirectionData.GetProfile(state, 0);
        switch (state)
        {
            case CombatReplayState.Ready:
                // Clearing Started lets the next InBattle run the start direction and starting
                // effects again.
                Started = false;
                if (profile != null && MainCamera != null)
                {
                    MainCameraHolder.SetProfile(profile, false, true);
                }
                break;
            case CombatReplayState.Starting:
                // Reads _camSetting, which only InitStartCameraSetting assigns; if that never ran,
                // this dereferences null.
                PlayStartingCameraAnimation();
                break;
            case CombatReplayState.InBattle:
                UILog.ClearLogs();
                UILog.Log("[0] Game Start !");

                if (this.CombatHandler is SceneBattlePvE)
                {
                    // In PvE the stored zoom-out preference forces profile 1, overriding the id
                    // from SetBattleDirection. This id is not range-checked, so a null profile
                    // just leaves the camera as it was.
                    bool isZoomOutMode = PlayerPrefs.GetInt("CameraZoomOutMode", 0) == 1;
                    if (isZoomOutMode)
                    {
                        battleProfileId = 1;
                    }
                }

                if (this.battleProfileId > 0)
                {
                    profile = DirectionData.GetProfile(state, this.battleProfileId);
                }
                
                MainCameraHolder.InactivateSubCameras();

                if (profile != null && MainCamera != null)
                {
                    MainCameraHolder.SetProfile(profile, DirectionData.CenterInterpolation,true);
                    if (DirectionData.ModifyViewportCenter) {
                        MainCameraHolder.EnableScreenOffset(DirectionData.ViewportCenter.x, DirectionData.ViewportCenter.y);
                    }
                }

                // Started makes the start position, slider and starting effects apply once per
                // Ready cycle, even if InBattle is entered again.
                if (Started == false)
                {
                    ApplyStartCameraDirection();
                    PlayStartingEffects();
                    Started = true;
                }

                // Restarts the idle countdown so idle focus waits a full threshold after the
                // battle begins.
                idleTime = 0f;

                break;
            case CombatReplayState.Ending:
                if (profile != null && MainCamera != null)
                {
                    MainCameraHolder.SetProfile(profile, false, false);
                }

                // Resets camera priority so no effect keeps ownership into the ending.
                MainCameraHolder.priority.Reset();
                break;
        }
    }

    /// <summary>
    /// Cycles to the next InBattle profile and wraps: with 3 profiles, id 2 becomes 0. Outside
    /// InBattle, or with fewer than 2 profiles, nothing changes. Either way the id in effect is
    /// returned.
    /// </summary>
    public int ChangeProfile()
    {
        if (State == CombatReplayState.InBattle && _directionData != null)
        {
            int profilesCount = _directionData.GetProfilesCount(CombatReplayState.InBattle);
            if (profilesCount > 1)
            {
                this.battleProfileId = (this.battleProfileId + 1) % profilesCount;
                CameraProfile profile = _directionData.GetProfile(CombatReplayState.InBattle, this.battleProfileId);
                if (profile != null)
                {
                    MainCameraHolder.ChangeBattleProfile(profile, _directionData);
                }
            }
        }

        return this.battleProfileId;
    }

    /// <summary>
    /// Picks the next starting camera setting in turn, plays its clip on the holder by name, and
    /// queues its effects at frame 0. animationNo is reset when it is out of range for this list,
    /// since the static may have been advanced by a direction with more settings.
    /// </summary>
    public void InitStartCameraSetting()
	{
		var settings = DirectionData.StartingCameraSettings;
		if(settings == null || settings.Count == 0)
			return;
		
        int count = settings.Count;
        if (animationNo >= count)animationNo = 0;

        _camSetting = settings[animationNo];
		if(_camSetting.CameraAnimationClip != null && MainCameraHolder.cameraAnimation != null)
            MainCameraHolder.cameraAnimation.Play (_camSetting.CameraAnimationClip.name);
		
		foreach (var data in _camSetting.Holder.EffectDataList) 
		{
			CombatHandler.EffectComponent.AddEffect(data, new EffectSource(), new EffectTarget(), new BehaviorEffectOption(0, 1f, TimeManager.Instance.TimeScale));
		}
			
		animationNo++;
        animationNo %= count;
	}

	void PlayStartingCameraAnimation()
	{
		// A negative appearance frame shows that team as soon as Starting begins.
		if(_camSetting.LeftTeamAppearanceFrame < 0)
			_combatHandler.ActorComponent.Show(TeamSide.Left);

		if(_camSetting.RightTeamAppearanceFrame < 0)
			_combatHandler.ActorComponent.Show(TeamSide.Right);
	}

    void PlayStartingEffects()
    {
        // HUD scheduling runs first, so it still happens when there are no starting effects.
        StartHUD(DirectionData.RageMode);

        List<EffectData> effects = DirectionData.StartingEffects.EffectDataList;
        if (effects == null || effects.Count == 0 || this._combatHandler == null)
        {
            DebugTools.Log("Don't Play Starting Effects");
            return;
        }

        foreach (EffectData data in effects)
        {
            CombatHandler.EffectComponent.AddEffect(data, new EffectSource(), new EffectTarget(), new BehaviorEffectOption(data.StartFrame, 1f, TimeManager.Instance.TimeScale));
        }
    }

    void ApplyStartCameraDirection()
    {
        var cameraDirectionData = DirectionData.CameraDirection;
        if (cameraDirectionData == null)
        {
            return;
        }

        // Unity's object truth test skips components that are missing or destroyed.
        if (MainCameraHolder.moveComponent)
        {
            MainCameraHolder.moveComponent.ForceStopAndSet(cameraDirectionData.StartPosition);
        }

        if (MainCameraHolder.sliderComponent)
        {
            MainCameraHolder.sliderComponent.SetSlider(cameraDirectionData.StartSlide);
        }
    }

    public void AddFocusEvent(HeroActor actor, ActorBase target, int skillId)
    {
        if (actor == null)
        {
            return;
        }

        // Focus effects are sourced from the acting hero and skill and aimed at the given target.
        var focusEffects = DirectionData.FocusOnEffects;
        foreach (EffectData data in focusEffects.EffectDataList)
        {
            CombatHandler.EffectComponent.AddEffect(data, new EffectSource(actor, skillId), new EffectTarget(target), new BehaviorEffectOption(data.StartFrame, 1f, TimeManager.Instance.TimeScale));
        }
    }

    public void UpdateIdle()
    {
        // Idle behaviour pauses, and its timer resets, while the battle is not in progress, idle
        // effects are off, or any effect owns the camera.
        if (_combatHandler == null || _combatHandler.BattleState != BattleState.InBattle ||
            DirectionData == null || DirectionData.WillPlayIdleEffects == false ||
            (MainCameraHolder != null && MainCameraHolder.priority != null && MainCameraHolder.priority.CurrentOwner > 0))
        {
            idleTime = 0f;
            return;
        }

        UpdateForSliding();

        // A one-to-one focus that is active or has just been queued suppresses the idle countdown.
        if(UpdateForFinalFocusing())
        {
            return;
        }
        
        // Example: with a threshold of 5 seconds, idle effects fire on the first frame past 5 s
        // without interruption, and the timer restarts.
        idleTime += Time.deltaTime;
        if (idleTime > DirectionData.IdleThresholdTime)
        {
            idleTime = 0f;

            HeroActor targetHero = null;
            ActorBase targetActor = null;

            switch (DirectionData.FocusTarget)
            {
                case BattleDirectionData.FocusTargetTypes.Anyone:
                    targetHero = _combatHandler.ActorComponent.FindActor(h => h.IsAlive);
                    if(targetHero != null)
                    { targetActor = targetHero; }

                    break;
                case BattleDirectionData.FocusTargetTypes.LeftTeamAnyone:
                    targetHero = _combatHandler.ActorComponent.FindActor(h => h.Team == TeamSide.Left && h.IsAlive);
                    if (targetHero != null)
                    { targetActor = targetHero; }

                    break;
                case BattleDirectionData.FocusTargetTypes.RightTeamAnyone:
                    targetHero = _combatHandler.ActorComponent.FindActor(h => h.Team == TeamSide.Right && h.IsAlive);
                    if (targetHero != null)
                    { targetActor = targetHero; }

                    break;
                // Center targets have no hero, so the idle effects get an empty source hero and
                // only a target actor.
                case BattleDirectionData.FocusTargetTypes.LeftTeamCenter:
                    targetHero = null;
                    targetActor = _combatHandler.ActorComponent.LeftTeamCenter;

                    break;
                case BattleDirectionData.FocusTargetTypes.AliveHeroesCenter:
                    targetHero = null;
                    targetActor = _combatHandler.ActorComponent.AliveHeroesCenter;

                    break;
                default:
                    break;
            }

            if (targetHero != null || targetActor != null)
            {
                foreach (EffectData data in DirectionData.IdleEffects.EffectDataList)
                {
                    CombatHandler.EffectComponent.AddEffect(data, new EffectSource(targetHero), new EffectTarget(targetActor), new EffectOption());
                }
            }
        }
    }

    bool UpdateForFinalFocusing()
    {
        if (DirectionData.WillFocusFinalOneToOneFocus == false)
        {
            return false;
        }

        // While the one-to-one focus owns the camera, or a higher priority is active, this reports
        // the case handled so nothing new is queued.
        if(_cameraHolder.priority.CurrentOwner == FocusingOneToOnePriority || _cameraHolder.priority.CurrentPriority > FocusingOneToOnePriority)
        {
            return true;
        }

        var leftAlives = _combatHandler.ActorComponent.FindAll(actor => actor.Team == TeamSide.Left && actor.IsAlive == true);
        var rightAlives = _combatHandler.ActorComponent.FindAll(actor => actor.Team == TeamSide.Right && actor.IsAlive == true);

        if (DirectionData.WillFocusFinalOneToOneFocus && leftAlives.Count() == 1 && rightAlives.Count() == 1)
        {
            // Builds the focus effect in code: 10 frames of ease-in, then 300 frames of keep,
            // following the point midway (weight 0.5) between the last left and right heroes, at
            // priority 20.
            CameraEffectData effectData = new CameraEffectData();

            effectData.StartFrame = 0;

            effectData.EaseInFrame = 10;
            effectData.EaseOutFrame = 0;
            effectData.KeepFrame = 300;

            effectData.CameraPriority = FocusingOneToOnePriority;

            effectData.WillFollowTarget = true;
            effectData.BackToTheInGameCameraSetting = false;

            effectData.Action = CameraEffectData.Actions.Move;
            effectData.FollowType = CameraEffectData.FollowTypes.Between;
            effectData.MiddleWeight = 0.5f;
            effectData.EffectTarget = EffectTargets.Target;

            effectData.CameraId = FocusingOneToOnePriority;

            // Both sequences hold exactly one actor, so First() picks that actor.
            CombatHandler.EffectComponent.AddEffect(effectData, new EffectSource(leftAlives.First()), new EffectTarget(rightAlives.First()), new EffectOption(0));

            return true;
        }

        return false;
    }

    public bool IsEnabledThumbnailFocus()
    {
        return (DirectionData != null && _combatHandler != null) && _combatHandler.BattleState == BattleState.InBattle && DirectionData.IsEnabledThumbnailFocus;
    }

    public void UpdateDragState()
    {
        if (this.State != CombatReplayState.InBattle || DirectionData == null || DirectionData.IsEnabledDrag == false)
        {
            return;
        }

        // A drag during the keep phase of the previous drag effect adds nothing. Once that effect
        // eases out or is gone (reported as none), a new one is queued.
        if (CombatHandler.EffectComponent.GetEffectState(effectId) == EffectPhases.keep)
            return;

        // The drag effect data is resolved once and cached: the direction's own data if it has
        // any, otherwise a default that holds the camera for 60 frames at priority 99.
        // LowerPriority is written onto that object, so the direction's data is changed in place.
        if (nomoveED == null) {
            nomoveED = DirectionData.DragCameraEffectData;

            if (nomoveED == null)
            {
                nomoveED = new CameraEffectData();
                nomoveED.KeepFrame = 60;
                nomoveED.CameraPriority = DraggingPriority;
            }

            nomoveED.LowerPriority = 1;
        }

        effectId = CombatHandler.EffectComponent.AddEffect(nomoveED, new EffectSource(), new EffectTarget(), new EffectOption(0));
    }

    public void SetFollowTarget(HeroActor actor)
    {
        if (this.State != CombatReplayState.InBattle || DirectionData == null || DirectionData.IsEnabledThumbnailFocus == false)
        {
            return;
        }

        // Without thumbnail data in the direction, a default follow effect at priority 90 is made;
        // LowerPriority is written onto whichever object is used.
        CameraEffectData effectData = DirectionData.ThumbnailCamearaEffectData;
        if (effectData == null)
        {
            effectData = CameraEffectData.CreateThumbnailFollowEffectData(ThumbnailPriority);
        }

        effectData.LowerPriority = 1;

        CombatHandler.EffectComponent.AddEffect(effectData, new EffectSource(actor), new EffectTarget(actor), new BehaviorEffectOption(0, 1f, TimeManager.Instance.TimeScale));
    }

    /// <summary>
    /// Only directions that hide HUDs at start schedule them to reappear. Rage mode picks its own
    /// frame, and a negative frame schedules nothing.
    /// </summary>
    void StartHUD(bool rage)
    {
        bool dontShowHudWhenStart = DirectionData.DontShowHudsWhenStart;
        if (dontShowHudWhenStart == false)
        {
            return;
        }

        int hudFrame = rage == false ? DirectionData.HudFrame : DirectionData.HudFrameRage;
        if (hudFrame < 0)
        {
            return;
        }

        // The UI effect shows every HUD in Default mode once its start frame is reached.
        UIEffectData data = new UIEffectData();

        data.StartFrame = hudFrame;
        data.ManageHud = true;
        data.ShowHud = true;

        data.ToAllHud = true;
        data.InstantHUDMode = BattleUIComponent.HudMode.Default;

        CombatHandler.EffectComponent.AddEffect(data, new EffectSource(), new EffectTarget(), new EffectOption(data.StartFrame));
    }

    void UpdateForSliding()
    {
        var sliderComponent = MainCameraHolder.sliderComponent;
        var directionData = DirectionData.CameraDirection;

        if (directionData == null || directionData.SlideDirections == null || directionData.SlideDirections.Count == 0)
        {
            return;
        }

        foreach (var item in directionData.SlideDirections)
        {
            // A busy slider defers every item to a later frame; finished items are skipped for
            // good.
            if (item == null || sliderComponent == null || sliderComponent.IsWorking || item.Done)
            {
                continue;
            }

            // Scene frames become seconds at 30 per second; the same rate turns SlideTime back
            // into frames below.
            float curTime = (float)_combatHandler.SceneFrame / 30f;
            Debug.Log("curTime = " + curTime);
            if (curTime < item.SlideStartTime)
            {
                continue;
            }

            // An item finishes when its end time has passed (if it uses one) or when the slider
            // has already reached SlideFactor in the item's direction.
            if ((item.SlideUntilEndTime && curTime >= item.SlideEndTime)
                || (item.Increase && sliderComponent.slider >= item.SlideFactor)
                || (!item.Increase && sliderComponent.slider <= item.SlideFactor))
            {
                item.Done = true;
                continue;
            }

            var delta = item.SlideFactor - sliderComponent.slider;
            var sign = item.Increase ? +1 : -1;
            // Duration scales with the distance left. Example: slider 0.2, SlideFactor 0.8,
            // increasing, SlideTime 2 gives 0.6*1*2*30 = 36 frames. The last argument is the
            // inverse of SyncWithTimescale.
            int durationFrame = (int)(delta * sign * item.SlideTime * 30f);
            sliderComponent.StartSlider(0, item.SlideFactor, durationFrame, !item.SyncWithTimescale);
        }
    }

    void UpdateForFlock()
    {
        // Flock zoom steps aside for any camera owner above Flock_Priority and while a zoom is
        // still running.
        if (_combatHandler == null || _combatHandler.BattleState != BattleState.InBattle ||
            DirectionData == null || DirectionData.WillPlayIdleEffects == false ||
            (MainCameraHolder != null && MainCameraHolder.priority != null && MainCameraHolder.priority.CurrentOwner > Flock_Priority) ||
            (MainCameraHolder.zoomComponent == null || MainCameraHolder.zoomComponent.IsWorking))
        {
            return;
        }

        SituationDirectionData situationData = DirectionData.SituationDirection;
        if (situationData == null || situationData.ZoomWhenFlock == false)
        {
            return;
        }

        // x and y hold the min and max x, and z and w the min and max z, of living actors,
        // starting from ±1000. With no living actors those starting values remain and the area
        // comes out as 4,000,000.
        Vector4 pos = new Vector4(1000f, -1000f, 1000f, -1000f);

        foreach (var actor in _combatHandler.ActorComponent.Actors)
        {
            if (actor.IsAlive == false)
            {
                continue;
            }

            if (actor.Position.x < pos.x)
            {
                pos.x = actor.Position.x;
            }
            if (actor.Position.x > pos.y)
            {
                pos.y = actor.Position.x;
            }
            if (actor.Position.z < pos.z)
            {
                pos.z = actor.Position.z;
            }
            if (actor.Position.z > pos.w)
            {
                pos.w = actor.Position.z;
            }
        }

        // Ground area of the bounding box. Example: x from -2 to 3 and z from 1 to 5 give 20.
        float area = Mathf.Abs((pos.y - pos.x) * (pos.w - pos.z));
        // The bands give hysteresis: below ZoomInSize zooms in, above ZoomOutSize zooms out, and
        // inside the ZoomDefaultSize range returns to 1.0. An area in none of them keeps the
        // current zoom.
        if (area < situationData.ZoomInSize)
        {
            if (flockMode != FlockModes.Near)
            {
                flockMode = FlockModes.Near;
                MainCameraHolder.zoomComponent.StartDefaultZoom(situationData.ZoomInFactor.x, situationData.ZoomInFactor.y, true, situationData.ZoomEaseInFrame);
            }
        }
        else if (area > situationData.ZoomOutSize)
        {
            if(flockMode != FlockModes.Far)
            {
                flockMode = FlockModes.Far;
                MainCameraHolder.zoomComponent.StartDefaultZoom(situationData.ZoomOutFactor.x, situationData.ZoomOutFactor.y, true, situationData.ZoomEaseInFrame);
            }
        }
        else if (area > situationData.ZoomDefaultSize.x && area < situationData.ZoomDefaultSize.y)
        {
            if(flockMode != FlockModes.Default)
            {
                flockMode = FlockModes.Default;
                MainCameraHolder.zoomComponent.StartDefaultZoom(1.0f, 1.0f, true, situationData.ZoomEaseInFrame);
            }
        }
    }

    public void SetBoundary(Rect _rect)
    {
        MainCameraHolder.moveComponent.SetBoundary(_rect);
    }

    /// <summary>
    /// Cuts the battle camera's animation where it stands, for an ending that does not wait for it.
    /// </summary>
    public void StopBattleCamera()
    {
        if (MainCameraHolder.cameraAnimation != null)
            MainCameraHolder.cameraAnimation.Stop();
    }
}
