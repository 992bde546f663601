/*
 * An effect entry whose ready phase starts an extra animation on the source actor when it is
 * entered. The animation is either queued behind the current one or played at once, and the
 * standard phase sequence then follows. InitEffectStateMachine is overridden to swap in that ready
 * state. It uses its ed parameter because it runs from the base constructor before exED is
 * assigned.
 */
using System.Collections.Generic;

internal class ExtraAnimationReadyEffectState
	: ReadyEffectState
{
	string extraAnimationName = string.Empty;
	bool waitForCurrentAnimation = true;

	public ExtraAnimationReadyEffectState(EffectEntry actorBase, ExtraAnimationEffectData data)
		: base(actorBase)
	{
		waitForCurrentAnimation = data.WaitForCurrentAnimation;
		extraAnimationName = data.ExtraAnimationName;
	}

	/// <summary>
	/// Enter runs on the first UpdateFrame step, so the animation starts before the StartFrame
	/// delay counts down. An empty name plays nothing.
	/// </summary>
	public override void Enter()
	{
		if (waitForCurrentAnimation)
		{
			if (!string.IsNullOrEmpty(extraAnimationName))
			{
				EffectActor.SourceActor.PlayQueuedAnimation(extraAnimationName);
			}
		}
		else
		{
			if (!string.IsNullOrEmpty(extraAnimationName))
			{
				EffectActor.SourceActor.PlayAnimation(extraAnimationName);
			}
		}
	}
}

public class ExtraAnimationEffectEntry : EffectEntry
{
	ExtraAnimationEffectData exED;
	
	public ExtraAnimationEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
		: base(ed, src, tar, opt)
	{
		exED = ed as ExtraAnimationEffectData;
	}

	protected override EffectData data
	{ 
		get
		{
			return exED;
		}
	}

	protected override void InitEffectStateMachine(EffectData ed)
	{
			Phase = EffectPhases.ready;
			previousState = EffectPhases.none;

			effectStates = new Dictionary<EffectPhases, EffectState>();
			effectStates[EffectPhases.ready] = new ExtraAnimationReadyEffectState(this, ed as ExtraAnimationEffectData);
			effectStates[EffectPhases.easeIn] = new EaseInEffectState(this, ed);
			effectStates[EffectPhases.keep] = new KeepEffectState(this, ed);
			effectStates[EffectPhases.easeOut] = new EaseOutEffectState(this, ed);
			effectStates[EffectPhases.hold] = new HoldEffectState(this);
			effectStates[EffectPhases.done] = new DoneEffectState(this);
	}
}
