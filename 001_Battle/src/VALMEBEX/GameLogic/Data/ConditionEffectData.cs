using System.Collections.Generic;
using System.Text;
using Battle;
using SQLite;
using VALMEBEX.Core.IO;

namespace VALMEBEX.GameLogic.Data
{
	/// <summary>
	/// What a hero's condition (HeroCondition 1 = worst .. 5 = best) does in battle: the rates
	/// that divide skill cool times, and the chance that the ultimate's cool time resets.
	/// </summary>
	public class ConditionEffectTableCSV : ISQLiteData<int>
	{
		[PrimaryKey]
		public int Condition { get; set; }

		public float StartCoolAddrateMax { get; set; }

		public float CoolAddrateMax { get; set; }

		public float UltStartCoolAddrateMax { get; set; }

		public float UltCoolAddrateMax { get; set; }

		public float ultimate_skill_cool_reset { get; set; }

		[Ignore]
		[Computed]
		public bool IsValid
		{
			get { return this.Condition != 0; }
		}

		[Ignore]
		[Computed]
		public int PrimaryKey
		{
			get { return this.Condition; }
		}
	}

	public class ConditionEffectRepository : SQLiteRepository<int, ConditionEffectTableCSV>
	{
		private class Nested
		{
			internal static readonly ConditionEffectRepository instance = new ConditionEffectRepository();
		}

		private ConditionEffectRepository()
		{
		}

		public static ConditionEffectRepository Instance
		{
			get { return Nested.instance; }
		}

		public void Load(string filePath)
		{
			this.dataTable.Clear();

			foreach (var csv in CsvParser.Parse<ConditionEffectTableCSV>(TextFileHelper.Load(filePath, Encoding.UTF8)))
			{
				if (csv.IsValid)
					this.dataTable[csv.PrimaryKey] = csv;
			}

			this.onTheFlyCompleted = true;
		}

		/// <summary>
		/// Returns null for a condition without a row.
		/// </summary>
		public ConditionEffectTableCSV Find(int condition)
		{
			ConditionEffectTableCSV data;
			this.OnTheFly(condition);
			this.dataTable.TryGetValue(condition, out data);
			return data;
		}
	}
}
