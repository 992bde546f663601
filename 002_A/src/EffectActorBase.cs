/*
 * Advances an effect actor's phase state machine at a fixed render frame rate and answers queries
 * about its source and target. UpdateFrame accumulates scaled time and runs one state tick per
 * whole render frame. It calls Enter when the phase has changed since the last tick and Leave when
 * a tick changes it. GetEaseValue maps a frame position within a phase to an eased value.
 */
using UnityEngine;
using VALMEBEX.Core.Diagnostics;

public abstract partial class EffectActorBase : ActorBase
{
    private float elapsedTime = 0;

    protected float GetEaseValue(bool isEaseIn, int frames, int totalFrames, float interpolationFactor)
    {
        // A zero-length phase yields 1 at once instead of dividing by zero.
        if (totalFrames == 0)
        {
            return 1f;
        }

        // Example: frame 3 of 10 with factor 0 gives 0.3. Ease-out passes 0.7, so its input falls
        // as frames rise.
        float val = (frames + interpolationFactor) / totalFrames;
        return easingFunc(isEaseIn ? val : (1f - val), data.EasingCurve);
    }

    protected bool IsTargetEffect()
    {
        return data.IsPassiveTriggeredEffect() || data.EffectTriggerType == EffectTriggerTypes.areaHit
            || data.EffectTriggerType == EffectTriggerTypes.projectileHit;
    }

    public virtual void UpdateFrame(float deltaTime)
    {
        // A LocalTimeScale of 0 freezes the effect. Time left over below one frame carries into
        // the next call.
        elapsedTime += deltaTime * LocalTimeScale;

        // A long delta runs several ticks in one call. Exactly one frame's worth of time waits,
        // because the comparison is strict.
        while (elapsedTime > GlobalConstants.RenderSecondPerFrame)
        {
            EffectActorState state = null;

            if (previousState != Phase && EffectActorStates.TryGetValue(Phase, out state))
            {
                state.Enter();
            }

            // When Phase did not change, the lookup above was skipped by the short-circuit, so the
            // state is fetched here.
            if (state == null)
            {
                EffectActorStates.TryGetValue(Phase, out state);
            }

            if (state == null)
            {
                // A phase with no table entry stops processing and keeps the accumulated time.
                return;
            }

            previousState = Phase;

            state.Update();

            // Leave runs on the old state right after the tick that changed Phase; the next pass
            // of the loop enters the new state.
            if (previousState != Phase && state != null)
            {
                state.Leave();
            }

            elapsedTime -= GlobalConstants.RenderSecondPerFrame;
        }
    }

    public bool IsSourceActor(VALMEBEX.GameLogic.Logic.EntityId eid)
    {
        return SourceActor != null && SourceActor.EntityId == eid;
    }

    public bool IsSourceActorAndSkill(VALMEBEX.GameLogic.Logic.EntityId eid, int skillId)
    {
        return IsSourceActor(eid) && source.skillId == skillId;
    }

    public bool IsTargetObject( GameObject go)
    {
        return TargetActor != null && TargetActor.gameObject == go;
    }
    protected bool IsValidTargetActor()
    {
        return target != null && target.actor != null && target.actor.gameObject != null;
    }

}
