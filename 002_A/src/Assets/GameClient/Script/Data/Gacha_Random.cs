/*
 * Defines the gacha ratio row, keyed by grade and holding four float ratio columns. Also defines
 * one shared repository that stores these rows by that grade.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;

namespace Assets.GameClient.Script.Data
{
	public class GachaRatioCSV : ISQLiteData<int>
	{
		[SQLite.PrimaryKey]
		public int Grade { get; set; }
		/// <summary>
		/// A grade of 0 marks the row as invalid, so grade numbering has to start above zero.
		/// </summary>
		[SQLite.Ignore]
		public bool IsValid { get { return Grade != 0; } }

		public float CashGacha_1 { get; set; }
		public float CashGacha_11 { get; set; }
		public float TodayLegend_1 { get; set; }
		public float TodayLegend_11 { get; set; }

		[SQLite.Ignore]
		public int PrimaryKey { get { return Grade; } }
	}

	public class GachaRatioSQLiteRepository : SQLiteRepository<int, GachaRatioCSV>
	{
		private GachaRatioSQLiteRepository() { }

		static public GachaRatioSQLiteRepository Instance { get { return Nested.instance; } }

		class Nested
		{
			static Nested() { }
			/// <summary>
			/// The instance is built the first time Instance is read. The empty static constructor
			/// keeps the runtime from initializing Nested any earlier.
			/// </summary>
			static internal readonly GachaRatioSQLiteRepository instance = new GachaRatioSQLiteRepository();
		}
	}
}   // namespace Assets.GameClient.Script.Data
