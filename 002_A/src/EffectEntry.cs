/*
 * Base class for a timed effect that moves through the ready, easeIn, keep, easeOut, hold and done
 * phases, each handled by an EffectState held in effectStates. The constructor converts the frame
 * counts with EffectService.ComputeFrames, subscribes to time-scale messages and builds the state
 * machine. UpdateFrame then advances that machine in fixed render-frame steps, calling the virtual
 * hooks (OnStart, Ease, Keep, Finish) that subclasses override. Finish detaches the listener and
 * broadcasts an EffectEntryRemoveMessage. EffectOption and its subclasses carry start, duration,
 * speed and time-scale settings, while EffectSource and EffectTarget pair an actor with a skill id
 * or with a position and height.
 */
using VALMEBEX.GameLogic.Logic;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class EffectEntry : IDisposable, IEquatable<EffectEntry>
{
	protected EffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
	{
		// These ids alone drive Equals, GetHashCode and both equality operators.
		entryId = EffectIdProvider.Instance.NextId();
		// Null arguments are replaced with defaults so later code can dereference source, target
		// and option. A default source has skillId -1, and a default option has start 0 and
		// duration -1.
		source = src ?? new EffectSource();
		target = tar ?? new EffectTarget();
		option = opt ?? new EffectOption();
		
		StartFrame = EffectService.ComputeFrames(option.StartFrameIn30FPS);
		// A non-negative option duration overrides the data's KeepFrame and forces a non-permanent
		// effect. For example, EffectOption(0) carries duration -1, so KeepFrame and permanent
		// come from ed.
		if (option.DurationFrameIn30FPS >= 0)
		{
			KeepFrame = EffectService.ComputeFrames(option.DurationFrameIn30FPS);
			permanent = false;
		}
		else
		{
			KeepFrame = EffectService.ComputeFrames(ed.KeepFrame);
			permanent = ed.Permanent;
		}
		HoldFrame = EffectService.ComputeFrames(ed.HoldFrame);
		easingFunc = EaseFunction.GetFunction(ed.EaseType);
		
		if (SourceActor != null)
		{
			// OnStart compares against this value to drop skillStart/areaStart effects whose
			// source switched animation during the start delay.
			initAnimation = SourceActor.CurrentAnimationName;
		}
		
		// Assigning through the property calls SetComponentSpeed only when the scale differs from
		// the field's initial 1.0.
		LocalTimeScale = option.TimeScale;
		MessagingSystem.Instance.AttachListener(typeof(TimeScaleChangedMessage), HandleTimeScaleChangedMessage);

		// This runs inside the base constructor, before the subclass constructor body, so an
		// override must use ed rather than data, whose backing field is not yet assigned.
		InitEffectStateMachine(ed);
	}

	~EffectEntry()
	{
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Only the explicit Dispose path detaches the message listener, but both paths drop the
	/// source, target and option references.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (disposing) 
		{
			MessagingSystem.Instance.DetachListener(typeof(TimeScaleChangedMessage), HandleTimeScaleChangedMessage);
		}

		source = null;
		target = null;
		option = null;
	}

	#region Events

	/// <summary>
	/// This is set by the constructor and by time-scale messages. The setter calls
	/// SetComponentSpeed only on an actual change.
	/// </summary>
	public float LocalTimeScale
	{
		get
		{
			return localTimeScale;
		}
		set
		{
			if (value != localTimeScale)
			{
				localTimeScale = value;
				SetComponentSpeed();
			}
		}
	}

	#endregion

	#region Common Props
	
	public EffectTypes EffectType
	{
		get { return data.EffectType; }
	}

	public int entryId
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Subclasses return their data cast to a specific type, which is null when the cast failed.
	/// CanStart checks for that null.
	/// </summary>
	protected abstract EffectData data
	{
		get;
	}
	#endregion

	#region State Props

	public EffectPhases Phase
	{
		get;
		set;
	}	

	public int StartFrame
	{
		get;
		protected set;
	}

	public int KeepFrame
	{
		get;
		protected set;
	}

	public int HoldFrame
	{
		get;
		protected set;
	}

	/// <summary>
	/// This holds the phase whose Enter last ran. Starting at none makes the first UpdateFrame step
	/// enter ready.
	/// </summary>
	protected EffectPhases previousState;
	protected EaseFunction.Func easingFunc;

	/// <summary>
	/// While true, KeepEffectState never leaves keep on its own.
	/// </summary>
	public bool permanent
	{
		get;
		set;
	}

	#endregion

	#region Actors
	
	protected EffectSource source;
	protected EffectTarget target;
	protected EffectOption option;
	/// <summary>
	/// Cancel sets this only while the entry is still in ready, and it makes CanStart return false.
	/// </summary>
	bool cancel = false;

	public HeroActor SourceActor
	{
		get { return (source != null) ? source.actor : null; }
	}

	public ActorBase TargetActor
	{
		get { return (target != null) ? target.actor : null; }
	}
	protected string initAnimation
	{
		get;
		set;
	}

	#endregion
	
	protected IDictionary<EffectPhases, EffectState> effectStates;

	/// <summary>
	/// This is 0 when Phase has no state object, as with none.
	/// </summary>
	protected int CurrentPhaseElapsed
	{
		get
		{
			EffectState eState = null;
			if (effectStates.TryGetValue(Phase, out eState))
			{
				return eState.ElapsedFrame;
			}
			return 0;
		}
	}

	protected int CurrentPhaseDuration
	{
		get
		{
			EffectState eState = null;
			if (effectStates.TryGetValue(Phase, out eState))
			{
				return eState.DurationFrame;
			}
			return 0;
		}
	}

	/// <summary>
	/// The property finds the first EffectComponent in the scene on first use and caches it.
	/// OnStart uses it to reserve the synced attribute effect.
	/// </summary>
	public EffectComponent TempEffect
	{
		get
		{
			if (effectComponent == null)
				effectComponent = GameObject.FindObjectOfType<EffectComponent>();

			return effectComponent;
		}
	}

	/// <summary>
	/// Phase none has no entry, so after DoneEffectState sets none, UpdateFrame finds no state and
	/// stops.
	/// </summary>
	protected virtual void InitEffectStateMachine(EffectData ed)
	{
		Phase = EffectPhases.ready;
		previousState = EffectPhases.none;
		
		effectStates = new Dictionary<EffectPhases, EffectState>();
		effectStates[EffectPhases.ready] = new ReadyEffectState(this);
		effectStates[EffectPhases.easeIn] = new EaseInEffectState(this, ed);
		effectStates[EffectPhases.keep] = new KeepEffectState(this, ed);
		effectStates[EffectPhases.easeOut] = new EaseOutEffectState(this, ed);
		effectStates[EffectPhases.hold] = new HoldEffectState(this);
		effectStates[EffectPhases.done] = new DoneEffectState(this);
	}

	public virtual void Init()
	{
	}
	
	public virtual bool CanStart()
	{
		if (data == null)
		{
			DebugTools.Log("EffectData is null");
			return false;
		}

		if (cancel)
			return false;

		return true;
	}

	/// <summary>
	/// A false result makes ReadyEffectState move the entry straight to done instead of easeIn.
	/// </summary>
	public virtual bool OnStart()
	{
		if (data.Prerequisite != null)
		{
			GameObject targetGameObject = (target.actor != null) ? target.actor.gameObject : null;

			string reason = null;
			if (false == data.Prerequisite.IsQualified(SourceActor, data, targetGameObject, out reason))
				return false;
		}

		//EffectTriggerTypes.passiveSkillTriggered 로 발동하는 스킬의 경우 스킬 쓰는 모션이 끝나고 발동되서는 안될떈(ex.통한의포효)
		//DontInitAnimationCancel를 체크해줌 
		if (false == data.DontInitAnimationCancel)
		{
			if(EffectTriggerTypes.skillStart == data.EffectTriggerType || EffectTriggerTypes.areaStart == data.EffectTriggerType)
			{
				if( source.actor != null && source.actor.CurrentAnimationName != initAnimation)
				{
					return false;
				}			  
			}
		}

		if( data.SyncAttribute )
		{
			// The attribute effect spans the whole raw lifetime. For example, keep 30, easeIn 5,
			// easeOut 5 and hold 10 give KeepFrame 50. These are the data's unconverted values.
			AttributeEffectData attrED = new AttributeEffectData();
			attrED.AttributeName       = data.SyncAttributeName;
			attrED.KeepFrame           = data.KeepFrame + data.EaseInFrame + data.EaseOutFrame + data.HoldFrame;
			
			TempEffect.ReserveEffect(attrED, source, target, 
				new BehaviorEffectOption(attrED.StartFrame, 1f, TimeManager.Instance.TimeScale));
		}

		return true;
	}
	
	public virtual void EaseInBegin()
	{
	}

	public virtual void Ease(bool isEaseIn, int frames, int totalFrames, float interpolationFactor)
	{
	}

	public virtual void EaseInEnd()
	{
	}

	public virtual void Keep(int frames, int totalFrames, float interpolationFactor)
	{
	}

	public virtual void EaseOutBegin()
	{
	}

	public virtual void EaseOutEnd()
	{
	}

	/// <summary>
	/// This runs from DoneEffectState.Leave once the phase machine reaches none.
	/// </summary>
	public virtual void Finish()
	{
		MessagingSystem.Instance.DetachListener(typeof(TimeScaleChangedMessage), HandleTimeScaleChangedMessage);

		MessagingSystem.Instance.TriggerMessage(new EffectEntryRemoveMessage(this));
	}
	
	public virtual void Stop()
	{
		Finish();
		Phase = EffectPhases.done;
	}
	
	/// <summary>
	/// The value is (frames + factor) / total, clamped to 0..1. For example, frame 3 of 4 gives
	/// 0.75, which ease-out flips to 0.25 before easing. A total of 0 returns 1 without calling the
	/// easing function.
	/// </summary>
	protected float GetEaseValue(bool isEaseIn, int frames, int totalFrames, float interpolationFactor)
	{
		if (totalFrames == 0)
		{
			return 1f;
		}

		float easeValue = (frames + interpolationFactor) / totalFrames;
		easeValue = Mathf.Clamp(easeValue, 0f, 1f);

		return easingFunc(isEaseIn ? easeValue : 1f - easeValue, data.EasingCurve);
	}

	/// <summary>
	/// Subclasses such as ConditionEffectEntry use this to decide whether the effect acts on the
	/// target actor or the source actor.
	/// </summary>
	protected bool IsTargetEffect()
	{
		return data.IsPassiveTriggeredEffect()
			|| data.EffectTriggerType == EffectTriggerTypes.areaHit
			|| data.EffectTriggerType == EffectTriggerTypes.projectileHit;
	}

	/// <summary>
	/// Scaled time accumulates, and each loop pass consumes one fixed step. With step s and 2.5s
	/// accumulated, two updates run and 0.5s carries over. The strict comparison means exactly one
	/// step's worth waits for more time.
	/// </summary>
	public void UpdateFrame(float deltaTime)
	{
		elapsedTime += deltaTime * LocalTimeScale;

		while (elapsedTime > GlobalConstants.RenderSecondPerFrame)
		{
			EffectState eState = null;

			// Enter runs once per phase change, in the same step and before that phase's first
			// Update.
			if (previousState != Phase)
			{
				if (effectStates.TryGetValue(Phase, out eState))
				{
					eState.Enter();
				}
				previousState = Phase;
			}

			// When the phase is unchanged, eState is still null here and is looked up directly.
			if (eState == null)
			{
				effectStates.TryGetValue(Phase, out eState);
			}

			// A phase with no state, which is none after done, ends the loop and leaves the
			// remaining time unconsumed.
			if (eState == null)
				return;

			eState.Update();

			// Leave runs in the step where Update changed Phase, and the next state's Enter
			// follows on the next loop pass.
			if (previousState != Phase && eState != null)
			{
				eState.Leave();
			}

			elapsedTime -= GlobalConstants.RenderSecondPerFrame;	
		}
	}
	
	public bool IsSourceActor(EntityId eid)
	{
		return source.actor != null && source.actor.EntityId == eid;
	}

	public bool IsSourceActorAndSkill(EntityId eid, int skillId)
	{
		return IsSourceActor(eid) && source.skillId == skillId;
	}
	
	public bool IsTargetObject(GameObject go)
	{
		return target.actor != null && target.actor.gameObject == go;
	}

    /// <summary>
    /// Before start this only marks the entry so CanStart fails. After start, only Cancellable data
    /// jumps to easeOut, and anything else keeps running.
    /// </summary>
    public void Cancel()
    {
		if (EffectPhases.ready == Phase)
		{
			cancel = true;
		}
		else if (data.Cancellable)
		{
	        Phase = EffectPhases.easeOut;
		}
    }

	/// <summary>
	/// Unity's overloaded null comparison on gameObject also reports destroyed objects as null.
	/// </summary>
	protected bool IsSourceActorNull()
	{
		return source == null || source.actor == null || source.actor.gameObject == null;
	}

	protected bool IsTargetActorNull()
	{
		return target == null || target.actor == null || target.actor.gameObject == null;
	}

	protected virtual void SetComponentSpeed()
	{
	}

	/// <summary>
	/// This returns true only when the message really is a TimeScaleChangedMessage.
	/// </summary>
	bool HandleTimeScaleChangedMessage(BaseMessage msg)
	{
		TimeScaleChangedMessage recv = msg as TimeScaleChangedMessage;
		if (recv != null)
		{
			LocalTimeScale = recv.TimeScale;
			return true;
		}

		return false;
	}

	/// <summary>
	/// The entry closes when the requested level is at least the level set in its data.
	/// </summary>
	public bool WillClose(EffectClosingLevel closingLevel)
	{
		return closingLevel >= data.ClosingLevel;
	}

	public override bool Equals(object obj)
	{
		EffectEntry effectEntry = obj as EffectEntry;
		if (effectEntry != null)
			return Equals(effectEntry);
		
		return false;
	}

	public override int GetHashCode()
	{
		return entryId.GetHashCode();
	}

	public bool Equals(EffectEntry other)
	{
		// If parameter is null return false.
		if (object.ReferenceEquals(other, null))
		{
			return false;
		}

		// Return true if the fields match:
		return entryId == other.entryId;
	}

	public static bool operator ==(EffectEntry lhs, EffectEntry rhs)
	{
		// If both are null, or both are same instance, return true.
		if (object.ReferenceEquals(lhs, rhs))
		{
			return true;
		}

		// If one is null, but not both, return false.
		if (object.ReferenceEquals(lhs, null) || object.ReferenceEquals(rhs, null))
		{
			return false;
		}

		// Return true if the fields match:
		return lhs.Equals(rhs);
	}

	public static bool operator !=(EffectEntry lhs, EffectEntry rhs)
	{
		// If both are null, or both are same instance, return false.
		if (object.ReferenceEquals(lhs, rhs))
		{
			return false;
		}

		// If one is null, but not both, return true.
		if (object.ReferenceEquals(lhs, null) || object.ReferenceEquals(rhs, null))
		{
			return true;
		}

		// Return false if the fields match:
		return !lhs.Equals(rhs);
	}

	#region Member Variables

	float localTimeScale = 1.0f;

	float elapsedTime;
	EffectComponent effectComponent;

	#endregion
}

