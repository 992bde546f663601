/*
 * Loads skin rows from a CSV file and turns each one into a SkinData, stored in a shared
 * repository keyed by SkinId. SkinCSV mirrors one row, which carries three flat groups of option
 * columns. SkinData folds each group into a SkinOptionData and uses the all-default Invalid value
 * when that group's type column is 0. Lookups take a hero id and a skin id but resolve by skin id
 * alone, after calling the base class's OnTheFly hook. Add inserts or replaces a single row
 * outside of Load.
 */
namespace VALMEBEX.GameLogic.Data
{
	using System;
    using SQLite;
    using Newtonsoft.Json;

    using Battle;
    using VALMEBEX.Core.IO;
    using VALMEBEX.GameLogic.Items;

	/// <summary>
	/// One CSV row. Identity is SkinId alone: Equals, GetHashCode and PrimaryKey all use it.
	/// CompareTo instead sorts by HeroId first and then by SkinId.
	/// </summary>
	public class SkinCSV : ISQLiteData<int>, IComparable<SkinCSV>, IEquatable<SkinCSV>
    {
        public SkinCSV()
        {
        }

		[Indexed]
		public int HeroId { get; set; }

        [PrimaryKey]
        public int SkinId { get; set; }

        [Ignore]
        [Computed]
        public int PrimaryKey
        {
            get { return this.SkinId; }
        }

        /// <summary>
        /// A row whose SkinId is 0 counts as invalid.
        /// </summary>
        [Computed]
        [Ignore]
        public bool IsValid
        {
            get { return this.SkinId != 0; }
        }

        public int OptionType1 { get; set; }

		public float OptionDefault1 { get; set; }

		public float OptionEnchantIncrease1 { get; set; }

		public int OptionEnchantCostTypeId1 { get; set; }
		
		public int OptionType2 { get; set; }
		
		public float OptionDefault2 { get; set; }
		
		public float OptionEnchantIncrease2 { get; set; }
		
		public int OptionEnchantCostTypeId2 { get; set; }

		public int OptionType3 { get; set; }

		public float OptionDefault3 { get; set; }
		
		public float OptionEnchantIncrease3 { get; set; }

		public int OptionEnchantCostTypeId3 { get; set; }

		public int TagId { get; set; }
		
        public override bool Equals(object obj)
        {
            SkinCSV other = obj as SkinCSV;
            if (other == null)
                return false;

            return this.Equals(other);
        }

        public override int GetHashCode()
        {
            return this.SkinId;
        }

        public int CompareTo(SkinCSV other)
        {
            int heroIdCompare = this.HeroId.CompareTo(other.HeroId);
            if (heroIdCompare != 0)
                return heroIdCompare;

            return SkinId.CompareTo(other.SkinId);
        }

        /// <summary>
        /// Null gives false. Otherwise only SkinId is compared, so rows that differ in other
        /// columns are still equal.
        /// </summary>
        public bool Equals(SkinCSV other)
        {
            if (other == null)
                return false;

            return this.SkinId == other.SkinId;
        }
	}

	/// <summary>
	/// Invalid is default(SkinOptionData), so an option equals Invalid exactly when every field is
	/// zero. The struct's Equals compares field by field.
	/// </summary>
	public struct SkinOptionData
	{
		private static readonly SkinOptionData invalid = default(SkinOptionData);
		public static SkinOptionData Invalid { get { return invalid; } }

		public ItemStatType OptionType { get; set; }

		public float OptionDefault { get; set; }
		
		public float OptionEnchantIncrease { get; set; }

		public int OptionEnchantCostTypeId { get; set; }
	}

