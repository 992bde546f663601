/*
 * Base for passive behaviors that switch between an active and an inactive state, with a separate
 * effect list for each state built from aura execution data. The data constructor lets the base
 * class build the shared effect list, then builds the two extra lists at the same level index.
 * Subclasses read all three lists through protected collections.
 */
namespace Battle {
public partial class AuraBehavior : Battle.PassiveBehavior {
    private System.Collections.Generic.List<Battle.SkillEffect> activatedEffects;
    private System.Collections.Generic.List<Battle.SkillEffect> deactivatedEffects;
    /// <summary>
    /// This constructor leaves both extra effect lists unset; only the data constructor fills them.
    /// </summary>
    protected AuraBehavior(Battle.Hero2 source, int priority) : base(source, priority) {

        // The base constructor sets IsActivated to true, so this line resets it and the aura
        // starts inactive.
        this.IsActivated = false;
    }
    protected AuraBehavior(Battle.Hero2 source, int priority, int index, VALMEBEX.GameLogic.Data.AuraPassiveExecutionData data) : base(source, priority, index, data) {
        this.IsActivated = false;
        
        this.activatedEffects = new System.Collections.Generic.List<Battle.SkillEffect>();
        // LogicEffectFactory turns each entry into an effect at the given level index, and the
        // list keeps the order of the data.
        foreach (var effectData in data.ActivatedEffectData) {
            var effect = Battle.LogicEffectFactory.Create(effectData, index);
            this.activatedEffects.Add(effect);
        }

        this.deactivatedEffects = new System.Collections.Generic.List<Battle.SkillEffect>();
        foreach (var effectData in data.DeactivatedEffectData) {
            var effect = Battle.LogicEffectFactory.Create(effectData, index);
            this.deactivatedEffects.Add(effect);
        }
    }

    /// <summary>
    /// Returns the behavior's own list rather than a copy, so changes made through this collection
    /// change its effects.
    /// </summary>
    protected System.Collections.Generic.ICollection<Battle.SkillEffect> ActivatedEffects {
        get {
            return this.activatedEffects;
        }
    }

    protected System.Collections.Generic.ICollection<Battle.SkillEffect> DeactivatedEffects {
        get {
            return this.deactivatedEffects;
        }
    }
}
}
