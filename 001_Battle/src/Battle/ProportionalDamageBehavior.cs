/*
 * Passive behavior for proportional damage that keeps a damage type, a proportion, a true-damage
 * flag and a last hit time for each entity. Its settings come either from the first DamageEffect
 * in its execution data or directly from a stat value.
 */
namespace Battle {
internal partial class ProportionalDamageBehavior : Battle.PassiveBehavior {
    private VALMEBEX.GameLogic.Skills.DamageTypes damageType;
    private float proportionalDamage;
    private bool isTrueDamage;
    /// <summary>
    /// Keys are compared with EntityIdComparer, so each entity has at most one recorded time.
    /// </summary>
    private System.Collections.Generic.Dictionary<VALMEBEX.GameLogic.Logic.EntityId, long> lastHitTimes;
    public ProportionalDamageBehavior(Battle.Hero2 source, int priority, int index, VALMEBEX.GameLogic.Data.PassiveExecutionData data) : base(source, priority, index, data) {
        // Both constructors switch the behavior off after the base constructor switched it on, so
        // it starts inactive.
        this.IsActivated = false;
        this.lastHitTimes = new System.Collections.Generic.Dictionary<VALMEBEX.GameLogic.Logic.EntityId, long>(new Battle.EntityIdComparer());
        // Only the first DamageEffect is read; if there is none, the proportion stays 0.
        foreach (var effect in this.Effects) {
            var modify = effect as Battle.DamageEffect;
            if (modify == null) {
                continue;
            }
            this.damageType = modify.DamageType;
            this.proportionalDamage = modify.ProportionalDamageValue;
            this.isTrueDamage = modify.IsTrueDamage;
            break;
        }
    }

    /// <summary>
    /// This constructor takes no execution data: the stat becomes the proportion, and the damage is
    /// physical true damage.
    /// </summary>
    public ProportionalDamageBehavior(Battle.Hero2 source, int priority, float stat) : base(source, priority) {
        this.IsActivated = false;
        this.lastHitTimes = new System.Collections.Generic.Dictionary<VALMEBEX.GameLogic.Logic.EntityId, long>(new Battle.EntityIdComparer());
        this.proportionalDamage = stat;
        this.isTrueDamage = true;
        this.damageType = VALMEBEX.GameLogic.Skills.DamageTypes.Physical;
    }
}
}
