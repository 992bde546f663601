/*
 * Passive that may reset a cooldown, depending on the unit's condition and a random roll.
 */
namespace Battle {
internal partial class UltimateCoolResetPassive : Battle.PassiveBehavior {
    private int remainingCooldown;
    private int resetChance;
    public UltimateCoolResetPassive(Battle.Hero2 source) : base(source, 0) {
        // The lookup key is the unit's Condition cast to int. Without an entry whose
        // ultimate_skill_cool_reset is positive, no handler is subscribed and resetChance stays 0.
        var effectData = VALMEBEX.GameLogic.Data.ConditionEffectRepository.Instance.Find((int)source.Condition);
        if (effectData != null && effectData.ultimate_skill_cool_reset > 0) {
            // The rate is scaled to a percentage through MathHelper.ToInt32; for example, 0.25
            // gives 25.
            this.resetChance = VALMEBEX.Core.NMath.MathHelper.ToInt32(effectData.ultimate_skill_cool_reset * 100);
            this.remainingCooldown = 0;
            source.Updated += this.OnUnitUpdated;
        }
    }

    private bool CanResetCooldown {
        get {
            if (this.remainingCooldown > 0) {
                return false;
            }
            if (this.Unit.Condition != VALMEBEX.GameLogic.Character.HeroCondition.Best) {
                return false;
            }
            // Next(100) returns 0 to 99, and the check passes when the roll is at most
            // resetChance. With a resetChance of 25, rolls 0 to 25 pass, which is 26 out of 100.
            if (this.Unit.Random.Next(100) > this.resetChance) {
                return false;
            }

            return true;
        }
    }
}
}
