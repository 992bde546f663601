using System;
using System.Collections.Generic;
using VALMEBEX.Core.Diagnostics;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using VALMEBEX.GameLogic.Logic;

namespace Battle
{
	/// <summary>
	/// Empty record type with no members; it serializes to an empty JSON object.
	/// </summary>
	public partial class BlankRecord
	{
	}

	/// <summary>
	/// The data checks that the repositories' CheckValidity runs; each finding is logged as a warning.
	/// </summary>
	internal class InternalMarker
	{
		/// <summary>
		/// A per-level list is usable when it has at least one entry.
		/// </summary>
		internal static bool IsValidOnDemandData<T>(IList<T> byLevel)
		{
			return byLevel != null && byLevel.Count > 0;
		}

		internal static bool IsValueIncreaseByLevel<T>(IList<T> byLevel) where T : IComparable<T>
		{
			for (int i = 1; byLevel != null && i < byLevel.Count; ++i)
			{
				if (byLevel[i].CompareTo(byLevel[i - 1]) > 0)
					return true;
			}
			return false;
		}

		internal static bool IsValueDecreaseByLevel<T>(IList<T> byLevel) where T : IComparable<T>
		{
			for (int i = 1; byLevel != null && i < byLevel.Count; ++i)
			{
				if (byLevel[i].CompareTo(byLevel[i - 1]) < 0)
					return true;
			}
			return false;
		}

		/// <summary>
		/// The limits of a stat are the ValidDataLimit columns named after it: &lt;StatType&gt;Min and &lt;StatType&gt;Max.
		/// </summary>
		internal static void CheckOptionValueRange(string source, int id, ItemOption option, ValidDataLimit limit)
		{
			if (option.StatType == ItemStatType.None || limit == null)
				return;

			var min = typeof(ValidDataLimit).GetProperty(option.StatType + "Min");
			var max = typeof(ValidDataLimit).GetProperty(option.StatType + "Max");
			if (min == null || max == null)
				return;

			float minValue = (float)min.GetValue(limit, null);
			float maxValue = (float)max.GetValue(limit, null);
			if (option.Value < minValue || option.Value > maxValue)
				FMLogger.Warning("[{0}] Invalid option. [{1}] {2} [{3}] not inside [{4} ~ {5}]", source, id, option.StatType, option.Value, minValue, maxValue);
		}

		internal static void CheckSetOptionValue(string source, int setId, ItemOption option, ValidDataLimit limit)
		{
			CheckOptionValueRange(source, setId, option, limit);
		}

		/// <summary>
		/// Damage aimed only at allies, or healing aimed only at enemies, is a data slip.
		/// </summary>
		internal static void CheckSynergyParams(string source, int skillId, TargetSide side, IEnumerable<LogicEffectData> effects)
		{
			if (effects == null)
				return;

			foreach (var effect in effects)
			{
				if (effect is DamageEffectData && (side == TargetSide.Ally || side == TargetSide.Ally_ExceptSelf || side == TargetSide.Self))
					FMLogger.Warning("[{0}] skill [{1}] deals damage to its own side [{2}]", source, skillId, side);
				else if (effect is GainLifeEffectData && side == TargetSide.Enemy)
					FMLogger.Warning("[{0}] skill [{1}] heals the enemy side", source, skillId);
			}
		}
	}
}