	public class SkinData
    {
        public SkinData(SkinCSV csv)
            : base()
        {
			if (csv == null)
				throw new ArgumentNullException("csv");

            this.HeroId = csv.HeroId;
			this.SkinId = csv.SkinId;

			// A type column of 0 throws away that group's other columns: the option becomes
			// Invalid even if default, increase or cost values are set.
			SkinOption1 = csv.OptionType1 == 0 ? SkinOptionData.Invalid : new SkinOptionData()
			{
				OptionType = (ItemStatType)csv.OptionType1,
				OptionDefault = csv.OptionDefault1,
				OptionEnchantIncrease = csv.OptionEnchantIncrease1,
				OptionEnchantCostTypeId = csv.OptionEnchantCostTypeId1
			};

			SkinOption2 = csv.OptionType2 == 0 ? SkinOptionData.Invalid : new SkinOptionData()
			{
				OptionType = (ItemStatType)csv.OptionType2,
				OptionDefault = csv.OptionDefault2,
				OptionEnchantIncrease = csv.OptionEnchantIncrease2,
				OptionEnchantCostTypeId = csv.OptionEnchantCostTypeId2
			};

			SkinOption3 = csv.OptionType3 == 0 ? SkinOptionData.Invalid : new SkinOptionData()
			{
				OptionType = (ItemStatType)csv.OptionType3,
				OptionDefault = csv.OptionDefault3,
				OptionEnchantIncrease = csv.OptionEnchantIncrease3,
				OptionEnchantCostTypeId = csv.OptionEnchantCostTypeId3
			};
			
			this.TagId = csv.TagId;
		}

        public int HeroId { get; set; }

        public int SkinId { get; set; }

		public SkinOptionData SkinOption1 { get; set; }

		public SkinOptionData SkinOption2 { get; set; }

		public SkinOptionData SkinOption3 { get; set; }
		
		/// <summary>
		/// Slots are numbered 1 to 3. Any other number returns Invalid rather than throwing.
		/// </summary>
		public SkinOptionData GetSkinOption(int slot)
		{
			switch (slot)
			{
				case 1: return SkinOption1;
				case 2: return SkinOption2;
				case 3: return SkinOption3;
			}
			return SkinOptionData.Invalid;
		}

		/// <summary>
		/// Counts the options that differ from Invalid. With type columns nonzero, 0 and nonzero,
		/// the result is 2.
		/// </summary>
		public int GetValidOptionCount()
		{
			int count = 0;
			if (SkinOption1.Equals(SkinOptionData.Invalid) == false) ++count;
			if (SkinOption2.Equals(SkinOptionData.Invalid) == false) ++count;
			if (SkinOption3.Equals(SkinOptionData.Invalid) == false) ++count;
			return count;
		}

        public int TagId { get; set; }
    }

	public class SkinDataRepository : SQLiteRepository<int, SkinCSV, SkinData>, IDataRepository
    {
        private SkinDataRepository()
            : base()
        {
        }

        #region IDataRepository member
        public void Load(string filePath)
        {
            this.Load(filePath, System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// Clears existing entries first, then adds one SkinData per parsed row, keyed by SkinId.
        /// </summary>
        public void Load(string filePath, System.Text.Encoding encoding)
        {
            if (this.HasData)
                this.dataTable.Clear();

			var csvData = TextFileHelper.Load(filePath, encoding);
			var csvDataSet = CsvParser.Parse<SkinCSV>(csvData);
			
			foreach (var csv in csvDataSet)
				this.dataTable.Add(csv.SkinId, new SkinData(csv));

			this.onTheFlyCompleted = true;
        }
        #endregion

		/// <summary>
		/// Overrides the base conversion with the same SkinData construction that Load and Add use.
		/// </summary>
		public override SkinData Translate(SkinCSV csv)
		{
			return new SkinData(csv);
		}

		/// <summary>
		/// Returns null when no skin has this id.
		/// </summary>
		public SkinData Find(int heroId, int skinId)
		{
			SkinData outData;
			if (this.TryGetValue(heroId, skinId, out outData))
				return outData;

			return null;
		}

		
		/// <summary>
		/// heroId takes no part in the lookup; only skinId is passed to OnTheFly and used as the
		/// table key.
		/// </summary>
		public bool TryGetValue(int heroId, int skinId, out SkinData data)
		{
			this.OnTheFly(skinId);
			return this.dataTable.TryGetValue(skinId, out data);
		}

        public static SkinDataRepository Instance
        {
            get { return Nested.instance; }
        }

		/// <summary>
		/// Inserts or replaces by SkinId. A null row throws ArgumentNullException before the table
		/// is touched.
		/// </summary>
		public void Add(SkinCSV csv)
		{
			if (csv == null)
				throw new ArgumentNullException("csv");

			if (this.dataTable.ContainsKey(csv.SkinId))
				this.dataTable[csv.SkinId] = new SkinData(csv);
			else
				this.dataTable.Add(csv.SkinId, new SkinData(csv));
		}

        #region Nested
        private class Nested
        {
            public static readonly SkinDataRepository instance = new SkinDataRepository();
        }
        #endregion
    }
}
