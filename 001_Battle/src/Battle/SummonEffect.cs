/*
 * Effect that describes a summon: which hero id, at what level, how many and for how long. It also
 * carries flags for duplication, independence and minion status, a position type, and an item
 * table keyed by slot. It is built empty, from summon data at a level index, or as a copy of
 * another instance. In every case the item table is a new dictionary owned by the effect.
 */
namespace Battle {
public class SummonEffect : Battle.SkillEffect {
    private int heroId;
    private int level;
    private int count;
    private int duration;
    private bool canDuplicate;
    private bool isIndependent;
    private bool isMinion;
    private VALMEBEX.GameLogic.Skills.SummonPositionType positionType;
    private System.Collections.Generic.IDictionary<VALMEBEX.GameLogic.Items.ItemSlot, int> itemTable;
    /// <summary>
    /// Only the item table is created here; the numbers stay 0, the flags stay false and
    /// PositionType keeps its default.
    /// </summary>
    public SummonEffect() {
        this.ItemTable = new System.Collections.Generic.Dictionary<VALMEBEX.GameLogic.Items.ItemSlot, int>();
    }

    public SummonEffect(VALMEBEX.GameLogic.Data.SummonEffectData effectData, int index) {
        if (effectData == null) {
            throw new System.ArgumentNullException("data");
        }
        // Level, count and duration each come from their own per-level table at the same index. A
        // zero duration is kept as 0.
        var level = Battle.SkillTypeCatalog.GetByLevel(effectData.LevelByLevel, index);
        var count = Battle.SkillTypeCatalog.GetByLevel(effectData.CountByLevel, index);
        var duration = Battle.SkillTypeCatalog.GetByLevel(effectData.DurationByLevel, index);
        // HeroId, the flags and PositionType come straight from the data and do not vary by level.
        this.HeroId = effectData.HeroId;
        this.Level = level;
        this.Count = count;
        this.Duration = duration;
        this.CanDuplicate = effectData.CanDuplicate;
        this.IsIndependent = effectData.IsIndependent;
        this.IsMinion = effectData.IsMinion;
        this.PositionType = effectData.PositionType;
        // The item table is copied into a new dictionary, so later changes on either side do not
        // reach the other. A null table makes the Dictionary constructor throw
        // ArgumentNullException.
        this.ItemTable = new System.Collections.Generic.Dictionary<VALMEBEX.GameLogic.Items.ItemSlot, int>(effectData.ItemTable);
    }

    public SummonEffect(SummonEffect source) {
        if (source == null) {
            throw new System.ArgumentNullException("source");
        }
        this.HeroId = source.HeroId;
        this.Level = source.Level;
        this.Count = source.Count;
        this.Duration = source.Duration;
        this.CanDuplicate = source.CanDuplicate;
        this.IsIndependent = source.IsIndependent;
        this.IsMinion = source.IsMinion;
        this.PositionType = source.PositionType;
        // The same kind of copy is made from the source, so the two effects never share a table.
        this.ItemTable = new System.Collections.Generic.Dictionary<VALMEBEX.GameLogic.Items.ItemSlot, int>(source.ItemTable);
    }

    public int HeroId {
        get {
            return this.heroId;
        }
        set {
            this.heroId = value;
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

    public int Count {
        get {
            return this.count;
        }
        set {
            this.count = value;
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

    public bool CanDuplicate {
        get {
            return this.canDuplicate;
        }
        set {
            this.canDuplicate = value;
        }
    }

    public bool IsIndependent {
        get {
            return this.isIndependent;
        }
        set {
            this.isIndependent = value;
        }
    }

    public bool IsMinion {
        get {
            return this.isMinion;
        }
        set {
            this.isMinion = value;
        }
    }

    public VALMEBEX.GameLogic.Skills.SummonPositionType PositionType {
        get {
            return this.positionType;
        }
        set {
            this.positionType = value;
        }
    }

    /// <summary>
    /// The setter is private, but callers can still edit the returned dictionary.
    /// </summary>
    public System.Collections.Generic.IDictionary<VALMEBEX.GameLogic.Items.ItemSlot, int> ItemTable {
        get {
            return this.itemTable;
        }
        private set {
            this.itemTable = value;
        }
    }
}
}
