using System.Collections.Generic;
using Battle;
using VALMEBEX.GameLogic.Skills;

namespace VALMEBEX.GameLogic.Data
{
	/// <summary>
	/// One ability of a strategy card: whom it targets and the effects it applies (at level 1).
	/// The JSON names the concrete type with $type.
	/// </summary>
	public abstract class CardAbilityData
	{
		protected CardAbilityData()
		{
			this.LogicEffects = new List<LogicEffectData>();
		}

		public TargetSelector TargetingRule { get; set; }

		public IList<LogicEffectData> LogicEffects { get; private set; }
	}

	public class LogicEffectAbilityData : CardAbilityData
	{
	}

	/// <summary>
	/// Damage rolled between the bounds when the ability is built.
	/// </summary>
	public class RandomDamageAbilityData : CardAbilityData
	{
		public int MinDamage { get; set; }

		public int MaxDamage { get; set; }

		public float MinProportion { get; set; }

		public float MaxProportion { get; set; }

		public DamageTypes DamageType { get; set; }

		public bool IsTrueDamage { get; set; }

		public ProportionSourceTypes ProportionalDamageSource { get; set; }
	}

	public class RandomGainLifeAbilityData : CardAbilityData
	{
		public int MinAmount { get; set; }

		public int MaxAmount { get; set; }

		public float MinProportion { get; set; }

		public float MaxProportion { get; set; }

		public ProportionSourceTypes ProportionalSource { get; set; }
	}

	public class ConditionalLogicEffectAbilityData : CardAbilityData
	{
		public string TriggerCondition { get; set; }
	}

	public class CreateBattleGroundObjectAbilityData : CardAbilityData
	{
		public int CheckPeriod { get; set; }

		public int Count { get; set; }

		public int Duration { get; set; }

		public float Radius { get; set; }
	}

	public class DOTLogicEffectAbilityData : CardAbilityData
	{
		public int DotCount { get; set; }

		public int DotInterval { get; set; }

		public int StartDelay { get; set; }
	}

	public class FactoredLogicEffectAbilityData : CardAbilityData
	{
		public FactorCalculatorFunc Calculator { get; set; }
	}

	/// <summary>
	/// Pivot effects hit the first targets; chain effects jump on to allies and/or enemies.
	/// </summary>
	public class PivotChainAbilityData : CardAbilityData
	{
		public PivotChainAbilityData()
		{
			this.PivotEffectData = new List<LogicEffectData>();
			this.ChainEffectData = new List<LogicEffectData>();
		}

		public bool AllyChain { get; set; }

		public bool EnemyChain { get; set; }

		public int MaxChainCount { get; set; }

		public IList<LogicEffectData> PivotEffectData { get; private set; }

		public IList<LogicEffectData> ChainEffectData { get; private set; }
	}

	public class TargetChangeAbilityData : CardAbilityData
	{
		public int Duration { get; set; }

		/// <summary>
		/// Whose target is changed (the targeting rule picks the new target).
		/// </summary>
		public TargetSelector TargetChangedSubject { get; set; }
	}
}
