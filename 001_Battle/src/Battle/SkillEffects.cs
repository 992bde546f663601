namespace Battle
{
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Character;
    using VALMEBEX.GameLogic.Skills;
    using VALMEBEX.GameLogic.Logic;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;

    // Base class for all effects that can be applied in the game
    // This class serves as a foundation for various effects, allowing them to be processed and resolved in order of priority
    public abstract partial class SkillEffect
    {
        /// <summary>
        /// Not serialised; only plain data values are written to JSON.
        /// </summary>
        private Hero2 invoker; // Who invoked this effect
        /// <summary>
        /// Not serialised; it is assigned when the effect is applied.
        /// </summary>
        private Hero2 target; // Who is affected by this effect
        /// <summary>
        /// Not serialised either, so it must be set again after deserialising.
        /// </summary>
        private int sourceId; // The ID of the source that triggers this effect
        /// <summary>
        /// Breaks ties inside one priority; it defaults to zero, so equal entries compare as equal.
        /// </summary>
        private int resolveIndex; // Optional ordering index for effects of the same priority

        // Resolve priority of the effect
        // Determines the order in which effects are resolved, with lower values being resolved first
        protected ResolvePriority Priority = ResolvePriority.Normal;

        // The entity who invoked this effect
        [JsonIgnore]
        public Hero2 Invoker { get => this.invoker; set => this.invoker = value; }


        // The entity affected by this effect
        [JsonIgnore]
        public Hero2 Target { get => this.target; set => this.target = value; }


        /// <summary>
        /// Excluded from JSON along with the other runtime links.
        /// </summary>
        [JsonIgnore]
        public int SourceId { get => this.sourceId; set => this.sourceId = value; }


        // Property to get the resolve priority of the effect
        [JsonIgnore]
        public ResolvePriority PriorityLevel => this.Priority;


        // Property to get or set the resolve index of the effect
        // Index for sorting where priority is the same
        [JsonIgnore]
        public int ResolveIndex { get => this.resolveIndex; set => this.resolveIndex = value; }

    }


    // Comparer class for sorting effects by their ResolvePriority and ResolveIndex
    public class SkillEffectComparer : Comparer<SkillEffect>
    {
        /// <summary>
        /// Orders by PriorityLevel and then by ResolveIndex, both ascending. A null argument throws
        /// instead of sorting first, so lists passed to Sort must hold no nulls.
        /// </summary>
        public override int Compare(SkillEffect x, SkillEffect y)
        {
            if (x == null || y == null)
            {
                // This overload gives no parameter name.
                throw new ArgumentNullException();
            }

            // Sort first by priority
            if (x.PriorityLevel > y.PriorityLevel)
            {
                // A higher priority sorts after a lower one, so lower enum values resolve first.
                return 1;
            }

            // Reached only when x is not above y.
            if (x.PriorityLevel < y.PriorityLevel)
            {
                // x resolves first.
                return -1;
            }

            // Then by index
            if (x.ResolveIndex > y.ResolveIndex)
            {
                // Same priority and a higher index, so x comes later.
                return 1;
            }

            // Same priority and a lower index.
            if (x.ResolveIndex < y.ResolveIndex)
            {
                // x resolves first.
                return -1;
            }

            // Equal priority and index. List.Sort is not stable, so the relative order of such
            // effects is not kept.
            return 0;
        }
    }


    // An effect that deals damage to its target
    public class DamageEffect : SkillEffect
    {
        // Type of damage (e.g., physical, magical)
        private DamageTypes damageType;


        // Source of the damage
        private DamageSourceTypes damageSource;


        // The amount of damage done
        private long amount;

        // Source stat where the bonus proportion of damage is derived from
        private HeroStatTypes bonusDamageSource;

        // Proportion of bonus damage applied from the stat source
        private float bonusProportion;

        // Source of proportional damage
        private ProportionSourceTypes proportionalDamageSource;

        // Value of the proportional damage
        private float proportionalDamageValue;

        // Penetration value of the damage
        private float penetration;

        // Flag indicating if the damage is true damage
        private bool isTrueDamage;

        // Flag indicating if the damage can be critical or evadable
        private bool canCriticalAndEvade;

        // Flag indicating if the damage is considered range attack
        private bool isRangeAttack;


        // Life steal of the damage
        private float lifeSteal;

        // Constructor to initialize a new damage effect from its data at the given level
        public DamageEffect(DamageEffectData data, int level)
        {
            // Protect agaist bad params
            if (data == null)
            {
                // This throws before Priority is set, so a failed construction leaves no partial
                // effect.
                throw new ArgumentNullException("data");
            }

            // Set the type of resolve priority to damage
            this.Priority = ResolvePriority.Damage;

            // Assign the damage type from data
            this.DamageType = data.DamageType;

            // Assign the damage source type based on whether it's a range attack
            this.DamageSource = data.IsRangeAttack ? DamageSourceTypes.Range : DamageSourceTypes.Melee;

            // Assign the damage amount from data
            this.Amount = SkillTypeCatalog.GetValueOrDefaultByClamp<long>(data.AmountByLevel, level);

            // Set bonus damage source stat from data
            this.BonusDamageSource = data.BonusDamageSource;

            // Assign the bonus proportion factor for damage
            this.BonusProportion = SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.BonusProportionByLevel, level);

            // Set the source type for proportional damage calculation
            this.ProportionalDamageSource = data.ProportionalDamageSource;

            // Apply proportional damage value from data
            this.ProportionalDamageValue = SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.ProportionalDamageByLevel, level);

            // Set the penetration value for the damage
            this.Penetration = SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.PenetrationByLevel, level);

            // Assign the true damage based on data
            this.IsTrueDamage = data.IsTrueDamage;

            // Assign the attack and evade based on data
            this.CanCriticalAndEvade = data.CanCriticalAndEvade;

            // Assign the attack type whether it is a range or not
            this.IsRangeAttack = data.IsRangeAttack;

            // Set the life steal ratio for the damage effect
            this.LifeSteal = SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.LifeStealByLevel, level);
        }


        // Copy constructor for DamageEffect
        public DamageEffect(DamageEffect sourceEffect)
        {
            if (sourceEffect == null)
            {
                throw new ArgumentNullException(nameof(sourceEffect));
            }

            // The priority is set here rather than copied, so copies always have Damage priority.
            this.Priority = ResolvePriority.Damage;

            // Copy all the properties from the source effect
            this.DamageType = sourceEffect.DamageType;
            // Copied directly, not rebuilt from IsRangeAttack, so a DamageSource changed after
            // construction is kept.
            this.DamageSource = sourceEffect.DamageSource;
            // The multiplier constructor replaces this value afterwards.
            this.Amount = sourceEffect.Amount;
            // Every level-resolved value is copied as is; the level is not looked up again.
            this.Penetration = sourceEffect.Penetration;
            // The remaining flags are copied unchanged.
            this.IsTrueDamage = sourceEffect.IsTrueDamage;
            // Controls whether crits and evasion apply to this hit.
            this.CanCriticalAndEvade = sourceEffect.CanCriticalAndEvade;
            // Kept beside DamageSource, although the two can differ once changed.
            this.IsRangeAttack = sourceEffect.IsRangeAttack;
            // Together with BonusProportion, names the stat that scales the bonus part.
            this.BonusDamageSource = sourceEffect.BonusDamageSource;
            // Copied, not scaled; the multiplier changes only Amount.
            this.BonusProportion = sourceEffect.BonusProportion;
            // Copied unchanged.
            this.ProportionalDamageSource = sourceEffect.ProportionalDamageSource;
            // Not scaled by the multiplier.
            this.ProportionalDamageValue = sourceEffect.ProportionalDamageValue;
            // Not scaled by the multiplier, so life steal is a ratio of the final damage, not a
            // fixed figure.
            this.LifeSteal = sourceEffect.LifeSteal;
        }


        // Constructor for DamageEffect with a multiplier
        // Used to apply a scaling factor to an existing DamageEffect
        public DamageEffect(DamageEffect sourceEffect, float multiplier) : this(sourceEffect)
        {
            // Adjust the amount by multiplying it with the given multiplier
            this.Amount = System.Convert.ToInt64(sourceEffect.Amount * multiplier);
        }


        // Property to get or set the type of damage
        public DamageTypes DamageType { get => this.damageType; set => this.damageType = value; }


        // Property to get or set the source of damage
        public DamageSourceTypes DamageSource { get => this.damageSource; set => this.damageSource = value; }


        // Property to get or set the value of the damage
        public long Amount { get => this.amount; set => this.amount = value; }


        // Bonus damage source stat
        public HeroStatTypes BonusDamageSource { get => this.bonusDamageSource; set => this.bonusDamageSource = value; }


        // Proportion factor for calculating bonus damage
        public float BonusProportion { get => this.bonusProportion; set => this.bonusProportion = value; }


        // Source type for proportional damage calculation
        public ProportionSourceTypes ProportionalDamageSource { get => this.proportionalDamageSource; set => this.proportionalDamageSource = value; }


        // Value of the proportional damage
        public float ProportionalDamageValue { get => this.proportionalDamageValue; set => this.proportionalDamageValue = value; }


        // Penetration value of the damage
        public float Penetration { get => this.penetration; set => this.penetration = value; }


        // Flag indicating if the damage is true damage
        public bool IsTrueDamage { get => this.isTrueDamage; set => this.isTrueDamage = value; }


        // Flag indicating if the damage can be critical or evadable
        public bool CanCriticalAndEvade { get => this.canCriticalAndEvade; set => this.canCriticalAndEvade = value; }


        // Flag indicating if the damage is considered range attack
        public bool IsRangeAttack { get => this.isRangeAttack; set => this.isRangeAttack = value; }


        // Life steal of the damage
        public float LifeSteal { get => this.lifeSteal; set => this.lifeSteal = value; }
    }


    // An effect that restores life to its target
    public class GainLifeEffect : SkillEffect
    {
        // The amount of life to restore
        private long amount;


        // Bonus source stat
        private HeroStatTypes bonusSource;


        // Proportion factor for calculating bonus life gain
        private float bonusProportion;


        // Source type for proportional life gain calculation
        private ProportionSourceTypes proportionalGainLifeSource;


        // Value of the proportional life gain
        private float proportionalGainLifeValue;

        // Initializes a GainLifeEffect with only a healing amount
        public GainLifeEffect(long amount)
        {
            // Life-gain effects resolve in the GainLife slot, whatever their source.
            this.Priority = ResolvePriority.GainLife;
            // Used as given, with no bonus or proportional parts.
            this.Amount = amount;

            // Initialize bonus healing properties
            this.BonusSource = HeroStatTypes.None;         // Set BonusSource to None initially
            // Zero adds no bonus healing, whatever the stat source.
            this.BonusProportion = 0f;                        // Set BonusProportion to 0 (no bonus healing)

            // Initialize proportional healing properties
            this.ProportionalGainLifeSource = ProportionSourceTypes.None;  // Set ProportionalGainLifeSource to None
            // Zero adds no proportional healing.
            this.ProportionalGainLifeValue = 0f;                      // Set ProportionalGainLifeValue to 0 (no proportional healing)
        }


        // Constructor that initializes the effect based on the given data and level
        public GainLifeEffect(GainLifeEffectData data, int level)
        {
            // Ensure that the data is not null
            if (data == null)
            {
                // Throws before any field is set.
                throw new ArgumentNullException("data");
            }

            // Set priority type
            this.Priority = ResolvePriority.GainLife;

            // Calculate the healing amount based on the given level
            Amount = (int)SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.AmountByLevel, level);

            // Assign bonus healing properties
            BonusSource = data.BonusSource;
            // Read as a float, with no cast.
            BonusProportion = SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.BonusProportionByLevel, level);

            // Assign proportional healing properties
            ProportionalGainLifeSource = data.ProportionalGainLifeSource;
            // Read as a float, with no cast.
            ProportionalGainLifeValue = SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.ProportionalGainLifeByLevel, level);
        }


        // Copy constructor that creates a new GainLifeEffect based on an existing one
        public GainLifeEffect(GainLifeEffect sourceEffect)
        {
            // Ensure the source effect is not null
            if (sourceEffect == null)
            {
                // Copying from null is rejected.
                throw new ArgumentNullException(nameof(sourceEffect));
            }

            // Set priority type
            this.Priority = ResolvePriority.GainLife;

            // Clone simple health properties from the source effect
            this.Amount = sourceEffect.Amount;

            // Clone bonus healing properties from the source effect
            this.BonusSource = sourceEffect.BonusSource;
            // Copied; the multiplier leaves it alone.
            this.BonusProportion = sourceEffect.BonusProportion;

            // Clone proportional healing properties from the source effect
            this.ProportionalGainLifeSource = sourceEffect.ProportionalGainLifeSource;
            // Copied; the multiplier leaves it alone.
            this.ProportionalGainLifeValue = sourceEffect.ProportionalGainLifeValue;
        }

        // Constructor to clone the effect and apply a multiplier to the healing amount
        public GainLifeEffect(GainLifeEffect sourceEffect, float multiplier) : this(sourceEffect)
        {
            // Apply the multiplier to the amount
            this.Amount = System.Convert.ToInt64(sourceEffect.Amount * multiplier);
        }


        // Property to get or set the amount of life to be restored
        public long Amount { get => this.amount; set => this.amount = value; }


        // Property to get or set the stat source for bonus healing
        public HeroStatTypes BonusSource { get => this.bonusSource; set => this.bonusSource = value; }


        // Property to get or set the bonus proportion of healing
        public float BonusProportion { get => this.bonusProportion; set => this.bonusProportion = value; }


        // Property to get or set the source of proportional healing
        public ProportionSourceTypes ProportionalGainLifeSource { get => this.proportionalGainLifeSource; set => this.proportionalGainLifeSource = value; }


        // Property to get or set the value of proportional healing
        public float ProportionalGainLifeValue { get => this.proportionalGainLifeValue; set => this.proportionalGainLifeValue = value; }
    }


    // An effect that restores life to its target through life steal
    public class LifeStealEffect : SkillEffect
    {
        // The amount of life to restore due to steal
        private long amount;


        // Bonus source stat
        private HeroStatTypes bonusSource;


        // Proportion factor for calculating bonus life steal
        private float bonusProportion;


        // Source type for proportional life steal calculation
        private ProportionSourceTypes proportionalLifeStealSource;


        // Value of the proportional life steal
        private float proportionalLifeStealValue;

        // Initializes a LifeStealEffect with stealed life amount
        public LifeStealEffect(long amount)
        {
            // Stolen life shares the GainLife priority with healing, and within it the order is
            // set only by ResolveIndex.
            this.Priority = ResolvePriority.GainLife;
            // Used as given; the bonus and proportional parts stay zero.
            this.Amount = amount;

            // Initialize bonus steal properties
            this.BonusSource = HeroStatTypes.None;         // Set BonusSource to None initially
            // Zero adds no bonus.
            this.BonusProportion = 0f;                        // Set BonusProportion to 0 (no bonus steal)

            // Initialize proportional steal properties
            this.ProportionalLifeStealSource = ProportionSourceTypes.None;  // Set ProportionalLifeStealSource to None
            // Zero adds no proportional part.
            this.ProportionalLifeStealValue = 0f;                      // Set ProportionalLifeStealValue to 0 (no proportional steal)
        }


        // Constructor that initializes the effect based on the given data and level
        public LifeStealEffect(LifeStealEffectData data, int level)
        {
            // Ensure that the data is not null
            if (data == null)
            {
                // Throws before any field is set.
                throw new ArgumentNullException("data");
            }

            // Set priority type
            this.Priority = ResolvePriority.GainLife;

            // Calculate the amount based on the given level
            Amount = (int)SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.AmountByLevel, level);

            // Assign bonus life steal properties
            BonusSource = data.BonusSource;
            // Read as a float.
            BonusProportion = SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.BonusProportionByLevel, level);

            // Assign proportional life steal properties
            ProportionalLifeStealSource = data.ProportionalLifeStealSource;
            // Read as a float.
            ProportionalLifeStealValue = SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.ProportionalLifeStealByLevel, level);
        }


        // Copy constructor that creates a new LifeStealEffect based on an existing one
        public LifeStealEffect(LifeStealEffect sourceEffect)
        {
            // Ensure the source effect is not null
            if (sourceEffect == null)
            {
                // Copying from null is rejected.
                throw new ArgumentNullException(nameof(sourceEffect));
            }

            // Set priority type
            this.Priority = ResolvePriority.GainLife;

            // Clone simple health properties from the source effect
            this.Amount = sourceEffect.Amount;

            // Clone bonus stealed properties from the source effect
            this.BonusSource = sourceEffect.BonusSource;
            // Copied unchanged.
            this.BonusProportion = sourceEffect.BonusProportion;

            // Clone proportional stealing properties from the source effect
            this.ProportionalLifeStealSource = sourceEffect.ProportionalLifeStealSource;
            // Copied unchanged; the multiplier changes only Amount.
            this.ProportionalLifeStealValue = sourceEffect.ProportionalLifeStealValue;
        }


        // Constructor to clone the effect and apply a multiplier to the life steal amount
        public LifeStealEffect(LifeStealEffect sourceEffect, float multiplier) : this(sourceEffect)
        {
            // Apply the multiplier to the amount
            this.Amount = System.Convert.ToInt64(sourceEffect.Amount * multiplier);
        }


        // Property to get or set the amount of life to be restored due to steal
        public long Amount { get => this.amount; set => this.amount = value; }


        // Property to get or set the stat source for bonus life steal
        public HeroStatTypes BonusSource { get => this.bonusSource; set => this.bonusSource = value; }


        // Property to get or set the bonus proportion of life steal
        public float BonusProportion { get => this.bonusProportion; set => this.bonusProportion = value; }


        // Property to get or set the source of proportional life steal
        public ProportionSourceTypes ProportionalLifeStealSource { get => this.proportionalLifeStealSource; set => this.proportionalLifeStealSource = value; }


        // Property to get or set the value of proportional life steal
        public float ProportionalLifeStealValue { get => this.proportionalLifeStealValue; set => this.proportionalLifeStealValue = value; }
    }



    // An effect that changes a stat of its target
    // It holds the stat type, evaluation type, amount and duration of the change
    public class StatChangeEffect : SkillEffect
    {
        // Target stat for the effect
        private HeroStatTypes statType;


        // The type of modification applied to the stat
        private EvaluationType evalType;


        // The value to apply to the stat
        private float amount;


        // The duration of the effect
        private int duration;

        // Default constructor that initializes the effect with default values
        public StatChangeEffect() : this(HeroStatTypes.None, EvaluationType.None, 0, 0)
        {
        }


        // Parameterized constructor that initializes the effect based on the given stat type, effect type, amount, and duration
        public StatChangeEffect(HeroStatTypes statType, EvaluationType effectType, float amount, int duration)
        {
            // All stat changes share this priority, so their order comes from ResolveIndex alone.
            this.Priority = ResolvePriority.StatChange;
            // None, from the parameterless constructor, targets no stat.
            this.StatType = statType;       // Initialize the stat type
            // Says how Amount is combined with the stat.
            this.EvalType = effectType; // Initialize the evaluation type
            // No range check, so zero or negative values pass through unchanged.
            this.Duration = duration;       // Initialize the effect's duration
            // Kept as float, so fractional changes are possible.
            this.Amount = amount;           // Initialize the amount by which the stat will be modified
        }


        // Copy constructor that creates a new StatChangeEffect based on an existing one
        public StatChangeEffect(StatChangeEffect source)
        {
            // Protect agaist bad params
            if (source == null)
            {
                // Copying from null is rejected.
                throw new ArgumentNullException(nameof(source));
            }

            // Set priority type
            this.Priority = ResolvePriority.StatChange;

            // Clone the properties from the source effect to the new effect
            this.StatType = source.StatType;  // Copy stat type
            // The other fields are copied as is.
            this.EvalType = source.EvalType; // Copy effect type
            // Copied unchanged.
            this.Duration = source.Duration;  // Copy effect duration
            // Copied unchanged.
            this.Amount = source.Amount;    // Copy effect amount
        }


        // Property to get or set the stat type to modify
        public HeroStatTypes StatType { get => this.statType; set => this.statType = value; }


        // Property to get or set the type of modification
        public EvaluationType EvalType { get => this.evalType; set => this.evalType = value; }


        // The value to apply to the stat
        public float Amount { get => this.amount; set => this.amount = value; }


        // The duration of the effect
        public int Duration { get => this.duration; set => this.duration = value; }
    }


    // An effect that changes the status of its target
    public class StatusEffect2 : SkillEffect
    {
        // The duration of the status change
        private int duration;

        // The chance to success (%) of the status change
        private int probability;

        // The status turned to
        private HeroStatus changedStatus;

        // Default constructor that initializes the effect properties
        public StatusEffect2() : this(0, HeroStatus.None, 100)
        {
        }

        // Parameterized constructor with a guaranteed status change
        public StatusEffect2(int durationSeconds, HeroStatus modifiedStatus) : this(durationSeconds, modifiedStatus, 100)
        {
        }

        // Parameterized constructor that initializes the effect based on the given duration, status and probability
        // The change of status is not guaranteed. 100 means success 100%, 0 means fail 100%
        public StatusEffect2(int durationSeconds, HeroStatus modifiedStatus, int probablity)
        {
            // Initialize the effect's duration
            this.Duration = durationSeconds;

            // The status to be set by this effect
            this.ChangedStatus = modifiedStatus;

            // Initialize the probability of the status change
            this.Probability = probablity;
        }

        // Copy constructor that creates a new StatusEffect2 based on an existing one
        public StatusEffect2(StatusEffect2 source)
        {
            // No Priority is set in any constructor, so status changes keep the base default
            // Normal.
            if (source == null)
            {
                // Copying from null is rejected.
                throw new ArgumentNullException(nameof(source));
            }

            // Clone the properties from the source effect to the new effect
            this.Duration = source.Duration;  // Copied duration
            // Copied unchanged.
            this.ChangedStatus = source.ChangedStatus;  // Copied status
            // Not clamped; values outside 0 to 100 are kept as given.
            this.Probability = source.Probability;  // Copied probability
        }

        // The duration of the status change
        public int Duration { get => this.duration; set => this.duration = value; }

        // The chance to success (%) of the status change
        public int Probability { get => this.probability; set => this.probability = value; }

        // The status which this effect turns to
        public HeroStatus ChangedStatus { get => this.changedStatus; set => this.changedStatus = value; }
    }


    // An effect that targets a specific status
    public class TargetStatusEffect : SkillEffect
    {
        // The targeted status
        private HeroStatus targetStatus;


        // Default constructor that initializes the effect with no status
        public TargetStatusEffect() : this(HeroStatus.None)
        {
        }


        // Constructor that initializes the effect with the given status
        public TargetStatusEffect(HeroStatus statusCond)
        {
            // No Priority is set, so the base default Normal applies.
            this.TargetStatus = statusCond;
        }


        // Copy constructor that creates a new TargetStatusEffect based on an existing one
        public TargetStatusEffect(TargetStatusEffect source)
        {
            // Copying from null is rejected.
            if (source == null)
            {
                // Copying from null is rejected.
                throw new ArgumentNullException(nameof(source));
            }

            // Clone the properties from the source effect to the new effect
            this.TargetStatus = source.TargetStatus;
        }


        // Property to get or set the targeted status
        public HeroStatus TargetStatus { get => this.targetStatus; set => this.targetStatus = value; }
    }




    // An effect that pushes its target away
    public class KnockBackEffect : SkillEffect
    {
        // The direction to push the unit
        private UnityEngine.Vector2 direction;


        // Push duration to animate the movement
        private int duration;


        // Distance to push (in units)
        private float distance;

        // Determines where the push direction comes from
        private DirectionTypes directionType;

        // Transition of the knockback movement
        private VALMEBEX.Core.NMath.TransitionType  transition;


        // Constructor that initializes the effect based on the given data and level
        public KnockBackEffect(KnockBackEffectData data, int level)
        {
            // Ensure that the data is not null
            if (data == null)
            {
                // No Priority is set, so knockback resolves at Normal, and Direction stays at its
                // default zero vector here.
                throw new ArgumentNullException("data");
            }

            // Calculate the duration of the knockback movement based on the level
            Duration = SkillTypeCatalog.GetValueOrDefaultByClamp<int>(data.DurationByLevel, level);

            // Calculate the distance of the knockback effect based on the level
            Distance = SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.DistanceByLevel, level);

            // Set the direction type from the provided data
            DirectionType = data.DirectionType;

            // Set the transition effect type based on the data
            Transition = data.Transition;
        }


        // Constructor that creates a new KnockBackEffect based on an existing one and overrides the direction
        public KnockBackEffect(KnockBackEffect effect, UnityEngine.Vector2 direction)
        {
            // Ensure that the effect is not null
            if (effect == null)
            {
                // The direction-overriding constructor also needs a source to copy.
                throw new ArgumentNullException("effect");
            }

            // Copy properties from the original effect
            Duration = effect.Duration;
            // The source's Direction is not copied; the argument replaces it.
            Distance = effect.Distance;
            // Copied unchanged, as are the following fields.
            DirectionType = effect.DirectionType;
            // Copied unchanged.
            Transition = effect.Transition;

            // Set the direction to the new value
            Direction = direction;
        }


        // The direction the unit will be knocked back towards.
        public UnityEngine.Vector2 Direction { get => direction; private set => direction = value; }


        // How long the knockback movement lasts
        public int Duration { get => this.duration; private set => this.duration = value; }


        // Distance to push (in units)
        public float Distance { get => this.distance; private set => this.distance = value; }


        // Property to get or set where the push direction comes from
        public DirectionTypes DirectionType { get => this.directionType; private set => this.directionType = value; }


        // Property to get or set the transition for the knockback animation
        public VALMEBEX.Core.NMath.TransitionType Transition { get => this.transition; private set => this.transition = value; }
    }
}
