/*
 * Defines a tag row as stored (TagCSV) and its typed form (TagData), with constructors that
 * convert in both directions. Stat types are ints in the row and ItemStatType in TagData, and each
 * conversion is a plain cast, so a round trip keeps the numeric values.
 */
namespace VALMEBEX.GameLogic.Data
{
	using System;
    using SQLite;

    using Newtonsoft.Json;

    using Battle;
    using VALMEBEX.Core.IO;
    using VALMEBEX.GameLogic.Items;

    public class TagCSV : ISQLiteData<int>
    {
        public TagCSV()
        {
        }

		/// <summary>
		/// Copies a TagData back into row form, casting each stat type to its int value.
		/// </summary>
		public TagCSV(TagData data)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			this.Id = data.Id;
			this.UniqueName = data.UniqueName;
			DefaultStatType = (int)data.DefaultStatType;
			DefaultStatValue = data.DefaultStatValue;
			OptionStatType = (int)data.OptionStatType;
			OptionStatValue = data.OptionStatValue;
		}
		
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// Any Id of 0 or above counts as valid; only negative ids do not. SkinCSV, by contrast,
        /// treats 0 as invalid.
        /// </summary>
        [Ignore]
        [Computed]
		public bool IsValid
        {
            get { return Id > -1; }
        }

        public string UniqueName { get; set; }
		
		public int DefaultStatType { get; set; }
		
		public float DefaultStatValue { get; set; }
		
		public int OptionStatType { get; set; }
		
		public float OptionStatValue { get; set; }

        [Ignore]
        [Computed]
        public int PrimaryKey
        {
            get { return this.Id; }
        }
    }

    public class TagData
    {
        /// <summary>
        /// Casts the stored ints to ItemStatType without range checks, so a number with no matching
        /// member becomes an unnamed enum value.
        /// </summary>
        public TagData(TagCSV csv)
            : base()
        {
			if (csv == null)
				throw new ArgumentNullException("csv");

			Id = csv.Id;
			UniqueName = csv.UniqueName;
			DefaultStatType = (ItemStatType)csv.DefaultStatType;
			DefaultStatValue = csv.DefaultStatValue;
			OptionStatType = (ItemStatType)csv.OptionStatType;
			OptionStatValue = csv.OptionStatValue;
        }

        public int Id { get; set; }

        public string UniqueName { get; set; }

		public ItemStatType DefaultStatType { get; set; }

		public float DefaultStatValue { get; set; }

		public ItemStatType OptionStatType { get; set; }

		public float OptionStatValue { get; set; }
    }
}
