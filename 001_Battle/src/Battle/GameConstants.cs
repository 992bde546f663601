/*
 * Holds fixed battle limits, chances and caps as compile-time constants, plus two read-only
 * properties that expose private static values.
 */
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Character;

namespace Battle
{
	/// <summary>
	///     实验统计的固有硬编码
	/// </summary>
	public static class GameConstants
	{
		public const int StrategyCardLimit = 5;

		public const int HeroCountLimit = 3;

		public const int TeamSizeLimit = 6;

		public const int ReviveLimit = 10;

		public const int RoundLimit = 6;

		public const int FrameLimit = 30;

		public const int ActionLimit = 20;

		public const float CriticalChance = 0.05f;

		public const int DefenceLimit = 25;

		public const float DodgeChance = 0.10f;

		public const int MaxDamageCap = 333333;

		public const int ComboLimit = 20;

		public const int HealCap = 1200;

		/// <summary>
		/// Equal to int.MaxValue, which is 2147483647.
		/// </summary>
		public const int MaxIntValue = int.MaxValue;

		private const string StatisticsSalt = "REPLACE_ME_KEY16";
		private static int _defaultDurationValue = 3600;

		/// <summary>
		/// The property has no setter, so callers can only read the private field behind it.
		/// </summary>
		public static int DefaultDurationValue
		{
			get { return _defaultDurationValue; }
		}

		/// <summary>
		/// Returns the private constant StatisticsSalt.
		/// </summary>
		public static string ProjectTag
		{
			get { return StatisticsSalt; }
		}
	}
}
