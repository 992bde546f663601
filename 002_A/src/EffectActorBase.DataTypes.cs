/*
 * Holds the state an effect actor carries through its lifetime. This covers frame counts for the
 * start delay, keep and hold periods, the current phase and the phase seen at the last tick, and
 * the phase-to-state table that UpdateFrame drives. Source and target stay private and are exposed
 * only through null-tolerant actor accessors.
 */
using UnityEngine;
using System.Collections.Generic;


public abstract partial class EffectActorBase : ActorBase
{
    //Children Abstract	
    public abstract void Finish();

    //! ID (객체 ID랑 같이 찍어야 인스턴스를 구분한다.)
    public int entryId { get; private set; }

    public EffectPhases Phase { get; set; }

    /// <summary>
    /// Phase at the end of the last tick; UpdateFrame compares it with Phase to decide when to call
    /// Enter and Leave.
    /// </summary>
    protected EffectPhases previousState{get;set;}

    public int StartFrame { get; protected set; } //! 프레임

    public int KeepFrame { get; protected set; }//! 프레임

    public int HoldFrame { get; protected set; } //! 프레임

    /// <summary>
    /// KeepEffectActorState reads this once at construction, so later changes do not affect an
    /// existing state machine.
    /// </summary>
    public bool permanent { get; set; }     // 영속 플래그

    /// <summary>
    /// Source actor's animation name captured at Init and compared again in OnStart.
    /// </summary>
    protected string initAnimation{get;set;}

    protected EaseFunction.Func easingFunc;

    bool cancel;

    //! 소스, 타겟
    private EffectSource source;
    private EffectTarget target;

    protected abstract EffectData data { get; }
    protected IDictionary<EffectPhases, EffectActorState> EffectActorStates;
	
	public HeroActor SourceActor
    {
        get
        {
            return source != null ? source.actor : null;
        }
    }

    protected ActorBase TargetActor
    {
        get
        {
            return target != null ? target.actor : null;
        }
    }

	public bool IsLooping
    {
        get
        {
            if (data == null)
            {
                return false;
            }

            return data.IsLoop;
        }
    }

    /// <summary>
    /// Both read the state for the current Phase; a phase with no entry in the table reads as 0
    /// frames.
    /// </summary>
    protected int CurrentPhaseElapsed
    {
        get
        {
            EffectActorState state = null;

            if (EffectActorStates.TryGetValue(Phase, out state))
            {
                return state.ElapsedFrame;
            }
            return 0;
        }
    }

    protected int CurrentPhaseDuration
    {
        get
        {
            EffectActorState state = null;

            if (EffectActorStates.TryGetValue(Phase, out state))
            {
                return state.DurationFrame;
            }
            return 0;
        }
    }
}
