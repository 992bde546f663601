/*
 * Moves a projectile effect from firing to impact through a small phase state machine. Init stores
 * the skill id and options, collects the child effects triggered on projectile start, and resolves
 * an Auto projectile type. InitEffectActorStateMachine chooses the logic or auto-remove ready and
 * keep states from the projectile data. When a ready state calls OnStart, SetTransform scales and
 * places the object and InitTweener builds the motion; UpdateFrame then advances that motion and
 * copies it into Position and Direction. Entering keep spawns one-time child effects, Keep spawns
 * repeating ones at their interval, entering hold spawns hit effects, and Finish of a logic
 * projectile sends a removal message.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Skills;
using UnityEngine;

public class ProjectileMainActor : TransformEffectActor, IPoolableComponent
{
    #region Property

    /// <summary>
    /// Null until InitTweener runs from OnStart; AutoRemoveProjectileKeepState reads its Arrived
    /// flag.
    /// </summary>
    A.MotionBase tweener;
    public A.MotionBase Tweener { get{ return tweener; } }

    #region Update

    public override Vector3 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public override Vector3 Direction
    {
        get { return transform.forward; }
        set
        {
            // A zero-length direction is ignored, so the projectile keeps its last facing instead
            // of being given an undefined forward.
            if (value.sqrMagnitude > float.Epsilon)
                transform.forward = value;
        }
    }

    #endregion

    #region EffectActor만 사용하는


    protected override EffectData data
    {
        get
        {
            // Reads through projectileData, which InitEffectActorStateMachine assigns.
            return projectileData.ProjectileBaseEffectData;
        }
    }



    /// ///////////////////////////////////////////

    FireProjectileEffectData fireED;
    ProjectileVisualData projectileData;
    ProjectileBaseEffectData projectileBaseData;

    /// <summary>
    /// Holds the resolved type; after SetProjectileType runs with data present it is never Auto.
    /// </summary>
    ProjectileBaseEffectData.ProjectileTypes projectileType;
    public void Spawned()
    {
        MessagingSystem.Instance.AttachListener(typeof(TimeScaleChangedMessage), HandleTimeScaleChangedMessage);
        // The pooled instance starts in the none phase until the state machine is set up.
        Phase = EffectPhases.none;
    }

    public void Despawned()
    {
        MessagingSystem.Instance.DetachListener(typeof(TimeScaleChangedMessage), HandleTimeScaleChangedMessage);

        // 위치 초기화
        gameObject.transform.position = Vector3.zero;
        gameObject.transform.rotation = Quaternion.identity;
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.localRotation = Quaternion.identity;
        gameObject.transform.localScale = Vector3.one;

        // The lists are emptied so a reused instance does not touch the previous run's child
        // effects.
        option = null;
        repeatedEffects.Clear();
        childEffectIds.Clear();
        oneTimeEffects.Clear();
    }

    ProjectileEffectOption option;
    int skillId;
    public override void Init(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
    {
        base.Init(ed, src, tar, opt);

        // The skill id feeds the EffectSource of every child effect and the effect-setting key in
        // SetTransform.
        skillId = src.skillId;
        // This is null when opt is not a ProjectileEffectOption; InitTweener then builds a
        // substitute.
        option = opt as ProjectileEffectOption;

        // Both calls read projectileData and projectileBaseData, which InitEffectActorStateMachine
        // sets.
        InitChildEffects();
        SetProjectileType(tar);
    }

    protected override void InitEffectActorStateMachine(EffectData ed)
    {
        fireED = ed as FireProjectileEffectData;
        if (fireED != null)
        {
            // The visual data is looked up on the source actor by the fired projectile's name.
            projectileData = SourceActor.FindProjectileVisualData(fireED.ProjectileName);
            projectileBaseData = projectileData.ProjectileBaseEffectData;
        }
        previousState = EffectPhases.none;
        // The machine starts in ready, with no previous phase.
        Phase = EffectPhases.ready;
        EffectActorStates = new Dictionary<EffectPhases, EffectActorState>();

        // Logic projectiles start on the first ready update and use a keep state that does not end
        // by itself. The auto-remove pair waits for StartFrame and ends keep on a frame count or
        // when the motion arrives.
        if (projectileBaseData.IsLogicProjectile == true)
        {
            EffectActorStates[EffectPhases.ready] = new ProjectileReadyState(this);
            EffectActorStates[EffectPhases.keep] = new ProjectileKeepState(this);
        }
        else
        {
            EffectActorStates[EffectPhases.ready] = new AutoRemoveProjectileReadyState(this, fireED);
            EffectActorStates[EffectPhases.keep] = new AutoRemoveProjectileKeepState(this, projectileBaseData);
        }

        // The hold, ease-out and done states are the same for both kinds.
        EffectActorStates[EffectPhases.hold] = new ProjectileHoldState(this, projectileBaseData);
        EffectActorStates[EffectPhases.easeOut] = new EaseOutEffectActorState(this, ed);
        EffectActorStates[EffectPhases.done] = new DoneEffectActorState(this);
    }

    void SetProjectileType(EffectTarget tar)
    {
        if (projectileBaseData != null)
        {
            projectileType = projectileBaseData.ProjectileType;
            // Auto becomes Target when a live target actor exists, and Position otherwise.
            if (ProjectileBaseEffectData.ProjectileTypes.Auto == projectileType)
            {
                if (tar != null && ActorBase.IsNotNull(tar.actor))
                {
                    projectileType = ProjectileBaseEffectData.ProjectileTypes.Target;
                }
                else
                {
                    projectileType = ProjectileBaseEffectData.ProjectileTypes.Position;
                }
            }
        }
    }

    void InitTweener(EffectOption opt)
    {
        if (projectileBaseData == null)
            return;

        if (tweener != null)
        {
            // Any earlier motion is dropped, so each OnStart builds a fresh one.
            tweener = null;
        }

        var projParam = opt as ProjectileEffectOption;
        // Without a projectile option, one is built from opt's start and duration frames, or (0,
        // -1) when opt is null. Speeds and wait frames then come from the projectile data.
        if (projParam == null)
        {
            // 투사체 스피드는 그대로 적용해줘야 한다.
            if (opt != null)
            {
                projParam = new ProjectileEffectOption(opt.StartFrameIn30FPS, opt.DurationFrameIn30FPS);
            }
            else
            {
                projParam = new ProjectileEffectOption(0, -1);
            }
            projParam.ForwardSpeed=projectileBaseData.Speed;
            projParam.ReturnSpeed=projectileBaseData.ReturnSpeed;
            projParam.WaitFrameIn30FPS = projectileBaseData.StayFrame;
        }

        // The start point is the current position, which SetTransform has just set.
        A.MotionPoint from = new A.FixedMotionPoint(gameObject.transform.position);
        A.MotionPoint to = null;

        // A position target uses SkillDestination, with y 0 for parabolic shots that fall to the
        // ground and the launch height otherwise. For example, launch y 1.2 and destination (4,
        // 0.5, 7) give (4, 1.2, 7) or (4, 0, 7).
        if (projectileBaseData.IsTargetingPosition
                || ActorBase.IsNull(TargetActor))
        {
            Vector3 pos = SourceActor.SkillDestination;
            pos.y = projectileBaseData.Parabolic && projectileBaseData.FallOnTheGround ? 0 : from.Position.y;

            to = new A.FixedMotionPoint(pos);
        }
        else
        {
            // The end point follows the target's transform with this local offset. With
            // VerticalMove, height 2, factor 0.5 and offset 0.3 give y = 1.3.
            Vector3 pos = new Vector3(0, from.Position.y, 0);
            /// Projectile에 대상 위치 재보정
            if (projectileBaseData.VerticalMove == true)
            {
                var hero = TargetActor as HeroActor;
                float targetHeight = 0;
                if (hero != null)
                {
                    targetHeight = hero.Height;
                }

                pos.y = targetHeight * projectileBaseData.TargetHeightFactor + projectileBaseData.TargetHeightOffset;
            }

            to = new A.TransformMotionPoint(TargetActor.gameObject.transform, pos);
        }

        // Only non-logic projectiles with Reverse swap their endpoints; logic ones always fly from
        // the launch point.
        if (projectileBaseData.IsLogicProjectile == false && projectileBaseData.Reverse)
        {
            // 이 부분은 이펙트 트리거 액터에 대한 이펙트가 투사체 이펙트이고
            // 이펙트 툴에서 옵션으로 역방향을 설정한 경우에 대한 처리이다.
            // 경로는 이펙트 트리거 액터에서 이펙트 암시액터로 잡혔지만,
            // 실제 표현은 거꾸로이므로, Swap을 통해 from, to를 뒤집어준다.
            var swapped = from; from = to; to = swapped;
        }

        SetTweener(from, to, projParam);

        // SetTweener leaves the motion null for types it does not handle, such as non-logic Owner,
        // Circular or Fixed without ApplyHitFrame, so a linear motion is used instead.
        if (tweener == null)
        {
            Debug.LogWarning("지원하지 않는 Projectile 유형");
            tweener = new A.LinearMotion(from, to, projParam.ForwardSpeed);
        }
    }

    private void SetTweener(A.MotionPoint src, A.MotionPoint tar, ProjectileEffectOption param)
    {
        // Logic projectiles choose their motion by the resolved type; a custom path wins over
        // parabolic and uses the data's Speed rather than param.ForwardSpeed.
        if (projectileBaseData.IsLogicProjectile)
        {
            switch (projectileType)
            {
                case ProjectileBaseEffectData.ProjectileTypes.Target:
                    if (projectileBaseData.CustomPath == true)
                    {
                        tweener = new A.CurveMotion(src, tar, projectileBaseData.Speed, projectileBaseData.PathX, projectileBaseData.PathY, projectileBaseData.PathZ, projectileBaseData.PathAmplitude);
                    }
                    else if (projectileBaseData.Parabolic == true)
                    {
                        tweener = new A.CircularMotion(src, tar, param.ForwardSpeed, projectileBaseData.ParabolicAngle,
                            projectileBaseData.FallOnTheGround, gameObject.transform.position.y);
                    }
                    else
                    {
                        tweener = new A.LinearMotion(src, tar, param.ForwardSpeed);
                    }
                    break;
                case ProjectileBaseEffectData.ProjectileTypes.Position:
                    tweener = new A.TravelMotion(src, tar, param.ForwardSpeed);
                    break;
                case ProjectileBaseEffectData.ProjectileTypes.Owner:
                    // The boomerang returns to the source actor's current transform, using the
                    // return speed and the wait frames.
                    var angleTweener = new A.BoomerangMotion(src, tar, new A.TransformMotionPoint(SourceActor.transform, Vector3.zero), param.ForwardSpeed, param.ReturnSpeed, param.WaitFrameIn30FPS);
                    tweener = angleTweener;
                    break;
                case ProjectileBaseEffectData.ProjectileTypes.Circular:
                // Circular and Fixed share the same out-and-back motion.
                case ProjectileBaseEffectData.ProjectileTypes.Fixed:
                    // 회전하는 부분은, Angle을 고려해서 인자로 넣어줘야 함.
                    var circularTweener = new A.ReturnMotion(src, tar, param.ForwardSpeed, param.ReturnSpeed);
                    tweener = circularTweener;
                    break;
            }
        }
        else
        {
            // Hit Frame이 있는 경우 속도에 관계없이 해당하는 Hit Frame 남은 시간에 맞춰서 닿도록 한다.
            if (projectileBaseData.ApplyHitFrame == true)
            {
                // The hit frame count is turned into seconds so the timed motions arrive on time
                // whatever the distance. If ComputeFrames gave 15 and a frame lasted 1/30 s,
                // hitFrame would be 0.5.
                float hitFrame = EffectService.ComputeFrames((int)projectileBaseData.HitFrame) * GlobalConstants.RenderSecondPerFrame;
                // In the timed branch parabolic is checked before custom path, the reverse of the
                // logic branch.
                if (projectileBaseData.Parabolic)
                {
                    tweener = new A.TimedCircularMotion(src, tar, hitFrame, projectileBaseData.ParabolicAngle,
                        projectileBaseData.FallOnTheGround, gameObject.transform.position.y);
                }
                else if (projectileBaseData.CustomPath == true)
                {
                    tweener = new A.TimedCurveMotion(src, tar, hitFrame, projectileBaseData.PathX, projectileBaseData.PathY, projectileBaseData.PathZ, projectileBaseData.PathAmplitude);
                }
                else
                {
                    tweener = new A.TimedMotion(src, tar, hitFrame);
                }
            }
            else
            {
                // Only Target and Position are handled here; other types fall back to the linear
                // motion in InitTweener.
                switch (projectileType)
                {
                    case ProjectileBaseEffectData.ProjectileTypes.Target:
                        {
                            if (projectileBaseData.CustomPath == true)
                            {
                                tweener = new A.CurveMotion(src, tar, projectileBaseData.Speed, projectileBaseData.PathX, projectileBaseData.PathY, projectileBaseData.PathZ, projectileBaseData.PathAmplitude);
                            }
                            else
                            {
                                tweener = new A.LinearMotion(src, tar, param.ForwardSpeed);
                            }
                        }
                        break;
                    case ProjectileBaseEffectData.ProjectileTypes.Position:
                        tweener = new A.TravelMotion(src, tar, param.ForwardSpeed);
                        break;
                }
            }
        }
    }

    void SetTransform(int skillId)
    {
        TransformEffectData tranED;
        // With UseExtraTransform, the fire data's transform settings replace the projectile's own.
        if (fireED.UseExtraTransform)
        {
            tranED = fireED;
        }
        else
        {
            tranED = projectileBaseData;
        }

        // 크기 설정
        // 투사체는 Source의 Actor Scale 영향을 받도록 기본 설정이 되어있다. 대부분이 그러한 이펙트다. 

        // 이펙트 세팅 값
        float settingScale = EffectSetting.Instance.Get<float>(SourceActor.name + "." + skillId, EffectSettingTypes.projectileScale, 1f);
        // 이펙트 가로, 세로 스케일
        settingScale *= tranED.CustomScale.y;

        // settingScale starts from the setting stored under "<actor name>.<skillId>" (default 1)
        // and is multiplied by CustomScale.y. With IgnoreActorsScale it is also multiplied by the
        // source's y scale, so 1, 2 and 1.5 give 3.
        if (tranED.IgnoreActorsScale)
        {
            settingScale *= SourceActor.ScaleLayer.localScale.y;
        }

        foreach (var pair in particleInitialSettings)
        {
            // Particle sizes are set from their stored values, so repeated starts do not compound.
            pair.Key.startSize = pair.Value * settingScale;
        }

        // 소스 Actor의 Scale을 사용하지 않는다면 커스텀 스케일을 그대로 사용
        gameObject.transform.localScale = ActorFactory.GetScaledValue(gameObject.transform.localScale, tranED.CustomScale);

        // The source actor serves as both placement anchor and aim reference, using the chosen
        // data's offset and rotation and the projectile's bone.
        ActorFactory.SetTransformProperty(tranED, gameObject.transform, SourceActor, SourceActor,
                 tranED.Offset, tranED.RotationDegree, projectileBaseData.BoneName);
    }

    #endregion

    #region Child Effect

    /// <summary>
    /// Ids of every child effect spawned, which EaseOutBegin goes through.
    /// </summary>
    List<int> childEffectIds;

    List<RepeatEffect> repeatedEffects;
    List<EffectData> oneTimeEffects;


    void InitChildEffects()
    {
        // New lists are made on each Init, so the lists cleared in Despawned are replaced here.
        childEffectIds = new List<int>();
        repeatedEffects = new List<RepeatEffect>();
        oneTimeEffects = new List<EffectData>();

        var effectDataList=
            projectileData.GetEffectDataListAll((EffectData e) => { return e.EffectTriggerType == EffectTriggerTypes.projectileStart; });

        foreach (EffectData childEff in effectDataList)
        {
            if (childEff.EffectType == EffectTypes.normal)
            {
                NormalEffectData ned = childEff as NormalEffectData;
                if (ned != null)
                {
                    // A normal effect repeats only with IsRepeatCreation set and a positive
                    // RepeatFrame; every other start effect is spawned once.
                    if (ned.IsRepeatCreation== true && ned.RepeatFrame > 0)
                    {
                        int repeatFrame = EffectService.ComputeFrames(ned.RepeatFrame);
                        repeatedEffects.Add(new RepeatEffect(repeatFrame, childEff));
                    }
                    else
                    {
                        // This casts back to the same object, so the one-time list holds the
                        // original data.
                        oneTimeEffects.Add(ned as EffectData);
                    }
                }
            }
            else
            {
                oneTimeEffects.Add(childEff);
            }
        }
    }
    #endregion


    //프레임간의 소요시간
    public override void UpdateFrame(float deltaTime)
    {
        base.UpdateFrame(deltaTime);

        // The motion is skipped while the object is inactive or before OnStart has built it.
        if (gameObject.activeSelf && tweener != null)
        {
            // 로컬 timeScale 적용을 위해.
            float correctedTime = deltaTime * LocalTimeScale;
            // Local time scale slows or speeds the motion: 0.033 s at 0.5 moves it by 0.0165 s.
            tweener.Move(correctedTime);

            // The setter ignores a zero direction from the motion, so facing holds on arrival.
            Position = tweener.CurrentPosition;
            Direction = tweener.Direction;
        }
    }

    public override bool OnStart()
    {
        if (base.OnStart() == false)
            return false;

        // SetTransform must come first because InitTweener takes the current position as the start
        // point.
        SetTransform(skillId);
        InitTweener(option);

        return true;
    }

    #region Called From StateMachine
    public override void OnEnterKeep()
    {
        // Nothing is spawned before Init has created the list.
        if (oneTimeEffects == null)
            return;

        foreach (EffectData childEff in oneTimeEffects)
        {
            // Each child targets this projectile at its current position, with the source actor
            // and skill as its origin.
            int childEntryId = TempEffect.AddEffect(childEff, new EffectSource(SourceActor, skillId), new EffectTarget(this, Position), new BehaviorEffectOption(childEff.StartFrame, ActorSpeed, LocalTimeScale));
            childEffectIds.Add(childEntryId);
        }
    }

    public override void Keep(int frames, int totalFrames, float interpolationFactor)
    {
        AddRepeatedEffects(frames);
    }

    private void AddRepeatedEffects(int elapsedFrame)
    {
        if (repeatedEffects == null)
            return;

        foreach (RepeatEffect repeatEffect in repeatedEffects)
        {
            // Spawns whenever the elapsed frame is a multiple of the interval, including frame 0:
            // an interval of 10 fires at frames 0, 10 and 20.
            if (elapsedFrame % repeatEffect.repeatFrame == 0)
            {
                int childEntryId = TempEffect.AddEffect(repeatEffect.effectData, new EffectSource(SourceActor, skillId),
                                            new EffectTarget(this, Position), new BehaviorEffectOption(repeatEffect.effectData.StartFrame, ActorSpeed, LocalTimeScale));
                childEffectIds.Add(childEntryId);
            }
        }
    }

    private IEnumerable<EffectData> hitEffects
    {
        get
        {
            // The filter runs again on every access and selects projectileHit effects.
            return projectileData.GetEffectDataListAll(
                delegate(EffectData e)
                {
                    return e.EffectTriggerType == EffectTriggerTypes.projectileHit;
                });
        }
    }

    public override void EaseOutBegin()
    {
        base.EaseOutBegin();

        //로직 이펙트는 자신이 자식 이펙트 풀로 돌아갈때는 투사체 이펙트는 제거하지만, 자식 이펙트는 유지해야 한다.
        foreach (int effId in childEffectIds)
        {
            // The entry is looked up first, then the live actor. Only permanent children are moved
            // to ease-out; the others are left to run on.
            var entry = TempEffect.FindEffectEntry(effId);
            if (entry != null)
            {
                if (entry.permanent == true)
                {
                    TempEffect.ChangeEffectPhase(effId, EffectPhases.easeOut);
                }
            }
            else
            {
                EffectActorBase actor = TempEffect.FindEffectActor(effId);
                if (actor != null && actor.permanent == true)
                {
                    TempEffect.ChangeEffectPhase(effId, EffectPhases.easeOut);
                }
            }
        }
    }

    public override void OnEnterHoldState()
    {
        if (hitEffects == null)
            return;

        // Hit effects spawn at the position held when hold begins.
        foreach (EffectData childEff in hitEffects)
        {
            int childEntryId = TempEffect.AddEffect(childEff, new EffectSource(SourceActor, skillId), new EffectTarget(this, Position), new BehaviorEffectOption(childEff.StartFrame, ActorSpeed, LocalTimeScale));
            childEffectIds.Add(childEntryId);
        }
    }

    public override void Finish()
    {
        // 투사체 로직 이펙트의 경우, Finish후에는 이펙트 자신을 제거한다.

        if (projectileBaseData.IsLogicProjectile == true)
        {
            // A logic projectile announces its removal by entry id before the base finish runs.
            MessagingSystem.Instance.TriggerMessage(new ProjectileActorRemoveMessage(entryId));
        }

        base.Finish();
    }
    #endregion

    #endregion
}
/////////////////////////////////////////////////////////////////////////
/// Local 헬퍼 함수
/////////////////////////////////////////////////////////////////////////

internal class RepeatEffect
{
    /// <summary>
    /// Pairs a repeat interval, already converted by ComputeFrames, with the effect to respawn.
    /// </summary>
    public RepeatEffect(int repeat, EffectData ed)
    {
        this.effectData = ed;
        repeatFrame = repeat;
    }

    public int repeatFrame { get; private set; }
    public EffectData effectData { get; private set; }
}

internal class AutoRemoveProjectileReadyState : EffectActorState
{
    public AutoRemoveProjectileReadyState(EffectActorBase actorBase, FireProjectileEffectData data)
        : base(actorBase)
    {
        // Waits StartFrame updates before starting: with StartFrame 3, the first three updates
        // count and the fourth starts the effect.
        ElapsedFrame = 0;
        DurationFrame = actorBase.StartFrame;
    }

    public override void Update()
    {
        if (ElapsedFrame < DurationFrame)
        {
            ElapsedFrame++;
        }
        else
        {
            StartEffect();
        }
    }

    private void StartEffect()
    {
        // A failed OnStart skips straight to done; on success the object is activated and moves to
        // keep.
        if (EffectActor.OnStart() == false)
        {
            EffectActor.Phase = EffectPhases.done;
        }
        else
        {
            // manually activate the object that is deactivated when attached at first
            if (EffectActor.gameObject != null)
            {
                EffectActor.gameObject.SetActive(true);
            }

            EffectActor.Phase = EffectPhases.keep;
        }
    }
}

internal class AutoRemoveProjectileKeepState : EffectActorState
{
    ProjectileMainActor projectileActor;

    public AutoRemoveProjectileKeepState(EffectActorBase actorBase, ProjectileBaseEffectData projectileData)
        : base(actorBase)
    {
        projectileActor = actorBase as ProjectileMainActor;
        // Keep lasts the computed HitFrame when ApplyHitFrame is set, and KeepFrame otherwise.
        if (projectileData.ApplyHitFrame == true)
            DurationFrame = EffectService.ComputeFrames((int)projectileData.HitFrame);
        else
            DurationFrame = actorBase.KeepFrame;
    }

    public override void Enter()
    {
        EffectActor.OnEnterKeep();
    }

    public override void Update()
    {
        // Keep receives the count before it is incremented, so the first call sees frame 0.
        EffectActor.Keep(ElapsedFrame, DurationFrame, 0.0f);
        ElapsedFrame++;

        if (ElapsedFrame >= DurationFrame)
        {
            EffectActor.Phase = EffectPhases.hold;
        }

        if (projectileActor != null)
        {
            // Keep also ends early once the motion arrives, whichever comes first.
            if (projectileActor.Tweener.Arrived == true)
            {
                EffectActor.Phase = EffectPhases.hold;
            }
        }
    }
}

internal class ProjectileReadyState : EffectActorState
{
    public ProjectileReadyState(EffectActorBase actorBase)
        : base(actorBase)
    {
        ElapsedFrame = 0;
        // With no wait, the effect starts on the first update.
        DurationFrame = 0;
    }

    public override void Update()
    {
        StartEffect();
    }

    private void StartEffect()
    {
        if (EffectActor.OnStart() == false)
        {
            EffectActor.Phase = EffectPhases.done;
        }
        else
        {
            // manually activate the object that is deactivated when attached at first
            if (EffectActor.gameObject != null)
            {
                EffectActor.gameObject.SetActive(true);
            }

            EffectActor.Phase = EffectPhases.keep;
        }
    }
}

internal class ProjectileKeepState : EffectActorState
{
    public ProjectileKeepState(EffectActorBase actorBase)
        : base(actorBase)
    { }

    public override void Enter()
    {
        EffectActor.OnEnterKeep();
    }

    public override void Update()
    {
        // This Update only advances the frame counter that Keep uses; it does not change Phase
        // itself.
        EffectActor.Keep(ElapsedFrame, DurationFrame, 0.0f);
        ElapsedFrame++;
    }
}

internal class ProjectileHoldState : EffectActorState
{
    public ProjectileHoldState(EffectActorBase actorBase, ProjectileBaseEffectData projectileData)
        : base(actorBase)
    {
        ElapsedFrame = 0;
        // Holds for HoldFrame updates: with HoldFrame 2, two updates count and the third moves to
        // done.
        DurationFrame = projectileData.HoldFrame;
    }

    public override void Enter()
    {
        EffectActor.OnEnterHoldState();
    }

    public override void Update()
    {
        if (ElapsedFrame < DurationFrame)
        {
            ElapsedFrame++;
        }
        else
        {
            EffectActor.Phase = EffectPhases.done;
        }
    }
}
