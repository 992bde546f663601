/*
 * Plays and times a character's animation clips by owner@behaviour name on the Animation component
 * from ActorBase. The public play methods drop any owner the caller passes and rebuild the name
 * with AnimationOwnerName. The protected PlayAnimation then records the behaviour half, sets the
 * clip speed, and either crossfades or restarts the clip. Clip speed is a per-state factor stored
 * by SetAnimationSpeed or SetAllAnimationSpeed, defaulting to 1, and is multiplied by
 * LocalTimeScale when a clip is played or SetComponentSpeed runs. The actor also maps its 2D logic
 * placement onto the XZ plane.
 */
using UnityEngine;

public class CombatActor : ActorBase
{
    /// <summary>
    /// Speed factors keyed by AnimationState. A stored value takes effect only the next time
    /// SetPlaybackSpeed runs for that state.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<AnimationState, float> speedCache = new System.Collections.Generic.Dictionary<AnimationState, float>();

    private string animOwnerName = string.Empty;

    protected override void SetComponentSpeed()
    {
        SetPlaybackSpeed(CurrentAnimationState);
    }

    /// <summary>
    /// Behaviour half of the current clip name. Only PlayAnimation(string, bool) sets it, and only
    /// with a non-empty behaviour; PlayQueuedAnimation leaves it unchanged.
    /// </summary>
    private string behaviorName = string.Empty;

    public string AnimationOwnerName
    {
        get
        {
            return animOwnerName;
        }
        set
        {
            animOwnerName = value;
        }
    }

    protected string DefaultAnimationPrefix
    {
        get;
        set;
    }

    public string CurrentAnimationName
    {
        get
        {
            // Rebuilt on each read, so changing AnimationOwnerName changes this name even though
            // no new clip was played.
            return string.Format("{0}@{1}", AnimationOwnerName, behaviorName);
        }
    }

    protected AnimationState CurrentAnimationState
    {
        get
        {
            // Callers here check the returned state for null before using it.
            return AnimationComponent[CurrentAnimationName];
        }
    }

    public bool IsAnimationPlaying
    {
        get
        {
            return AnimationComponent != null && AnimationComponent.isPlaying;
        }
    }

    public bool IsIdleAnimationPlaying
    {
        get
        {
            // Substring test on the behaviour half, so any behaviour containing "idle" counts, not
            // only the exact name.
            return IsAnimationPlaying && behaviorName.Contains("idle");
        }
    }

    protected bool Paused
    {
        get;
        set;
    }

    public void PlayAnimation(string animName)
    {
        // Example: with owner "hero", both "other@move" and "move" play "hero@move"; only the text
        // after the first '@' is kept.
        if (animName.Contains("@"))
        {
            animName = animName.Substring(animName.IndexOf("@") + 1);
        }
        PlayAnimation(animOwnerName + "@" + animName, false);
    }

    public void PlayAnimationForce(string animName)
    {
        if (animName.Contains("@"))
        {
            animName = animName.Substring(animName.IndexOf("@") + 1);
        }
        // Same rebuilding as PlayAnimation, but forces a restart from the clip's start instead of
        // a crossfade.
        PlayAnimation(animOwnerName + "@" + animName, true);
    }

    public void PlayQueuedAnimation(string animName)
    {
        if (animName.Contains("@"))
        {
            animName = animName.Substring(animName.IndexOf("@") + 1);
        }
        // Queued clips skip SetPlaybackSpeed and leave behaviorName as it was, so
        // CurrentAnimationName still names the previously played clip.
        AnimationComponent.PlayQueued(animOwnerName + "@" + animName);
    }

    protected void PlayAnimation(string animName, bool forcePlayAnimation)
    {
        var behavior = AnimNameFactory.GetAnimationBehavior(animName);
        // A name with nothing after '@' plays nothing and leaves behaviorName unchanged.
        if( string.IsNullOrEmpty( behavior))
        {
            return ;
        }

        behaviorName = behavior;

        if (forcePlayAnimation)
        {
            SetPlaybackSpeed(animName);
            // Rewind before Play restarts the clip even when it is already playing.
            AnimationComponent.Rewind( animName);
            AnimationComponent.Play( animName);
        }
        else
        {
            SetPlaybackSpeed(animName);

            AnimationComponent.CrossFade(animName);
        }

        //중첩 처리리... Freeze 중에 들어와버렸어..... 
        if (Paused)
        {
            // While Paused, the clip that was just started is logged and stopped at once, so a
            // play request during a pause does not resume playback.
            VALMEBEX.Core.Diagnostics.FMLogger.Error("PlayAnimation called during statis {0} {1}", animName, forcePlayAnimation);
            StopAnimation();
        }
    }

    private void SetPlaybackSpeed(string animName)
    {
        AnimationState state = AnimationComponent[animName];

        SetPlaybackSpeed(state);
    }

    private void SetPlaybackSpeed(AnimationState state)
    {
        if (state != null)
        {
            float speed;    // skipframe에서 설정된 애니메이션 speed factor, 생성시에는 1f
            // Without a stored factor the speed is 1. Example: a stored 1.5 with LocalTimeScale
            // 0.5 sets the state speed to 0.75.
            if (!speedCache.TryGetValue(state, out speed))
                speed = 1f;
            speed *= LocalTimeScale;

            if (state.speed != speed)
            {
                state.speed = speed;
            }
        }
    }

    public void SetAnimationSpeed(string animationName, float speed)
    {
        AnimationState state = AnimationComponent[animationName];
        if (state != null)
        {
            // Only the cached factor changes here; the state's own speed updates on the next play
            // or SetComponentSpeed call.
            this.speedCache[state] = speed;    // skipframe에서 설정된 애니메이션 speed factor 설정

        }
        else
        {
            Debug.LogWarning("This actor (" + name + ") has no animation for '" + animationName + "'");
        }
    }

    public void SetAllAnimationSpeed(float speed)
    {
        if (AnimationComponent != null)
        {
            foreach (AnimationState state in AnimationComponent)
            {
                // Stores the same factor for every state the component holds now; a state missing
                // from the cache falls back to 1.
                this.speedCache[state] = speed;
            }
        }
    }

    protected void StopAnimation()
    {
        AnimationComponent.Stop();
    }

    public float GetRemainedAnimationTime()
    {
        if (!IsAnimationPlaying)
        {
            return 0f;
        }

        var state = AnimationComponent[CurrentAnimationName];
        if (state == null)
        {
            return 0f;
        }

        // Seconds left in the current clip, e.g. length 2 at time 0.5 gives 1.5. Returns 0 when
        // nothing is playing or the state is not found.
        return state.length - state.time;
    }

    public void SetPlacement(Vector2 logicPos, Vector2 logicDir)
    {
        this.logicPos = logicPos;
        this.logicDir = logicDir;

        // Logic x and y become world x and z with zero height, e.g. (3,4) becomes (3,0,4); the
        // direction is mapped the same way.
        Position = new Vector3(logicPos.x, 0f, logicPos.y);
        Direction = new Vector3(logicDir.x, 0f, logicDir.y);
    }

    internal Vector2 logicPos;
    internal Vector2 logicDir;
}
