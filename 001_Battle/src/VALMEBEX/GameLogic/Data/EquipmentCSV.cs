/*
 * Describes one equipment row of a SQLite table keyed by EquipmentId. Each row holds a base stat,
 * three numbered option slots, a grade-6 hidden option, a special option, sell prices, enchant and
 * elevation costs, and shop ordering fields. LocalEquipName and Description are marked LocaleText,
 * separately from the plain EquipName. The computed PrimaryKey and IsValid members let generic
 * ISQLiteData code read the key and tell a loaded row from an empty one.
 */
using Battle;
using VALMEBEX.GameLogic.Items;

using SQLite;

namespace VALMEBEX.GameLogic.Data
{
    public class EquipmentCSV : LocaleCSVData, ISQLiteData, ISQLiteData<int>
    {
        /// <summary>
        /// Text columns start as empty strings rather than null, and numeric columns start at zero.
        /// EquipmentId is left at 0, so a freshly built row reports IsValid as false until a key is
        /// loaded into it.
        /// </summary>
        public EquipmentCSV()
        {
            Grade = 0;
            EquipName = string.Empty;
            LocalEquipName = string.Empty;
            Description = string.Empty;
            DefaultStatType = 0;
            DefaultStatValue = 0;
            OptionType1 = 0;
            OptionValue1 = 0;
            OptionType2 = 0;
            OptionValue2 = 0;
            OptionType3 = 0;
            OptionValue3 = 0;
            Grade6HiddenOptionType = 0;
            Grade6HiddenOptionValue = 0;
            SpecialOption = 0;
            SpecialOptionType = 0;
            SpecialOptionValue = 0;
            ItemSetId = 0;
            SellValue = 0;
            SellMagicStone = 0;
            ItemOrigin = string.Empty;
            Icon = string.Empty;
            EnchantFeedXP = 0;
            EnchantType = 0;
            ElevationId = 0;
            CollectionCategory = 0;
			SortId = 0;
            LimitBreak = 0;
        }

        /// <summary>
        /// This is the row identity. PrimaryKey and IsValid both read it, and a value of 0 means
        /// there is no row.
        /// </summary>
        [PrimaryKey]
        public int EquipmentId { get; set; }
        public int Grade { get; set; }
        public string EquipName { get; set; }
        [LocaleText]
        public string LocalEquipName { get; set; }
        public int EquipPart { get; set; }
        [LocaleText]
        public string Description { get; set; }

        public int DefaultStatType { get; set; }
        public float DefaultStatValue { get; set; }
        public int OptionType1 { get; set; }
        public float OptionValue1 { get; set; }
        public int OptionType2 { get; set; }
        public float OptionValue2 { get; set; }
        public int OptionType3 { get; set; }
        public float OptionValue3 { get; set; }
        /// <summary>
        /// This type and value pair is a separate option, apart from the three numbered
        /// OptionType/OptionValue slots.
        /// </summary>
        public int Grade6HiddenOptionType { get; set; }
        public float Grade6HiddenOptionValue { get; set; }
        public int SpecialOption { get; set; }
        public int SpecialOptionType { get; set; }
        public float SpecialOptionValue { get; set; }
        public int ItemSetId { get; set; }
        public int SellValue { get; set; }
        public int SellMagicStone { get; set; }
        public string ItemOrigin { get; set; }
        public string Icon { get; set; }

        public int Enchantable { get; set; }
        public int EnchantFeedXP { get; set; }
        public int EnchantType { get; set; }
        public int ElevationId { get; set; }

        /// <summary>
        /// These are four numbered material id and count pairs, followed by the currency type and
        /// amount charged for elevation.
        /// </summary>
        public int ElevationMaterialItemId1 { get; set; }
        public int ElevationMaterialItemCount1 { get; set; }
        public int ElevationMaterialItemId2 { get; set; }
        public int ElevationMaterialItemCount2 { get; set; }
        public int ElevationMaterialItemId3 { get; set; }
        public int ElevationMaterialItemCount3 { get; set; }
        public int ElevationMaterialItemId4 { get; set; }
        public int ElevationMaterialItemCount4 { get; set; }
        public int ElevationCurrencyType { get; set; }
        public int ElevationCostAmount { get; set; }

        #region Used for Shop

        public int CollectionCategory { get; set; }
        public int SortId { get; set; }
        #endregion

        public int LimitBreak { get; set; }
        /// <summary>
        /// Exposes EquipmentId as the ISQLiteData&lt;int&gt; key. Ignore keeps SQLite from mapping
        /// this duplicate of EquipmentId to a column.
        /// </summary>
        [Ignore]
        [Computed]
        public int PrimaryKey { get { return EquipmentId; } }

        /// <summary>
        /// A row is valid only when EquipmentId is non-zero. For example, a row left at the
        /// constructor default of 0 is rejected.
        /// </summary>
        [Computed]
        [Ignore]
        public bool IsValid
        {
            get
            {
                return EquipmentId != 0;
            }
        }
    }
}