public class EffectOption
{
	/// <summary>
	/// Duration -1 means the EffectEntry constructor takes KeepFrame and permanent from the effect
	/// data.
	/// </summary>
	public EffectOption()
		: this(0, -1, 1f)
	{
	}
	
	public EffectOption(int startFrame)
		: this(startFrame, -1, 1f) 
	{
	}
	
	protected EffectOption(int startFrame, int durationFrame)
		: this(startFrame, durationFrame, 1f)
	{
	}
	
	public EffectOption(int startFrame, int durationFrame, float scale)
	{
		StartFrameIn30FPS = startFrame;
		DurationFrameIn30FPS = durationFrame;
		Scale = scale;
		BehaviorSpeedRate = 1;
		TimeScale = 1;
	}
	public int StartFrameIn30FPS
	{
		get;
		protected set;
	}
	public int DurationFrameIn30FPS
	{
		get;
		protected set;
	}
	public float Scale
	{
		get;
		protected set;
	}
	public float BehaviorSpeedRate
	{
		get;
		protected set;
	}
	public float TimeScale
	{
		get;
		set;
	}
}
public class BehaviorEffectOption : EffectOption
{
	public BehaviorEffectOption(int startFrame, float speedRate, float timeScale)
		: base(startFrame)
	{
		BehaviorSpeedRate = speedRate;
		TimeScale = timeScale;
	}
	
