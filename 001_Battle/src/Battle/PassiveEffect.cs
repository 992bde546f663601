/*
 * Carries the settings for adding a passive to a hero: execution data, the level index used to
 * build it, and a duration from a per-level table. It is built either from effect data or as a
 * copy of another instance.
 */
namespace Battle {
public class PassiveEffect : Battle.SkillEffect {
    private VALMEBEX.GameLogic.Data.PassiveExecutionData executionData;
    private int level;
    private int duration;
    public PassiveEffect(VALMEBEX.GameLogic.Data.AddPassiveEffectData effectData, int index) {
        if (effectData == null) {
            throw new System.ArgumentNullException("data");
        }
        // Level keeps the raw index that is used in the duration lookup.
        this.Level = index;
        this.Duration = Battle.SkillTypeCatalog.GetByLevel(effectData.DurationByLevel, index);
        // A table value of 0 means no limit and is stored as int.MaxValue. For example, 0 becomes
        // int.MaxValue and 3 stays 3.
        if (this.Duration == 0) {
            this.Duration = int.MaxValue;
        }

        this.ExecutionData = effectData.ExecutionData;
    }

    /// <summary>
    /// Copies the stored values, so a duration already set to int.MaxValue carries over without a
    /// new lookup.
    /// </summary>
    public PassiveEffect(PassiveEffect source) {
        if (source == null) {
            throw new System.ArgumentNullException("source");
        }
        this.Level = source.Level;
        this.Duration = source.Duration;
        this.ExecutionData = source.ExecutionData;
    }

    public VALMEBEX.GameLogic.Data.PassiveExecutionData ExecutionData {
        get {
            return this.executionData;
        }
        set {
            this.executionData = value;
        }
    }

    public int Level {
        get {
            return this.level;
        }
        set {
            this.level = value;
        }
    }

    public int Duration {
        get {
            return this.duration;
        }
        set {
            this.duration = value;
        }
    }
}
}
