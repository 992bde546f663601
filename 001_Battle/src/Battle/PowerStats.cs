/*
 * Holds hero power figures and sums them into team totals. PowerStats fills itself from a Hero2
 * through MergeOverride. AggregatePower adds up the attack, defence, hit-point and total power of
 * many PowerStats. PowerMultipliers holds internal static factors.
 */
using System.Collections.Generic;
using VALMEBEX.Core.IO;
using Newtonsoft.Json;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic;

namespace Battle
{
	public class AggregatePower : PowerStats
	{
		/// <summary>
		/// Starts every sum at zero and adds each entry, so an empty collection gives all zeros.
		/// For example, heroes with attack 100 and 150 give 250. SkillPower has a private setter
		/// and is not summed, so it keeps its default of 0.
		/// </summary>
		internal AggregatePower(IEnumerable<PowerStats> heroPowerCollection)
		{
			this.AttackPower = 0;
			this.DefencePower = 0;
			this.HitPointPower = 0;
			this.TotalPower = 0;
			foreach (var hp in heroPowerCollection)
			{
				this.AttackPower += hp.AttackPower;
				this.DefencePower += hp.DefencePower;
				this.HitPointPower += hp.HitPointPower;
				this.TotalPower += hp.TotalPower;
			}
		}
	}

	public partial class PowerStats
	{
		internal PowerStats()
		{
		}

		internal PowerStats(Hero2 data)
		{
			this.MergeOverride(data);
		}

		#region baseline

		public int TotalPower {get; internal set;}

		public int AttackPower {get; internal set;}

		public int DefencePower {get; internal set;}

		public int HitPointPower {get; internal set;}

		public float SkillPower {get; private set;}
		#endregion
	}

	public static class PowerMultipliers
	{
		internal static float fullMultiplier = 1.0f;
		internal static float reducedMultiplier = 0.8f;

		internal static float unitMultiplier = 1.0f;

		internal static float minorBonus = 0.1f;
		internal static float smallBonus = 0.2f;
	}
}
