/*
 * Holds a battle's list of skill effects, a comparer for them and a random generator, and exposes
 * four events whose subscribe and unsubscribe accessors are synchronized. The generator is handed
 * in rather than created, so the bus shares whichever instance, and therefore whichever random
 * sequence, its creator passes; the effect list and comparer start fresh for each bus.
 */
namespace Battle
{
	using VALMEBEX.Core.NMath;
	using VALMEBEX.GameLogic.Logic;
	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;

	public sealed partial class BattleEventBus
	{
		private List<SkillEffect> effects;
		private SkillEffectComparer effectComparer;
		private MersenneTwister random;
		private EventHandler<DamageDealtEventArgs> skillCast;
		private EventHandler<DamageResultEventArgs> heroSummoned;
		private EventHandler<ValueChangedEventArgs> frameAdvanced;
		private EventHandler<EffectEventArgs> effectApplied;

		public BattleEventBus (MersenneTwister random)
		{
			this.effects = new List<SkillEffect> ();
			this.effectComparer = new SkillEffectComparer ();
			this.random = random;
		}

		public event EventHandler<DamageDealtEventArgs> SkillCast {
			// Synchronized takes a lock on this instance for the accessor call, so concurrent
			// subscriptions cannot overwrite each other's combined delegate.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				this.skillCast += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				this.skillCast -= value;
			}
		}

		public event EventHandler<DamageResultEventArgs> HeroSummoned {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				this.heroSummoned += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				this.heroSummoned -= value;
			}
		}

		public event EventHandler<ValueChangedEventArgs> FrameAdvanced {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				this.frameAdvanced += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				this.frameAdvanced -= value;
			}
		}

		public event EventHandler<EffectEventArgs> EffectApplied {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				this.effectApplied += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				this.effectApplied -= value;
			}
		}
	}

}