	public BehaviorEffectOption(int startDelayFrame, int duration, float speedRate, float timeScale)
		: base(startDelayFrame, duration)
	{
		BehaviorSpeedRate = speedRate;
		TimeScale = timeScale;
	}
}

public class AirbornEffectOption : EffectOption
{
	public AirbornEffectOption(float speedRate, float timeScale)
	{
		BehaviorSpeedRate = speedRate;
		TimeScale = timeScale;
	}
}

public class ProjectileEffectOption : EffectOption
{
	public ProjectileEffectOption(int startFrame, int durationFrame)
		: base(startFrame, durationFrame, 1f) 
	{
		
	}
	
	/// <summary>
	/// This calls the parameterless base constructor, so a null ed leaves start 0 and duration -1.
	/// A non-null ed copies its raw KeepFrame as the duration, and a non-negative value then forces
	/// a non-permanent effect.
	/// </summary>
	public ProjectileEffectOption(EffectData ed, ProjectileBaseEffectData proj, float speed, float localTimeScale)
	{
		if( ed != null )
		{
			StartFrameIn30FPS   = ed.StartFrame;
			DurationFrameIn30FPS= ed.KeepFrame;
		}

		BehaviorSpeedRate = speed;
		TimeScale = localTimeScale;

		if( proj != null )
		{
			ForwardSpeed        = proj.Speed;
			ReturnSpeed         = proj.ReturnSpeed;
			WaitFrameIn30FPS    = proj.StayFrame;
		}
	}

