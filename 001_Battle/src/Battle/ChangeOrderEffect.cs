/*
 * Effect describing a change to a hero's order for a given duration. It can be built with
 * defaults, from explicit values, or as a copy of another instance.
 */
namespace Battle {
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
public class ChangeOrderEffect : Battle.SkillEffect {
    private int duration;
    private VALMEBEX.GameLogic.Character.HeroOrder changedOrder;
    /// <summary>
    /// The default values are a duration of 0 and HeroOrder.None.
    /// </summary>
    public ChangeOrderEffect() : this(0, VALMEBEX.GameLogic.Character.HeroOrder.None) {
    }

    public ChangeOrderEffect(int duration, VALMEBEX.GameLogic.Character.HeroOrder changedOrder) : base() {
        this.Duration = duration;
        this.ChangedOrder = changedOrder;
    }

    public ChangeOrderEffect(ChangeOrderEffect source) {
        if (source == null) {
            throw new System.ArgumentNullException("source");
        }
        this.Duration = source.Duration;
        this.ChangedOrder = source.ChangedOrder;
    }

    public int Duration {
        get {
            return this.duration;
        }
        set {
            this.duration = value;
        }
    }

    /// <summary>
    /// StringEnumConverter makes Newtonsoft.Json write and read this enum by its member name
    /// instead of its numeric value.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public VALMEBEX.GameLogic.Character.HeroOrder ChangedOrder {
        get {
            return this.changedOrder;
        }
        set {
            this.changedOrder = value;
        }
    }
}
}
