/*
 * Effect that holds a single hero order value. The value is set at construction or by copying, and
 * the public setter can change it later.
 */
namespace Battle {
public class TargetOrderEffect : Battle.SkillEffect {
    private VALMEBEX.GameLogic.Character.HeroOrder targetOrder;
    /// <summary>
    /// With no argument, the order is HeroOrder.None.
    /// </summary>
    public TargetOrderEffect() : this(VALMEBEX.GameLogic.Character.HeroOrder.None) {
    }

    public TargetOrderEffect(VALMEBEX.GameLogic.Character.HeroOrder targetOrder) : base() {
        this.TargetOrder = targetOrder;
    }

    public TargetOrderEffect(TargetOrderEffect source) {
        if (source == null) {
            throw new System.ArgumentNullException("source");
        }
        this.TargetOrder = source.TargetOrder;
    }

    public VALMEBEX.GameLogic.Character.HeroOrder TargetOrder {
        get {
            return this.targetOrder;
        }
        set {
            this.targetOrder = value;
        }
    }
}
}
