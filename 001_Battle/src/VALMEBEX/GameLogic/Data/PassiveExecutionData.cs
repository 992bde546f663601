/*
 * Describes how a passive runs: the event that triggers it, an expression, a targeting rule and
 * the effects to apply. The aura form adds effect lists for activation and deactivation.
 */
using System.Collections.Generic;

namespace VALMEBEX.GameLogic.Data
{
	public class PassiveExecutionData
	{
		public PassiveExecutionData()
		{
			this.TargetingRule = new Battle.TargetSelector();
			this.EffectData = new List<LogicEffectData>();
		}

		public PassiveTriggerEvents TriggerEvent { get; set; }
		public string TriggerExpression { get; set; }
		public Battle.TargetSelector TargetingRule { get; set; }
		public ICollection<LogicEffectData> EffectData { get; set; }
	}

	public class AuraPassiveExecutionData : PassiveExecutionData
	{
		/// <summary>
		/// The base constructor runs first, so an aura starts with its targeting rule and all three
		/// effect collections non-null.
		/// </summary>
		public AuraPassiveExecutionData()
		{
			this.ActivatedEffectData = new List<LogicEffectData>();
			this.DeactivatedEffectData = new List<LogicEffectData>();
		}

		public ICollection<LogicEffectData> ActivatedEffectData { get; set; }
		public ICollection<LogicEffectData> DeactivatedEffectData { get; set; }
	}
}
