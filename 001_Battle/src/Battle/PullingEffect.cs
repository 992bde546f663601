/*
 * Effect that moves a target toward a destination over a distance, using a transition type, for a
 * duration. The data constructor reads the duration at a level index plus the distance and
 * transition. The copy constructor then produces an instance with a concrete destination.
 */
namespace Battle {
public class PullingEffect : Battle.SkillEffect {
    private int duration;
    private UnityEngine.Vector2 destination;
    private float distance;
    private VALMEBEX.Core.NMath.TransitionType transition;
    public PullingEffect(VALMEBEX.GameLogic.Data.PullingEffectData data, int index) {
        if (data == null) {
            throw new System.ArgumentNullException("data");
        }
        // A table value of 0 stays 0 here; there is no int.MaxValue substitution.
        this.Duration = Battle.SkillTypeCatalog.GetByLevel(data.DurationByLevel, index);
        // Distance and Transition come straight from the data and do not vary by level.
        this.Distance = data.Distance;
        // The data constructor has no destination yet, so it uses Vector2.zero; the copy
        // constructor supplies the real one.
        this.Destination = UnityEngine.Vector2.zero;
        this.Transition = data.TransitionType;
    }

    /// <summary>
    /// Duration, Distance and Transition come from source, but Destination is always the passed
    /// value, never the one in source.
    /// </summary>
    public PullingEffect(PullingEffect source, UnityEngine.Vector2 destination) {
        if (source == null) {
            throw new System.ArgumentNullException("source");
        }
        this.Duration = source.Duration;
        this.Distance = source.Distance;
        this.Transition = source.Transition;
        this.Destination = destination;
    }

    public int Duration {
        get {
            return this.duration;
        }
        set {
            this.duration = value;
        }
    }

    public UnityEngine.Vector2 Destination {
        get {
            return this.destination;
        }
        set {
            this.destination = value;
        }
    }

    public float Distance {
        get {
            return this.distance;
        }
        set {
            this.distance = value;
        }
    }

    public VALMEBEX.Core.NMath.TransitionType Transition {
        get {
            return this.transition;
        }
        set {
            this.transition = value;
        }
    }
}
}
