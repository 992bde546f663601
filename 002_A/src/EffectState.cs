/*
 * Phase objects for EffectEntry's state machine. Each state counts ElapsedFrame against
 * DurationFrame and, when finished, sets the entry's Phase to the next phase.
 * EffectEntry.UpdateFrame sees that change and calls Leave on this state and Enter on the next.
 * The normal order is ready, easeIn, keep, easeOut, hold, done, none, and ready jumps to done when
 * OnStart fails. Leave resets ElapsedFrame so a state can be entered again from zero.
 */
using UnityEngine;

public abstract class EffectState
{
	int durationFrame;
	int elapsedFrame;

	public abstract void Update();

	public EffectState(EffectEntry actorBase)
	{
		EffectActor = actorBase;
	}

	public EffectEntry EffectActor
	{ 
		get; 
		private set; 
	}

	public int DurationFrame
	{
		get { return durationFrame; }
		set { durationFrame = value; }
	}

	public int ElapsedFrame
	{
		get { return elapsedFrame; }
		set { elapsedFrame = value; }
	}

	public virtual void Enter()
	{
	}

	public virtual void Leave()
	{
		ElapsedFrame = 0;
	}
}

class ReadyEffectState : EffectState
{
	public ReadyEffectState(EffectEntry actorBase)
		: base(actorBase)
	{
		ElapsedFrame = 0;
		// OnStart runs on update StartFrame+1. With StartFrame 3, three updates count 1..3 and the
		// fourth starts the effect.
		DurationFrame = actorBase.StartFrame;
	}

	public override void Update()
	{
		if (ElapsedFrame < DurationFrame)
		{
			++ElapsedFrame;
			return;
		}

		StartEffect();
	}

	void StartEffect()
	{
		if (EffectActor.OnStart())
		{
			EffectActor.Phase = EffectPhases.easeIn;
		}
		else
		{
			EffectActor.Phase = EffectPhases.done;
		}
	}
}

class EaseInEffectState : EffectState
{
	public EaseInEffectState(EffectEntry actorBase, EffectData ed)
		: base(actorBase)
	{
		DurationFrame = EffectService.ComputeFrames(ed.EaseInFrame);
		ElapsedFrame = 0;
	}

	public override void Enter()
	{
		EffectActor.EaseInBegin();
	}

	public override void Update()
	{
		if (ElapsedFrame < DurationFrame)
		{
			// Ease receives frames 0..Duration-1. With Duration 4 the values are 0, 0.25, 0.5 and
			// 0.75, and Leave supplies the final 1. With Duration 0 the state goes straight to
			// keep.
			EffectActor.Ease(true, ElapsedFrame, DurationFrame, 0f);
			++ElapsedFrame;
			return;
		}

		EffectActor.Phase = EffectPhases.keep;
	}

	public override void Leave()
	{
		// Passing 1 of 1 forces the fully eased-in value before EaseInEnd.
		EffectActor.Ease(true, 1, 1, 0f);
		EffectActor.EaseInEnd();
		base.Leave();
	}
}

class KeepEffectState : EffectState
{
	string currentAnimation;
	int currentAnimationCounter;

	public KeepEffectState(EffectEntry actorBase, EffectData ed)
		: base(actorBase)
	{
		ElapsedFrame = 0;
		// For animation-linked data, the source's animation is captured when the state machine is
		// built, inside the entry's constructor.
		DurationFrame = actorBase.KeepFrame;
		currentAnimation = string.Empty;
		currentAnimationCounter = 1;

		if (ed.IsAnimationLinked && actorBase.SourceActor != null)
		{
			currentAnimation = actorBase.SourceActor.CurrentAnimationName;
			currentAnimationCounter = ed.CurrentAnimationCounter;
		}
	}

	public override void Update()
	{
		// A permanent effect keeps calling Keep with an ever-growing ElapsedFrame and never leaves
		// keep from here.
		if (EffectActor.permanent)
		{
			EffectActor.Keep(ElapsedFrame, DurationFrame, 0f);
			++ElapsedFrame;
			return;
		}

		// In the animation-linked branch DurationFrame is ignored. Each animation change spends
		// one counter. With counter 1, the first change is followed and the second ends keep. With
		// counter 0, the first change ends it.
		if (false == string.IsNullOrEmpty(currentAnimation) && EffectActor.SourceActor != null)
		{
			if (currentAnimation != EffectActor.SourceActor.CurrentAnimationName)
			{
				if (--currentAnimationCounter >= 0)
				{
					currentAnimation = EffectActor.SourceActor.CurrentAnimationName;
				}
			}

			if (currentAnimation == EffectActor.SourceActor.CurrentAnimationName)
			{
				EffectActor.Keep(ElapsedFrame, DurationFrame, 0f);
				++ElapsedFrame;
				return;
			}
			else				
			{
				EffectActor.Phase = EffectPhases.easeOut;
			}
		}
		else
		{
			if (ElapsedFrame < DurationFrame)
			{
				EffectActor.Keep(ElapsedFrame, DurationFrame, 0f);
				++ElapsedFrame;
				return;
			}

			EffectActor.Phase = EffectPhases.easeOut;
		}
	}
}

class EaseOutEffectState : EffectState
{
	public EaseOutEffectState(EffectEntry actorBase, EffectData ed)
		: base(actorBase)
	{
		DurationFrame = EffectService.ComputeFrames(ed.EaseOutFrame);
		ElapsedFrame = 0;
	}

	public override void Enter()
	{
		EffectActor.EaseOutBegin();
	}

	public override void Update()
	{
		if (ElapsedFrame < DurationFrame)
		{
			EffectActor.Ease(false, ElapsedFrame, DurationFrame, 0f);
			++ElapsedFrame;
			return;
		}

		EffectActor.Phase = EffectPhases.hold;
	}

	public override void Leave()
	{
		// Here GetEaseValue(false, 1, 1) yields 1, which ease-out flips to 0 before easing.
		EffectActor.Ease(false, 1, 1, 0f);
		EffectActor.EaseOutEnd();
		base.Leave();
	}
}

class HoldEffectState : EffectState
{
	public HoldEffectState(EffectEntry actorBase)
		: base(actorBase)
	{
		// As with ready, the move to done happens on update HoldFrame+1.
		DurationFrame = actorBase.HoldFrame;
		ElapsedFrame = 0;
	}

	public override void Update()
	{
		if (ElapsedFrame < DurationFrame)
		{
			++ElapsedFrame;
			return;
		}

		EffectActor.Phase = EffectPhases.done;
	}
}

class DoneEffectState : EffectState
{
	public DoneEffectState(EffectEntry actorBase)
		: base(actorBase)
	{
	}

	public override void Update()
	{
		// Setting none makes UpdateFrame call Leave, and with it Finish, in the same step. The
		// loop then stops because none has no state.
		EffectActor.Phase = EffectPhases.none;
	}

	public override void Leave()
	{
		EffectActor.Finish();
	}
}
