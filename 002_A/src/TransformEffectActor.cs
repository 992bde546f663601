/*
 * Base for effect actors driving child particle systems, trails, Animators and Animations. Awake
 * caches those components, including each particle system's start size as first found. Playback
 * speed for each component is its per-name rate times ActorSpeed and LocalTimeScale. Finish either
 * sends the remove message at once or first flips trail times across two fixed updates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class TransformEffectActor : EffectActorBase
{
    /// <summary>
    /// Keyed by GameObject name, so children with the same name share one entry. It is filled only
    /// by CacheSpeed, and the playback-speed setters index it directly, so Dictionary's indexer
    /// throws KeyNotFoundException for any name without an entry.
    /// </summary>
    private readonly Dictionary<string, float> componentSpeedTable;

    /// <summary>
    /// Start size per particle system as first cached; subclasses rescale from these so sizes do
    /// not compound.
    /// </summary>
    protected Dictionary<ParticleSystem, float> particleInitialSettings;
    protected List<TrailRenderer> trailRenderers;
    protected List<Animator> animators;
    protected List<Animation> animations;

    string trailTargetId = string.Empty;

    private TransformEffectData transformED;

    protected TransformEffectActor()
    {
        componentSpeedTable = new Dictionary<string, float>(1);
    }

    private void Awake()
    {
        CacheComponents();

        MessagingSystem.Instance.AttachListener(typeof(TimeScaleChangedMessage), this.HandleTimeScaleChangedMessage);
    }

    private void CacheComponents()
    {
        // The null check and ContainsKey keep entries from an earlier run, so a cached start size
        // is never overwritten.
        if (this.particleInitialSettings == null)
            this.particleInitialSettings = new Dictionary<ParticleSystem, float>();

        ParticleSystem[] particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();

        for (int i = 0; i < particleSystems.Length; i++)
        {
            if (!particleInitialSettings.ContainsKey(particleSystems[i]))
                particleInitialSettings[particleSystems[i]] = particleSystems[i].startSize;
        }

        //Import_TrailEffect
        TrailRenderer[] trails = gameObject.GetComponentsInChildren<TrailRenderer>();
        // The lists stay null when no component is found, and the speed setters check for that.
        if (trails != null && trails.Length > 0)
        {
            this.trailRenderers = new List<TrailRenderer>(trails);
        }

        Animator[] animators = gameObject.GetComponentsInChildren<Animator>();
        if (animators != null && animators.Length > 0)
        {
            this.animators = new List<Animator>(animators);
        }

        Animation[] animations = gameObject.GetComponentsInChildren<Animation>();
        if (animations != null && animations.Length > 0)
        {
            this.animations = new List<Animation>(animations);
        }
    }

    protected override void SetComponentSpeed()
    {
        SetAnimationPlaybackSpeed();
        SetAnimatorPlaybackSpeed();
        SetParticlePlaybackSpeed();
    }

    private void SetAnimationPlaybackSpeed()
    {
        if (animations != null)
        {
            foreach (var animation in animations)
            {
                // Example: rate 0.5, ActorSpeed 2 and LocalTimeScale 1 give speed 1.
                var speed = (componentSpeedTable[animation.gameObject.name]) * ActorSpeed;
                speed *= LocalTimeScale;

                foreach (AnimationState item in animation)
                {
                    // Writes only on change, which avoids resetting an equal value.
                    if (item.speed != speed)
                        item.speed = speed;
                }
            }
        }
    }

    private void SetAnimatorPlaybackSpeed()
    {
        if (animators != null)
        {
            foreach (var animator in animators)
            {
                if (animator != null)
                {
                    var speed = (componentSpeedTable[animator.gameObject.name]) * ActorSpeed;
                    speed *= LocalTimeScale;

                    if (animator.speed != speed)
                        animator.speed = speed;
                }
            }
        }
    }

    private void SetParticlePlaybackSpeed()
    {
        // Assumes the dictionary exists, which holds after Awake has run CacheComponents.
        if (particleInitialSettings.Count > 0)
        {
            foreach (KeyValuePair<ParticleSystem, float> item in particleInitialSettings)
            {
                if (item.Key != null)
                {
                    var speed = (componentSpeedTable[item.Key.gameObject.name]) * ActorSpeed;
                    speed *= LocalTimeScale;

                    if (item.Key.playbackSpeed != speed)
                        item.Key.playbackSpeed = speed;
                }
            }
        }
    }

    public override void Init(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
    {
        base.Init(ed, src, tar, opt);

        // A rate of exactly 1 skips filling the speed table.
        if (opt.BehaviorSpeedRate != 1f)
            this.CacheSpeed(opt.BehaviorSpeedRate);

        this.transformED = ed as TransformEffectData;
    }

    public override bool OnStart()
    {
        if (!base.OnStart()) return false;
        if (this.transformED == null) return false;

        return true;
    }

    public override void EaseOutEnd()
    {
        if (this.transformED == null) return;

        // When ParticlesLoopOffWhenHold is set, every cached particle system is stopped at the end
        // of the ease-out.
        if (null != this.gameObject && this.transformED.ParticlesLoopOffWhenHold)
        {
            foreach (var item in particleInitialSettings.Keys)
            {
                item.Stop();
            }
        }
    }

    public override void Finish()
    {
        //Import_TrailEffect
        if (this.trailRenderers != null && this.trailRenderers.Count > 0)
        {
            // Coroutines need an active, enabled object, so an inactive one is removed at once.
            if (this.isActiveAndEnabled)
                StartCoroutine(ProcessFinish());
            else
                MessagingSystem.Instance.TriggerMessage(new EffectActorRemoveMessage(this));
        }
        else
            MessagingSystem.Instance.TriggerMessage(new EffectActorRemoveMessage(this));
    }

    private void CacheSpeed(float speed)
    {
        if (animations != null)
        {
            foreach (var animation in animations)
            {
                componentSpeedTable[animation.gameObject.name] = speed;
            }
        }
        if (particleInitialSettings.Count > 0)
        {
            foreach (KeyValuePair<ParticleSystem, float> item in particleInitialSettings)
            {
                if (item.Key != null)
                {
                    componentSpeedTable[item.Key.gameObject.name] = speed;
                }
            }
        }
        if (animators != null)
        {
            foreach (var animator in animators)
            {
                if (animator != null)
                {
                    componentSpeedTable[animator.gameObject.name] = speed;
                }
            }
        }
    }

    //Import_TrailEffect
    IEnumerator ProcessFinish()
    {
        // Negating the trail times twice restores the original values. Between the two flips the
        // times are negative for one fixed update, and the remove message goes out only after the
        // second wait.
        if (this.trailRenderers != null)
            ToggleTrailRendererTimeValue();

        yield return new WaitForFixedUpdate();

        if (this.trailRenderers != null)
            ToggleTrailRendererTimeValue();

        yield return new WaitForFixedUpdate();

        MessagingSystem.Instance.TriggerMessage(new EffectActorRemoveMessage(this));
    }

    private void ToggleTrailRendererTimeValue()
    {
        for (int i = 0; i < this.trailRenderers.Count; i++)
        {
            // The sign flips each call, so an even number of calls leaves the time unchanged.
            this.trailRenderers[i].time = -this.trailRenderers[i].time;
        }
    }
}
