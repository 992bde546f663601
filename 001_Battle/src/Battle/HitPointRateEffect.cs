/*
 * Effect holding a hit point rate and a flag for resetting cool time. Its single constructor sets
 * both, and public setters can change them later.
 */
namespace Battle {
public class HitPointRateEffect : Battle.SkillEffect {
    private float hitPointRate;
    private bool resetCoolTime;
    public HitPointRateEffect(float hitpointRate, bool resetCooltime) : base() {
        this.HitPointRate = hitpointRate;
        this.ResetCoolTime = resetCooltime;
    }

    public float HitPointRate {
        get {
            return this.hitPointRate;
        }
        set {
            this.hitPointRate = value;
        }
    }

    public bool ResetCoolTime {
        get {
            return this.resetCoolTime;
        }
        set {
            this.resetCoolTime = value;
        }
    }
}
}
