/*
 * Flattens a SkillEffect into plain event data: the invoker's and target's entity ids, the source
 * id, an effect category and a duration. The constructor picks the category by runtime type checks
 * and reads a duration only from stat-change effects, leaving every other effect with zero.
 */
namespace Battle
{
	using VALMEBEX.GameLogic.Logic;
	using VALMEBEX.GameLogic.Skills;
	using System;

	public class EffectEventArgs : EventArgs
	{
		private VALMEBEX.GameLogic.Logic.EntityId attackerId;
		private VALMEBEX.GameLogic.Logic.EntityId targetId;
		private int sourceId;
		private int duration;
		private LogicEffectType type;

		public EffectEventArgs (SkillEffect effect)
		{
			if (effect == null) {
				throw new ArgumentNullException ("effect");
			}
			// Invoker and Target are dereferenced directly, so the effect must already have both
			// set.
			this.AttackerId = effect.Invoker.EntityId;
			this.TargetId = effect.Target.EntityId;
			this.SourceId = effect.SourceId;
			this.Duration = 0;
			this.Type = LogicEffectType.None;
			// The checks are independent ifs, not else-ifs: an effect matching several of these
			// types ends with the last matching category, and StatChange, checked last, overrides
			// all the others.
			if (effect is DamageEffect) {
				this.Type = LogicEffectType.Damage;
			}
			if (effect is ModifySkillEffect) {
				this.Type = LogicEffectType.ModifyCoolTime;
			}
			if (effect is GainLifeEffect) {
				this.Type = LogicEffectType.GainLife;
			}
			if (effect is LifeStealEffect) {
				this.Type = LogicEffectType.LifeSteal;
			}
			StatChangeEffect statChange = effect as StatChangeEffect;
			if (statChange != null) {
				this.Duration = statChange.Duration;
				this.Type = LogicEffectType.StatChange;
			}
		}

		public VALMEBEX.GameLogic.Logic.EntityId AttackerId {
			get {
				return this.attackerId;
			}
			private set {
				this.attackerId = value;
			}
		}

		public VALMEBEX.GameLogic.Logic.EntityId TargetId {
			get {
				return this.targetId;
			}
			private set {
				this.targetId = value;
			}
		}

		public int SourceId {
			get {
				return this.sourceId;
			}
			private set {
				this.sourceId = value;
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

		public LogicEffectType Type {
			get {
				return this.type;
			}
			private set {
				this.type = value;
			}
		}
	}

}
