/*
 * Carries the settings for adding an aura passive to a hero: the aura execution data, the level
 * index it was built at, and a duration read from a per-level table. It is built either from
 * effect data or as a copy of another instance.
 */
namespace Battle {
public class AuraPassiveEffect : Battle.SkillEffect {
    private VALMEBEX.GameLogic.Data.AuraPassiveExecutionData executionData;
    private int level;
    private int duration;
    public AuraPassiveEffect(VALMEBEX.GameLogic.Data.AddAuraPassiveEffectData effectData, int index) {
        if (effectData == null) {
            throw new System.ArgumentNullException("data");
        }
        // Level keeps the raw index that is used for the duration lookup.
        this.Level = index;
        this.Duration = Battle.SkillTypeCatalog.GetByLevel(effectData.DurationByLevel, index);
        // A table value of 0 means no time limit and is stored as int.MaxValue. For example, 0
        // becomes int.MaxValue and 5 stays 5.
        if (this.Duration == 0) {
            this.Duration = int.MaxValue;
        }

        this.ExecutionData = effectData.ExecutionData;
    }

    /// <summary>
    /// Copies the three stored values as they are, so a duration already raised to int.MaxValue
    /// carries over without a new table lookup.
    /// </summary>
    public AuraPassiveEffect(AuraPassiveEffect source) {
        if (source == null) {
            throw new System.ArgumentNullException("source");
        }
        this.Level = source.Level;
        this.Duration = source.Duration;
        this.ExecutionData = source.ExecutionData;
    }

    public VALMEBEX.GameLogic.Data.AuraPassiveExecutionData ExecutionData {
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
