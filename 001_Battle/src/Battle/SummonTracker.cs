/*
 * Keeps a set of timed summon records and, on construction, subscribes to the battle's DamageDealt
 * event; a null battle is rejected.
 */
namespace Battle
{
	using VALMEBEX.GameLogic.Logic;
	using System;
	using System.Collections.Generic;

	public sealed partial class SummonTracker
	{
		private HashSet<TimedEffect<SummonRecord>> summons = new HashSet<TimedEffect<SummonRecord>> ();

		public SummonTracker (BattleBase battle)
		{
			if (battle == null) {
				throw new ArgumentNullException ("battle");
			}
			battle.DamageDealt += new EventHandler<KillEventArgs> (this.OnDamageDealt);
		}
	}

}
