/*
 * Effect that changes one skill property on a list of skill slots by a flat amount and a
 * proportional amount, with an optional duration. The values come from explicit arguments, from a
 * copy of another instance, or from data tables read at a level index. Only TargetProperty can be
 * changed after construction; every other setter is private.
 */
namespace Battle {
public class ModifySkillEffect : Battle.SkillEffect {
    private System.Collections.Generic.IList<VALMEBEX.GameLogic.Character.SkillSlots> applySlots;
    private VALMEBEX.GameLogic.Character.HeroSkillProperty targetProperty;
    private int amount;
    private float proportionalAmount;
    private int finalValue;
    private int duration;
    /// <summary>
    /// With this constructor, Duration and FinalValue stay 0.
    /// </summary>
    public ModifySkillEffect(System.Collections.Generic.IEnumerable<VALMEBEX.GameLogic.Character.SkillSlots> applySlots, VALMEBEX.GameLogic.Character.HeroSkillProperty property, int amount, float proportionalAmount) : base() {
        // The slots are copied into a new list, so later changes to the passed sequence do not
        // reach this effect. A null sequence makes the List constructor throw
        // ArgumentNullException.
        this.ApplySlots = new System.Collections.Generic.List<VALMEBEX.GameLogic.Character.SkillSlots>(applySlots);
        this.TargetProperty = property;
        this.Amount = amount;
        this.ProportionalAmount = proportionalAmount;
    }

    /// <summary>
    /// Copies every value except FinalValue, which is 0 in the new instance.
    /// </summary>
    public ModifySkillEffect(ModifySkillEffect other) {
        if (other == null) {
            throw new System.ArgumentNullException("other");
        }
        this.TargetProperty = other.TargetProperty;
        this.Amount = other.Amount;
        this.ProportionalAmount = other.ProportionalAmount;
        this.Duration = other.Duration;
        this.ApplySlots = new System.Collections.Generic.List<VALMEBEX.GameLogic.Character.SkillSlots>(other.ApplySlots);
    }

    /// <summary>
    /// Amount, ProportionalAmount and Duration each come from their own per-level table at the same
    /// index. Unlike the passive effects, this constructor keeps a Duration of 0 as 0.
    /// </summary>
    public ModifySkillEffect(VALMEBEX.GameLogic.Data.ModifySkillEffectData effectData, int index) {
        if (effectData == null) {
            throw new System.ArgumentNullException("data");
        }
        this.TargetProperty = effectData.TargetProperty;
        this.Amount = Battle.SkillTypeCatalog.GetByLevel(effectData.AmountByLevel, index);
        this.ProportionalAmount = Battle.SkillTypeCatalog.GetByLevel(effectData.ProportionalAmountByLevel, index);
        this.Duration = Battle.SkillTypeCatalog.GetByLevel(effectData.DurationByLevel, index);
        this.ApplySlots = new System.Collections.Generic.List<VALMEBEX.GameLogic.Character.SkillSlots>(effectData.ApplySlots);
    }

    /// <summary>
    /// The getter returns the effect's own list, so callers can change its contents even though
    /// they cannot replace the list.
    /// </summary>
    public System.Collections.Generic.IList<VALMEBEX.GameLogic.Character.SkillSlots> ApplySlots {
        get {
            return this.applySlots;
        }
        private set {
            this.applySlots = value;
        }
    }

    public VALMEBEX.GameLogic.Character.HeroSkillProperty TargetProperty {
        get {
            return this.targetProperty;
        }
        set {
            this.targetProperty = value;
        }
    }

    public int Amount {
        get {
            return this.amount;
        }
        private set {
            this.amount = value;
        }
    }

    public float ProportionalAmount {
        get {
            return this.proportionalAmount;
        }
        private set {
            this.proportionalAmount = value;
        }
    }

    public int FinalValue {
        get {
            return this.finalValue;
        }
        private set {
            this.finalValue = value;
        }
    }

    public int Duration {
        get {
            return this.duration;
        }
        private set {
            this.duration = value;
        }
    }
}
}
