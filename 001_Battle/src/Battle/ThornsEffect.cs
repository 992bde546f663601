/*
 * Effect holding a duration and a reflection rate. Both are read from per-level tables at the
 * given index or copied from another instance.
 */
namespace Battle {
public class ThornsEffect : Battle.SkillEffect {
    private int duration;
    private float reflectionRate;
    public ThornsEffect(VALMEBEX.GameLogic.Data.ThornsEffectData effectData, int index) {
        if (effectData == null) {
            throw new System.ArgumentNullException("data");
        }
        // A zero duration is kept as 0 here.
        this.Duration = Battle.SkillTypeCatalog.GetByLevel(effectData.DurationByLevel, index);
        // Both lookups use the same index, so the duration and the rate always come from the same
        // level.
        this.ReflectionRate = Battle.SkillTypeCatalog.GetByLevel(effectData.ReflectionRateByLevel, index);
    }

    public ThornsEffect(ThornsEffect source) {
        if (source == null) {
            throw new System.ArgumentNullException("source");
        }
        this.Duration = source.Duration;
        this.ReflectionRate = source.ReflectionRate;
    }

    public int Duration {
        get {
            return this.duration;
        }
        set {
            this.duration = value;
        }
    }

    public float ReflectionRate {
        get {
            return this.reflectionRate;
        }
        set {
            this.reflectionRate = value;
        }
    }
}
}
