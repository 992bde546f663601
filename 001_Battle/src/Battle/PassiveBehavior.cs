/*
 * Base for a hero's passive behaviors. It holds the owning unit, a priority, a target selector, a
 * trigger expression, a list of effects, and triggered and activated flags. The data constructor
 * first runs the two-argument constructor, then fills the selector, expression and effects from
 * execution data. Subclasses implement ExecuteTrigger and read this shared state through protected
 * members.
 */
namespace Battle {
public abstract partial class PassiveBehavior {
    private Battle.BattleBase battle;
    private Battle.Hero2 unit;
    private int priority;
    private Battle.TargetSelector targetSelector;
    private string triggerExpression;
    private Battle.SourcedMessage skillContext;
    private System.Collections.Generic.List<Battle.SkillEffect> effects;
    private bool isTriggered;
    private bool isActivated;
    /// <summary>
    /// A behavior starts activated, so subclasses that should begin inactive set IsActivated to
    /// false after this constructor runs.
    /// </summary>
    protected PassiveBehavior(Battle.Hero2 source, int priority) {
        this.unit = source;
        this.priority = priority;
        this.IsActivated = true;

    }
    public abstract void ExecuteTrigger();

    /// <summary>
    /// The index is used only as the level for each effect lookup and is not stored.
    /// </summary>
    protected PassiveBehavior(Battle.Hero2 source, int priority, int index, VALMEBEX.GameLogic.Data.PassiveExecutionData data) : this(source, priority) {
        if (data == null) {
            throw new System.ArgumentNullException("data");
        }

        this.targetSelector = data.TargetingRule.ToTargetSelector();
        this.triggerExpression = data.TriggerExpression;
        this.effects = new System.Collections.Generic.List<Battle.SkillEffect>();
        foreach (var effectData in data.EffectData) {
            // LogicEffectFactory creates each effect at the level index, following the order of
            // data.EffectData.
            var effect = Battle.LogicEffectFactory.Create(effectData, index);
            this.effects.Add(effect);
        }
    }

    protected Battle.BattleBase Hero {
        get {
            return this.battle;
        }
    }

    public Battle.Hero2 Unit {
        get {
            return this.unit;
        }
    }

    /// <summary>
    /// Returns the priority passed to the constructor.
    /// </summary>
    public int Level {
        get {
            return this.priority;
        }
    }

    protected Battle.TargetSelector TargetingRule {
        get {
            return this.targetSelector;
        }
    }

    protected Battle.SourcedMessage SkillContext {
        get {
            return this.skillContext;
        }
    }

    /// <summary>
    /// Returns the live list, so a subclass that changes it changes the behavior's effects. The
    /// two-argument constructor leaves it unset.
    /// </summary>
    protected System.Collections.Generic.ICollection<Battle.SkillEffect> Effects {
        get {
            return this.effects;
        }
    }

    public bool IsTriggered {
        get {
            return this.isTriggered;
        }
        protected set {
            this.isTriggered = value;
        }
    }

    public bool IsActivated {
        get {
            return this.isActivated;
        }
        protected set {
            this.isActivated = value;
        }
    }
}
}
