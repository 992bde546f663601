/*
 * Aura behavior that takes its damage settings from the first DamageEffect among its base effects
 * and converts the amount and penetration to integers. It also holds tick and elapsed-time
 * counters, both starting at 0. ScalingStatus chooses the attack stat from the stored damage type.
 */
namespace Battle {
internal class DamageAuraBehavior : Battle.AuraBehavior {
    private VALMEBEX.GameLogic.Skills.DamageTypes damageType;
    private int amount;
    private int penetration;
    private bool isTrueDamage;
    private int tickCount;
    private int elapsedTime;
    public DamageAuraBehavior(Battle.Hero2 source, int priority, int index, VALMEBEX.GameLogic.Data.AuraPassiveExecutionData data) : base(source, priority, index, data) {
        // The loop reads Effects, not ActivatedEffects or DeactivatedEffects. Only the first
        // DamageEffect is used; if there is none, amount and penetration stay 0 and isTrueDamage
        // stays false.
        foreach (var effect in this.Effects) {
            var modify = effect as Battle.DamageEffect;
            if (modify != null) {
                this.damageType = modify.DamageType;
                this.amount = System.Convert.ToInt32(modify.Amount);
                this.penetration = System.Convert.ToInt32(modify.Penetration);
                this.isTrueDamage = modify.IsTrueDamage;
                break;
            }
        }
    }

    /// <summary>
    /// Magic damage scales with MagicAttack. Every other damage type scales with PhysicalAttack.
    /// </summary>
    private VALMEBEX.GameLogic.Character.HeroStatTypes ScalingStatus {
        get {
            return ((this.damageType == VALMEBEX.GameLogic.Skills.DamageTypes.Magic) ? VALMEBEX.GameLogic.Character.HeroStatTypes.MagicAttack : VALMEBEX.GameLogic.Character.HeroStatTypes.PhysicalAttack);
        }
    }
}
}