	public float ForwardSpeed
	{
		get;
		set;
	}
	
	public float ReturnSpeed
	{
		get;
		set;
	}
	
	public int WaitFrameIn30FPS
	{
		get;
		set;
	}
}
		
		
public class EffectSource
{
	public EffectSource()
		: this(null, -1)
	{ }
	public EffectSource(HeroActor actor)
		: this(actor, -1)
	{ }
	public EffectSource(HeroActor actor, int skillId)
	{
		this.actor = actor;
		this.skillId = skillId;
	}
	
	/// <summary>
	/// This uses Unity's null check on gameObject, so a destroyed actor also counts as invalid.
	/// </summary>
	public static bool IsValid(EffectSource effectSource)
	{
		return effectSource != null && effectSource.actor != null && effectSource.actor.gameObject != null;
	}
	
	public HeroActor actor
	{ 
		get; 
		private set;
	}
	public int skillId
	{ 
		get; 
		private set;
	}
}

public class EffectTarget
{
	public EffectTarget()
		: this(null, Vector3.zero, 1f)
	{ }
	public EffectTarget(ActorBase actor)
		: this(actor, Vector3.zero, 1f)
	{ }
	public EffectTarget(ActorBase actor, Vector3 pos)
		: this(actor, pos, 1f)
	{ }
	public EffectTarget(ActorBase actor, Vector3 pos, float height)
	{
		this.actor = actor;
		this.pos = pos;
		this.height = height;
	}
	
	public ActorBase actor
	{ 
		get; 
		private set; 
	}
	
	public Vector3 pos
	{ 
		get; 
		private set; 
	}
	public float height
	{ 
		get; 
		private set; 
	}
}
