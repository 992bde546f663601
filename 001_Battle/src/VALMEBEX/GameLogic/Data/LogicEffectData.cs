/*
 * Plain data classes describe the effects that a skill or passive can apply, and Newtonsoft.Json
 * reads and writes them. Each concrete class derives from the empty LogicEffectData, so one
 * collection can hold any mix of them, as PassiveExecutionData does. Per-level values sit in lists
 * that the constructors create, and ShouldSerialize methods make the serializer skip some of those
 * lists when they are empty. Enum properties marked with StringEnumConverter are written by name
 * instead of by number. The DefaultValue attributes match what the constructor or the type's
 * default already gives.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using VALMEBEX.Core.NMath;
using VALMEBEX.GameLogic.Skills;
using VALMEBEX.GameLogic.Items;
namespace VALMEBEX.GameLogic.Data
{
	/// <summary>
	/// Has no members, so code holding a LogicEffectData must cast to a concrete class to read
	/// anything.
	/// </summary>
	public abstract class LogicEffectData
	{
		protected LogicEffectData()
		{
		}
	}

	public class DamageEffectData : LogicEffectData
	{
		/// <summary>
		/// Every list here starts empty rather than null, so readers can check Count without a null
		/// test.
		/// </summary>
		public DamageEffectData()
		{
			this.DamageType = VALMEBEX.GameLogic.Skills.DamageTypes.None;
			this.AmountByLevel = new List<long>();
			this.IsTrueDamage = false;
			this.CanCriticalAndEvade = false;
			this.IsRangeAttack = false;
			this.BonusDamageSource = VALMEBEX.GameLogic.Character.HeroStatTypes.None;
			this.BonusProportionByLevel = new List<float>();
			this.ProportionalDamageSource = VALMEBEX.GameLogic.Skills.ProportionSourceTypes.None;
			this.PenetrationByLevel = new List<float>();
			this.ProportionalDamageByLevel = new List<float>();
			this.LifeStealByLevel = new List<float>();
		}

		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public VALMEBEX.GameLogic.Skills.DamageTypes DamageType { get; set; }
		/// <summary>
		/// The setter is private, so Json.NET fills this existing list on read instead of assigning
		/// a new one; amounts here are long, while the other lists hold floats.
		/// </summary>
		public IList<long> AmountByLevel { get; private set; }
		[DefaultValue(VALMEBEX.GameLogic.Character.HeroStatTypes.None)]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public VALMEBEX.GameLogic.Character.HeroStatTypes BonusDamageSource { get; set; }
		public IList<float> BonusProportionByLevel { get; private set; }

		/// <summary>
		/// Json.NET calls ShouldSerialize plus the property name before writing that property; an
		/// empty list is left out of the output, and a missing list reads back as the empty list
		/// made by the constructor.
		/// </summary>
		public bool ShouldSerializeBonusProportionByLevel()
		{
			return this.BonusProportionByLevel != null && this.BonusProportionByLevel.Count > 0;
		}

		[DefaultValue(VALMEBEX.GameLogic.Skills.ProportionSourceTypes.None)]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public VALMEBEX.GameLogic.Skills.ProportionSourceTypes ProportionalDamageSource { get; set; }
		public IList<float> ProportionalDamageByLevel { get; private set; }

		public bool ShouldSerializeProportionalDamageByLevel()
		{
			return this.ProportionalDamageByLevel != null && this.ProportionalDamageByLevel.Count > 0;
		}

		public IList<float> PenetrationByLevel { get; private set; }

		public bool ShouldSerializePenetrationByLevel()
		{
			return this.PenetrationByLevel != null && this.PenetrationByLevel.Count > 0;
		}

		/// <summary>
		/// The constructor sets the same false; DefaultValue only changes output when the
		/// serializer's DefaultValueHandling setting uses it.
		/// </summary>
		[DefaultValue(false)]
		public bool IsTrueDamage { get; set; }
		[DefaultValue(false)]
		public bool CanCriticalAndEvade { get; set; }
		[DefaultValue(false)]
		public bool IsRangeAttack { get; set; }
		/// <summary>
		/// Life steal per level attached to a damage hit, held apart from the separate
		/// LifeStealEffectData class below.
		/// </summary>
		public IList<float> LifeStealByLevel { get; private set; }

		public bool ShouldSerializeLifeStealByLevel()
		{
			return this.LifeStealByLevel != null && this.LifeStealByLevel.Count > 0;
		}
	}

	public class GainLifeEffectData : LogicEffectData
	{
		public GainLifeEffectData()
		{
			this.AmountByLevel = new List<float>();
			this.BonusSource = VALMEBEX.GameLogic.Character.HeroStatTypes.None;
			this.BonusProportionByLevel = new List<float>();
			this.ProportionalGainLifeSource = VALMEBEX.GameLogic.Skills.ProportionSourceTypes.None;
			this.ProportionalGainLifeByLevel = new List<float>();
		}

		/// <summary>
		/// Amounts here are floats, whereas damage amounts are long integers.
		/// </summary>
		public IList<float> AmountByLevel { get; private set; }
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public VALMEBEX.GameLogic.Character.HeroStatTypes BonusSource { get; set; }
		public IList<float> BonusProportionByLevel { get; private set; }

		public bool ShouldSerializeBonusProportionByLevel()
		{
			return this.BonusProportionByLevel != null && this.BonusProportionByLevel.Count > 0;
		}

		/// <summary>
		/// Unlike the damage class, this enum has no StringEnumConverter, so it is written as a
		/// number unless the serializer settings add a converter.
		/// </summary>
		[DefaultValue(VALMEBEX.GameLogic.Skills.ProportionSourceTypes.None)]
		public VALMEBEX.GameLogic.Skills.ProportionSourceTypes ProportionalGainLifeSource { get; set; }
		public IList<float> ProportionalGainLifeByLevel { get; private set; }

		public bool ShouldSerializeProportionalGainLifeByLevel()
		{
			return this.ProportionalGainLifeByLevel != null && this.ProportionalGainLifeByLevel.Count > 0;
		}
	}

	public class LifeStealEffectData : LogicEffectData
	{
		public LifeStealEffectData()
		{
			this.AmountByLevel = new List<float>();
			this.BonusSource = VALMEBEX.GameLogic.Character.HeroStatTypes.None;
			this.BonusProportionByLevel = new List<float>();
			this.ProportionalLifeStealSource = VALMEBEX.GameLogic.Skills.ProportionSourceTypes.None;
			this.ProportionalLifeStealByLevel = new List<float>();
		}

		public IList<float> AmountByLevel { get; private set; }
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public VALMEBEX.GameLogic.Character.HeroStatTypes BonusSource { get; set; }
		public IList<float> BonusProportionByLevel { get; private set; }

		public bool ShouldSerializeBonusProportionByLevel()
		{
			return this.BonusProportionByLevel != null && this.BonusProportionByLevel.Count > 0;
		}

		/// <summary>
		/// Also has no StringEnumConverter, so it is written as a number by default.
		/// </summary>
		[DefaultValue(VALMEBEX.GameLogic.Skills.ProportionSourceTypes.None)]
		public VALMEBEX.GameLogic.Skills.ProportionSourceTypes ProportionalLifeStealSource { get; set; }
		public IList<float> ProportionalLifeStealByLevel { get; private set; }

		public bool ShouldSerializeProportionalLifeStealByLevel()
		{
			return this.ProportionalLifeStealByLevel != null && this.ProportionalLifeStealByLevel.Count > 0;
		}
	}

	public class StatChangeEffectData : LogicEffectData
	{
		public StatChangeEffectData()
		{
			this.StatType = VALMEBEX.GameLogic.Character.HeroStatTypes.None;
			// EvalType starts as DefaultStatMultiply rather than a None value.
			this.EvalType = VALMEBEX.GameLogic.Skills.EvaluationType.DefaultStatMultiply;
			this.AmountByLevel = new List<float>();
			this.DurationByLevel = new List<int>();
		}

		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public VALMEBEX.GameLogic.Character.HeroStatTypes StatType { get; set; }
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public VALMEBEX.GameLogic.Skills.EvaluationType EvalType { get; set; }
		/// <summary>
		/// AmountByLevel and DurationByLevel are separate lists, and nothing here keeps their
		/// lengths equal.
		/// </summary>
		public IList<float> AmountByLevel { get; private set; }
		public IList<int> DurationByLevel { get; private set; }
	}

	public class StatusAddEffectData : LogicEffectData
	{
		public StatusAddEffectData()
		{
			this.TargetStatus = VALMEBEX.GameLogic.Character.HeroStatus.None;
			this.DurationByLevel = new List<int>();
			// Probabilities are stored as whole numbers, not as fractions.
			this.ProbabilityByLevel = new List<int>();
		}

		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public VALMEBEX.GameLogic.Character.HeroStatus TargetStatus { get; set; }
		public IList<int> DurationByLevel { get; private set; }
		public IList<int> ProbabilityByLevel { get; private set; }
	}

	public class StatusRemoveEffectData : LogicEffectData
	{
		public StatusRemoveEffectData()
		{
			// Only names the status to remove and carries no per-level values.
			this.TargetStatus = VALMEBEX.GameLogic.Character.HeroStatus.None;
		}

		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public VALMEBEX.GameLogic.Character.HeroStatus TargetStatus { get; set; }
	}

	public class KnockBackEffectData : LogicEffectData
	{
		public KnockBackEffectData()
		{
			this.DurationByLevel = new List<int>();
			this.DistanceByLevel = new List<float>();
			// These constructor values match the DefaultValue attributes on the properties below.
			this.DirectionType = DirectionTypes.FromGameEntityToTarget;
			this.Transition = TransitionType.Linear;
		}

		public IList<int> DurationByLevel { get; private set; }
		public IList<float> DistanceByLevel { get; private set; }
		[DefaultValue(DirectionTypes.FromGameEntityToTarget)]
		public DirectionTypes DirectionType { get; set; }
		[DefaultValue(TransitionType.Linear)]
		public TransitionType Transition { get; set; }
	}

	public class PullingEffectData : LogicEffectData
	{
		public PullingEffectData()
		{
			this.DurationByLevel = new List<int>();
			// Distance is one value for every level, unlike the duration list.
			this.Distance = 0f;
			this.TransitionType = TransitionType.Linear;
		}

		public IList<int> DurationByLevel { get; private set; }
		public float Distance { get; set; }
		/// <summary>
		/// The property shares its name with its type; it has no converter, so it is written as a
		/// number.
		/// </summary>
		public TransitionType TransitionType { get; set; }
	}

	public class ModifySkillEffectData : LogicEffectData
	{
		public ModifySkillEffectData()
		{
			this.TargetProperty = VALMEBEX.GameLogic.Character.HeroSkillProperty.None;
			this.AmountByLevel = new List<int>();
			this.ProportionalAmountByLevel = new List<float>();
			this.DurationByLevel = new List<int>();

			// ApplySlots names the skill slots the change applies to and starts empty.
			this.ApplySlots = new List<VALMEBEX.GameLogic.Character.SkillSlots>();
		}

		public VALMEBEX.GameLogic.Character.HeroSkillProperty TargetProperty { get; set; }
		public IList<VALMEBEX.GameLogic.Character.SkillSlots> ApplySlots { get; private set; }

		public IList<int> AmountByLevel { get; private set; }
		public IList<float> ProportionalAmountByLevel { get; private set; }
		public IList<int> DurationByLevel { get; private set; }
	}

	public class ReviveEffectData : LogicEffectData
	{
		/// <summary>
		/// Needs no setup: the C# defaults of 0 and false match the DefaultValue attributes.
		/// </summary>
		public ReviveEffectData()
		{
		}

		[DefaultValue(0f)]
		public float HitPointRate { get; set; }
		[DefaultValue(false)]
		public bool ResetCoolTime { get; set; }
	}

	public class OrderChangeEffectData : LogicEffectData
	{
		public OrderChangeEffectData()
		{
			this.ChangedOrder = VALMEBEX.GameLogic.Character.HeroOrder.None;
			this.DurationByLevel = new List<int>();
		}

		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public VALMEBEX.GameLogic.Character.HeroOrder ChangedOrder { get; set; }
		public IList<int> DurationByLevel { get; private set; }
	}

	public class OrderRemoveEffectData : LogicEffectData
	{
		public OrderRemoveEffectData()
		{
			this.TargetOrder = VALMEBEX.GameLogic.Character.HeroOrder.None;
		}

		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public VALMEBEX.GameLogic.Character.HeroOrder TargetOrder { get; set; }
	}

	public class SummonEffectData : LogicEffectData
	{
		public SummonEffectData()
		{
			this.LevelByLevel = new List<int>();
			this.CountByLevel = new List<int>();
			this.DurationByLevel = new List<int>();
			// Maps an ItemSlot to an int and starts empty; a Dictionary rejects a second entry for
			// the same slot.
			this.ItemTable = new Dictionary<ItemSlot, int>();
		}

		/// <summary>
		/// HeroId has no constructor value and stays 0 until it is set.
		/// </summary>
		public int HeroId { get; set; }
		public IList<int> LevelByLevel { get; private set; }
		public IList<int> CountByLevel { get; private set; }
		public IDictionary<ItemSlot, int> ItemTable { get; private set; }

		[DefaultValue(false)]
		public bool CanDuplicate { get; set; }
		[DefaultValue(false)]
		public bool IsIndependent { get; set; }
		[DefaultValue(false)]
		public bool IsMinion { get; set; }
		/// <summary>
		/// The constructor does not set PositionType, so it starts at the enum's zero value.
		/// </summary>
		[DefaultValue(SummonPositionType.SummonerPosition)]
		public SummonPositionType PositionType { get; set; }
		public IList<int> DurationByLevel { get; private set; }
	}

	public class AddPassiveEffectData : LogicEffectData
	{
		public AddPassiveEffectData()
		{
			this.DurationByLevel = new List<int>();
			// ExecutionData has a public setter, so deserialization or callers may replace the
			// instance made here.
			this.ExecutionData = new PassiveExecutionData();
		}

		public IList<int> DurationByLevel { get; private set; }
		public PassiveExecutionData ExecutionData { get; set; }
	}

	public class AddAuraPassiveEffectData : LogicEffectData
	{
		public AddAuraPassiveEffectData()
		{
			this.DurationByLevel = new List<int>();
			// Same pattern with AuraPassiveExecutionData, whose constructor also creates its
			// activated and deactivated effect lists.
			this.ExecutionData = new AuraPassiveExecutionData();
		}

		public IList<int> DurationByLevel { get; private set; }
		public AuraPassiveExecutionData ExecutionData { get; set; }
	}

	public class ThornsEffectData : LogicEffectData
	{
		public ThornsEffectData()
		{
			this.DurationByLevel = new List<int>();
			// Durations are integers while reflection rates are floats; both lists start empty.
			this.ReflectionRateByLevel = new List<float>();
		}

		public IList<int> DurationByLevel { get; private set; }
		public IList<float> ReflectionRateByLevel { get; private set; }
	}
}
