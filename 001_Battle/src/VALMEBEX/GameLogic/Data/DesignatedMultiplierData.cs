using SQLite;
using VALMEBEX.GameLogic.Character;

namespace VALMEBEX.GameLogic.Data
{
	/// <summary>
	/// A skill whose damage is multiplied against one hero type (a row per skill id).
	/// </summary>
	public class DesignatedMultiplierData : ISQLiteData<int>
	{
		[PrimaryKey]
		public int SkillId { get; set; }

		public HeroTypes HeroType { get; set; }

		public float Multiplier { get; set; }

		[Ignore]
		public bool IsValid
		{
			get { return this.SkillId != 0; }
		}

		[Ignore]
		public int PrimaryKey
		{
			get { return this.SkillId; }
		}
	}

	public class DesignatedMultiplierDataRepository : SQLiteRepository<int, DesignatedMultiplierData>
	{
		private class Nested
		{
			internal static readonly DesignatedMultiplierDataRepository instance = new DesignatedMultiplierDataRepository();
		}

		private DesignatedMultiplierDataRepository()
		{
		}

		public static DesignatedMultiplierDataRepository Instance
		{
			get { return Nested.instance; }
		}

		/// <summary>
		/// Returns null for a skill without a row.
		/// </summary>
		public DesignatedMultiplierData Find(int skillId)
		{
			DesignatedMultiplierData data;
			this.OnTheFly(skillId);
			this.dataTable.TryGetValue(skillId, out data);
			return data;
		}
	}
}
