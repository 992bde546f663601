/*
 * Runs a timed effect through the phases ready, start, ease-in, keep, ease-out, hold and done,
 * calling a virtual hook at each step so subclasses only write their own values. A subclass calls
 * StartWorking with frame counts, which are turned into seconds, and Update then advances
 * phaseTime each frame and moves through as many phases as the elapsed time allows. Reaching done
 * calls OnStop, whose base version clears the state so IsWorking turns false. OnUpdate runs every
 * frame whether or not an effect is working.
 */
using UnityEngine;

namespace EffectSystem.CameraSystem
{
    public abstract class CameraEffectComponent : MonoBehaviour
    {
        protected static EaseFunction.Func linearFunc = EaseFunction.GetFunction(EaseTypes.Linear);
        public bool IsWorking { get; protected set; }
        /// <summary>
        /// Seconds spent in the current phase; the ready, ease-in, keep and hold transitions
        /// subtract the finished phase's length so any overshoot carries into the next phase.
        /// </summary>
        protected float phaseTime;
        private float startTime;
        private float easeOutDuration;
        private float easeInDuration;
        private float keepDuration;
        /// <summary>
        /// Stays at zero because StartWorking sets no other value, so the hold phase ends on the
        /// frame it begins.
        /// </summary>
        private float holdDuration;
        private EaseFunction.Func easingFunc;
        private AnimationCurve easingCurve;
        private EffectPhases phase;
        private bool ignoreTimeScale;
        public int entryId;
        protected void StopWorking()
        {
            phaseTime = 0f;
            IsWorking = false;
            phase = EffectPhases.done;
            entryId = 0;
        }
        protected void StartWorking(int entryId, int startFrame, int easeInFrame, int keepFrame, int easeOutFrame, EaseTypes easeType, AnimationCurve curve, bool ignoreTimeScale)
        {
            phaseTime = 0;
            IsWorking = true;
            this.entryId = entryId;
            // Frame counts pass through EffectService.ComputeFrames and are then scaled by the
            // seconds-per-frame constant, so every duration field holds seconds.
            startTime = GlobalConstants.RenderSecondPerFrame * EffectService.ComputeFrames(startFrame);
            easeInDuration = GlobalConstants.RenderSecondPerFrame * EffectService.ComputeFrames(easeInFrame);
            easeOutDuration = GlobalConstants.RenderSecondPerFrame * EffectService.ComputeFrames(easeOutFrame);
            keepDuration = GlobalConstants.RenderSecondPerFrame * EffectService.ComputeFrames(keepFrame);
            holdDuration = 0f;
            easingFunc = EaseFunction.GetFunction(easeType);
            easingCurve = curve;
            phase = EffectPhases.ready;
            this.ignoreTimeScale = ignoreTimeScale;
        }
        protected void StartWorking(int entryId, CameraEffectData ed)
        {
            // Uses a start frame count of zero; the ease type, curve and time-scale choice all
            // come from the effect data.
            StartWorking(entryId, 0, ed.EaseInFrame, ed.KeepFrame, ed.EaseOutFrame, ed.EaseType, ed.EasingCurve, ed.IgnoreTimeScale);
        }
        protected void StartWorking(int entryId, int startFrame, int easeInFrame, int keepFrame, int easeOutFrame, bool ignoreTimeScale)
        {
            // With a null curve, Update sends raw linear progress and never calls easingFunc, so
            // the ease type given here does not change the values.
            StartWorking(entryId, startFrame, easeInFrame, keepFrame, easeOutFrame, EaseTypes.Linear, null, ignoreTimeScale);
        }
        void Update()
        {
            if (IsWorking)
            {
                // Scaling by the game time scale lets effects slow down or pause with the game;
                // effects that ignore time scale keep real-time pace.
                this.phaseTime += Time.deltaTime * (ignoreTimeScale ? 1 : TimeManager.Instance.TimeScale);
                if (phase == EffectPhases.ready && phaseTime >= startTime)
                {
                    phase = EffectPhases.start;
                    phaseTime -= startTime;
                    OnStart();
                }
                // The phase checks are separate ifs rather than else-ifs, so a single Update can
                // cross several phases; an effect whose durations are all zero starts, finishes
                // and stops in one frame.
                if (phase == EffectPhases.start)
                {
                    OnEaseInBegin();
                    if (easeInDuration > 0)
                    {
                        OnEaseIn(0);
                    }
                    phase = EffectPhases.easeIn;
                }
                if (phase == EffectPhases.easeIn)
                {
                    // OnEaseIn(1) is sent on every exit from ease-in, so a subclass lands on its
                    // exact end value even when the frame overshot the duration.
                    if (phaseTime >= this.easeInDuration)
                    {
                        phase = EffectPhases.keep;
                        phaseTime -= easeInDuration;
                        OnEaseIn(1);
                        if (easeInDuration > 0)
                        {
                            OnEaseInEnd();
                        }
                    }
                    else
                    {
                        if (easeInDuration > 0)
                        {
                            // Example: with a 0.5 s ease-in and 0.2 s elapsed, t is 0.4, and it is
                            // passed through the curve when one is set.
                            float t = phaseTime / easeInDuration;
                            if (easingCurve != null)
                            {
                                OnEaseIn(easingFunc(t, easingCurve));
                            }
                            else
                            {
                                OnEaseIn(t);
                            }
                        }
                    }
                }
                if (phase == EffectPhases.keep)
                {
                    // When the ease-out has zero length, OnEaseOutBegin and the opening
                    // OnEaseOut(0) are skipped, but OnEaseOut(1) below still fires.
                    if (phaseTime >= keepDuration)
                    {
                        if (keepDuration > 0)
                        {
                            OnKeep(1);
                        }
                        if (easeOutDuration > 0)
                        {
                            OnEaseOutBegin();
                            OnEaseOut(0);
                        }
                        phase = EffectPhases.easeOut;
                        phaseTime -= keepDuration;
                    }
                    else
                    {
                        if (keepDuration > 0)
                        {
                            this.OnKeep(phaseTime / keepDuration);
                        }
                    }
                }
                if (phase == EffectPhases.easeOut)
                {
                    if (phaseTime >= easeOutDuration)
                    {
                        OnEaseOut(1);
                        if (easeOutDuration > 0)
                        {
                            OnEaseOutEnd();
                        }
                        phase = EffectPhases.hold;
                        OnHold();
                    }
                    else
                    {
                        if (easeOutDuration > 0)
                        {
                            float t = phaseTime / easeOutDuration;
                            if (easingCurve != null)
                            {
                                // The curve is applied mirrored: at t 0.25 the hook receives 1
                                // minus the eased value of 0.75, so the ease-out traces the
                                // ease-in shape backwards.
                                OnEaseOut(1f - easingFunc(1f - t, easingCurve));
                            }
                            else
                            {
                                OnEaseOut(t);
                            }
                        }
                    }
                }
                if (phase == EffectPhases.hold)
                {
                    if (phaseTime >= holdDuration)
                    {
                        phaseTime -= holdDuration;
                        phase = EffectPhases.done;
                    }
                }
                // Finishing goes through the overridable OnStop, so subclass cleanup runs both on
                // natural completion and on an outside call to Stop.
                if (phase == EffectPhases.done)
                {
                    OnStop();
                }
            }
            // Runs even when idle, after any phase hooks, for per-frame work a subclass always
            // needs.
            OnUpdate();
        }
        protected virtual void OnStart()
        {
        }
        protected virtual void OnEaseInBegin()
        {
        }
        protected virtual void OnEaseIn(float t)
        {
        }
        protected virtual void OnEaseInEnd()
        {
        }
        protected virtual void OnKeep(float t)
        {
        }
        protected virtual void OnEaseOutBegin()
        {
        }
        protected virtual void OnEaseOut(float t)
        {
        }
        protected virtual void OnEaseOutEnd()
        {
        }
        protected virtual void OnHold()
        {
        }
        /// <summary>
        /// Overrides must call this base version; if the state were not cleared, IsWorking would
        /// stay true with the phase at done, and Update would call OnStop again on every frame.
        /// </summary>
        protected virtual void OnStop()
        {
            StopWorking();
        }
        protected virtual void OnUpdate()
        {
        }
        public void Stop()
        {
            OnStop();
        }
    }
}
