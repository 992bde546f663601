/*
 * Implements the per-phase states of an effect actor: ready, ease-in, keep, ease-out, hold and
 * done. Every state but done counts frames and sets the owner's Phase to move on. Frame lengths
 * are fixed in the constructors from the effect data or from counts the owner computed in Init. A
 * timed phase spends one tick per frame until ElapsedFrame reaches DurationFrame and uses one more
 * tick to switch Phase, after which UpdateFrame calls Leave, which resets the counter. Hold either
 * ends in done, which calls Finish, or, for looping effects, hides the object and restarts at
 * ready.
 */
using UnityEngine;


public abstract class EffectActorState
{
    public EffectActorState(EffectActorBase actorBase)
    {
        EffectActor = actorBase;
    }

    public EffectActorBase EffectActor
    {
        get;
        private set;
    }

    public int DurationFrame
    {
        get;
        set;
    }

    public int ElapsedFrame
    {
        get;
        set;
    }

    public virtual void Enter()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void Leave()
    {
        // Resetting here lets a looping effect run each phase again from frame 0; overrides call
        // base.Leave to keep this.
        ElapsedFrame = 0;
    }
}

class ReadyEffectActorState : EffectActorState
{
    public ReadyEffectActorState(EffectActorBase actorBase, EffectData ed)
        : base(actorBase)
    {
        ElapsedFrame = 0;
        // Waits StartFrame ticks and starts on the next one, e.g. StartFrame 5 starts on the sixth
        // tick.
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

    void StartEffect()
    {
        // A rejected OnStart goes straight to done, so this path does not activate the object.
        if (EffectActor.OnStart())
        {
            if( EffectActor.gameObject != null)
            {
                // The object is shown only once the effect starts; the hold state hides it again
                // between loops.
                EffectActor.gameObject.SetActive(true);
            }

            EffectActor.Phase = EffectPhases.easeIn;
        }
        else
        {
            EffectActor.Phase = EffectPhases.done;
        }
    }

}



class EaseInEffectActorState : EffectActorState
{
    public EaseInEffectActorState(EffectActorBase actorBase, EffectData ed)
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
            // Passes frame indices from 0 to DurationFrame-1. With DurationFrame 0, Ease is not
            // called here and the first tick moves to keep.
            EffectActor.Ease(true, ElapsedFrame, DurationFrame,0);
            ElapsedFrame++;
        }
        else
        {
            EffectActor.Phase = EffectPhases.keep;
        }
    }

    public override void Leave()
    {
        // Frame 1 of 1 gives GetEaseValue an input of 1, so the final eased-in value is applied
        // even when the phase had zero frames.
        EffectActor.Ease(true, 1, 1, 0.0f);
        EffectActor.EaseInEnd();
        base.Leave();
    }
}

class KeepEffectActorState : EffectActorState
{
    bool isPermanent;

    string currentAnimation;

    /// <summary>
    /// Number of source clip changes the effect follows before ending; it stays 1 when the effect
    /// is not linked.
    /// </summary>
    int currentAnimationCounter;

    public KeepEffectActorState(EffectActorBase actorBase, EffectData ed)
        : base(actorBase)
    {
        isPermanent = actorBase.permanent;
        ElapsedFrame = 0;
        DurationFrame = actorBase.KeepFrame;

        currentAnimation = string.Empty;
        currentAnimationCounter = 1;
        if (ed.IsAnimationLinked && actorBase.SourceActor != null)
        {
            // Linking applies only if a source actor exists at construction; otherwise keep runs
            // by frame count.
            currentAnimation = actorBase.SourceActor.CurrentAnimationName;
            currentAnimationCounter = ed.CurrentAnimationCounter;
        }
    }

    public override void Update()
    {
        // A permanent effect calls Keep every tick and never leaves this phase by itself; only an
        // outside change of Phase, such as Stop, ends it.
        if (isPermanent)
        {
            EffectActor.Keep(ElapsedFrame, DurationFrame,0);
            ElapsedFrame++;
        }
        else
        {
            // Linked keep ignores DurationFrame and lasts as long as the source's clip. Without a
            // source actor it falls back to counting frames.
            if (!string.IsNullOrEmpty(currentAnimation) && EffectActor.SourceActor != null)
            {
                if (currentAnimation != EffectActor.SourceActor.CurrentAnimationName)
                {
                    // Example with counter 1: on the first clip change the effect follows the new
                    // clip and the counter drops to 0. On the next change the name is not updated,
                    // the names differ, and the phase moves to ease-out.
                    if (currentAnimationCounter > 0)
                    {
                        currentAnimation = EffectActor.SourceActor.CurrentAnimationName;
                    }
                    currentAnimationCounter--;
                }

                if (currentAnimation == EffectActor.SourceActor.CurrentAnimationName)
                {
                    EffectActor.Keep(ElapsedFrame, DurationFrame,0);
                    ElapsedFrame++;
                }
                else
                {
                    EffectActor.Phase = EffectPhases.easeOut;
                }
            }
            else
            {
                // Frame-count mode: Keep runs for DurationFrame ticks, then one more tick switches
                // to ease-out.
                if (ElapsedFrame < DurationFrame)
                {
                    EffectActor.Keep(ElapsedFrame, DurationFrame,0);
                    ElapsedFrame++;
                }
                else
                {
                    EffectActor.Phase = EffectPhases.easeOut;
                }
            }
        }
    }
}

class EaseOutEffectActorState : EffectActorState
{
    public EaseOutEffectActorState(EffectActorBase actorBase, EffectData ed)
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
            // isEaseIn false makes GetEaseValue feed the curve an input that falls from 1 as
            // frames rise.
            EffectActor.Ease(false, ElapsedFrame, DurationFrame,0);

            ElapsedFrame++;
        }
        else
        {
            EffectActor.Phase = EffectPhases.hold;
        }
    }

    public override void Leave()
    {
        // Frame 1 of 1 gives an input of 0 on leaving, so the effect ends at its fully eased-out
        // value.
        EffectActor.Ease(false, 1, 1, 0);
        EffectActor.EaseOutEnd();
        base.Leave();
    }
}

class HoldEffectActorState : EffectActorState
{
    public HoldEffectActorState(EffectActorBase actorBase)
        : base(actorBase)
    {
        DurationFrame = actorBase.HoldFrame;
        ElapsedFrame = 0;
    }

    public override void Update()
    {
        if (ElapsedFrame < DurationFrame)
        {
            ElapsedFrame++;
        }
        else
        {
            // Looping effects are hidden and return to ready, which waits StartFrame again and
            // reruns OnStart before showing the object.
            if (EffectActor.IsLooping)
            {
                EffectActor.gameObject.SetActive(false);
                EffectActor.Phase = EffectPhases.ready;
            }
            else
            {
                EffectActor.Phase = EffectPhases.done;
            }
        }
    }
}

class DoneEffectActorState : EffectActorState
{
    public DoneEffectActorState(EffectActorBase actorBase)
        : base(actorBase)
    {
    }

    public override void Enter()
    {
        // Finish runs when this state is entered. Update does nothing here, so the actor stays in
        // done on every later tick.
        EffectActor.Finish();
    }
}
