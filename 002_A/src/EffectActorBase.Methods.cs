/*
 * Sets up an effect actor and defines the hooks that its phase states call. Init must run first.
 * It draws an entry id, replaces a missing source or target with an empty one, converts frame
 * counts with EffectService.ComputeFrames and scales them by the behaviour speed. Only then does
 * it build the state table, because the ready, keep and hold states copy StartFrame, KeepFrame,
 * permanent and HoldFrame in their constructors. OnStart, called by the ready state, can reject
 * the effect, and concrete effects override the empty hooks to animate each phase.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract partial class EffectActorBase : ActorBase
{
    //virtual method	
	public virtual void Init( EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt )
	{
		entryId = EffectIdProvider.Instance.NextId();

        // Null arguments are replaced with empty objects, so later reads of source.actor and
        // target.actor need no null check on the wrapper itself.
        source = src ?? new EffectSource();
        target = tar ?? new EffectTarget();

        StartFrame = EffectService.ComputeFrames( opt.StartFrameIn30FPS );
		// A non-negative option duration overrides the data's keep length and makes the effect
		// non-permanent. A negative one, e.g. -1, uses ed.KeepFrame and ed.Permanent instead.
		if ( opt.DurationFrameIn30FPS >= 0 )
		{
			KeepFrame = EffectService.ComputeFrames( opt.DurationFrameIn30FPS );
            permanent = false;
        }
        else
        {
            KeepFrame = EffectService.ComputeFrames( ed.KeepFrame );
            permanent = ed.Permanent;
        }

        HoldFrame = EffectService.ComputeFrames(ed.HoldFrame);

        // Example: a rate of 2 turns 30 start frames into 15, and the int cast truncates 25 / 2 to
        // 12. Rates of exactly 1 or 0 leave the frames as computed.
        if (opt.BehaviorSpeedRate != 1.0f && opt.BehaviorSpeedRate != 0f)
        {
            // 소스 행동 캐릭터가 애니메이션 스피드를 변경한 경우도 스킬 이펙트 시간을 조정해줌
            StartFrame = (int)(StartFrame / opt.BehaviorSpeedRate);
            KeepFrame = (int)(KeepFrame / opt.BehaviorSpeedRate);
            HoldFrame = (int)(HoldFrame / opt.BehaviorSpeedRate);
        }

        easingFunc = EaseFunction.GetFunction(ed.EaseType);

        if (SourceActor != null)
        {
            initAnimation = SourceActor.CurrentAnimationName;   // 이펙트 init와 main 생성 사이가 한 frame 차이가 날 수 잇으니(한 LateUpdate에서 생성안되면 삭제되버림)
        }

        LocalTimeScale = opt.TimeScale;
        ActorSpeed = opt.BehaviorSpeedRate;

        // Must stay last, since the states copy the frame counts and permanent flag computed
        // above.
        InitEffectActorStateMachine(ed);
	}

    protected virtual void InitEffectActorStateMachine(EffectData ed)
    {
        Phase = EffectPhases.ready;
        previousState = EffectPhases.none;

        EffectActorStates = new Dictionary<EffectPhases, EffectActorState>();
        EffectActorStates[EffectPhases.ready] = new ReadyEffectActorState(this, ed);
        EffectActorStates[EffectPhases.easeIn] = new EaseInEffectActorState(this, ed);
        EffectActorStates[EffectPhases.keep] = new KeepEffectActorState(this, ed);
        EffectActorStates[EffectPhases.easeOut] = new EaseOutEffectActorState(this, ed);
        EffectActorStates[EffectPhases.hold] = new HoldEffectActorState(this);
        EffectActorStates[EffectPhases.done] = new DoneEffectActorState(this);
    }

    /// <summary>
    /// Returns 0 for a phase with no state in the table.
    /// </summary>
    public int GetDuration(EffectPhases state )
	{
		EffectActorState stateActor = null;	
		if ( EffectActorStates.TryGetValue( state, out stateActor ) )
		{
			return stateActor.DurationFrame;
		}
		return 0;
	}
	
	//! 주어진 조건을 만족할 시 시작 가능 여부 // 각각의 이펙트별 시작조건은 상속 받아 걸수 있음.
	public virtual bool CanStart()
	{
		// data comes from the subclass; without it the effect cannot start.
		if ( data==null )
		{
			DebugTools.Log("EffectActor: EffectData is null");
			return false;
		}

        if (cancel)
            return false;

		return true;
	}
	
	//! 이펙트 시작시 한번만 호출 됨(각각의 이펙트 구현부 .Stating)
	public virtual bool OnStart()
	{
        if (data.Prerequisite != null)
        {
            string reason;
            // A target with no actor passes null as the target object. Failing the prerequisite
            // sends the ready state straight to done.
            if (!data.Prerequisite.IsQualified(SourceActor, data, target.actor != null ? target.actor.gameObject : null, out reason))
            {
                return false;
            }
        }
		if ( data.DontInitAnimationCancel == false )
		{
            // For trigger type 0 or areaStart, the effect is dropped if the source is playing a
            // different clip from the one captured in Init.
            if (data.EffectTriggerType == 0 || data.EffectTriggerType == EffectTriggerTypes.areaStart)	// 스킬 이펙트
            {
                if (SourceActor != null && SourceActor.CurrentAnimationName != initAnimation)
                    return false;
            }
		}
		return true;
	}
	
    /// <summary>
    /// Called once per ease frame with the frame index and the phase length; subclasses can pass
    /// these to GetEaseValue.
    /// </summary>
    public virtual void Ease( bool isEaseIn, int frames, int totalFrames, float interpolationFactor )
	{
	}

    public virtual void EaseInBegin()
	{
	}
	
    public virtual void EaseInEnd()
	{
	}
	
    public virtual void OnEnterKeep()
	{
	}
	
    public virtual void Keep(int frames, int totalFrames, float interpolationFactor )
	{
	}
	
    public virtual void EaseOutBegin()
	{
	}
	
    public virtual void EaseOutEnd()
	{
	}
	
    public virtual void OnEnterHoldState()
    {
    }
	
	//! 이펙트를 강제 종료
    public virtual void Stop()
	{
		// Finish runs immediately. If a later UpdateFrame tick then enters the done state,
		// DoneEffectActorState.Enter calls Finish again.
		Finish();
        Phase = EffectPhases.done;
	}
}
