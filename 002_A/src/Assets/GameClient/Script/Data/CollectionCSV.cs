/*
 * Holds one row of a collection table read through SQLite, plus a derived form that decodes its
 * CollectionCategory number. CollectionCSV is the stored row, keyed by ListSortId. CollectionCSVEx
 * copies its four columns and then reads the same CollectionCategory value in three independent
 * ways. Integer division by 10 gives the equipment origin, the last digit gives the hero type, and
 * the whole number gives the strategy card color. CollectionRepository builds one CollectionCSVEx
 * per row.
 */
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Cards;
using VALMEBEX.GameLogic.Data;
using Assets.GameClient.Script.Base;
using SQLite;


namespace Assets.GameClient.Script.Data
{
    public class CollectionCSV : ISQLiteData<int>
    {
        /// <summary>
        /// Sets every column to 0, so a fresh row reports IsValid as false until a nonzero
        /// ListSortId is assigned.
        /// </summary>
        public CollectionCSV()
        {
            ListSortId = 0;
            CollectionType = 0;
            CollectionCategoryNameTextId = 0;
            CollectionCategory = 0;
        }

        [PrimaryKey]
        public int ListSortId { get; set; }

        [Ignore]
        public bool IsValid
        {
            // A ListSortId of 0 is treated as no row.
            get { return ListSortId != 0; }
        }

        public int CollectionType { get; set; }
        public int CollectionCategoryNameTextId { get; set; }
        public int CollectionCategory { get; set; }

        [Ignore]
        public int PrimaryKey
        {
            // Exposes ListSortId as the ISQLiteData<int> key; Ignore keeps it out of the column
            // mapping.
            get { return ListSortId; }
        }
    }

    public class CollectionCSVEx
    {
        /// <summary>
        /// Each of these three fields is set by at most one switch case below; when no case
        /// matches, it keeps its enum type's default value.
        /// </summary>
        public HeroTypes HeroType;
        public ItemOrigin EquipOriginType;
        public CardColor StrategyCardType;

        public CollectionCSVEx(CollectionCSV csv)
        {
            ListSortId = csv.ListSortId;
            CollectionType = csv.CollectionType;
            CollectionCategoryNameTextId = csv.CollectionCategoryNameTextId;
            CollectionCategory = csv.CollectionCategory;

            // Drops the last digit. For a category of 23, this step uses 2 and the hero type step
            // uses 3; which members those select depends on the enums' values.
            var collectionEquipmentRarity = (CollectionEquipmentRarityType) (csv.CollectionCategory / 10);
            switch (collectionEquipmentRarity)
            {
                case CollectionEquipmentRarityType.Legendary:
                    EquipOriginType = ItemOrigin.JewelDungeon;
                    break;
                case CollectionEquipmentRarityType.Mileage:
                    EquipOriginType = ItemOrigin.Mileage;
                    break;
                case CollectionEquipmentRarityType.Raid:
                    EquipOriginType = ItemOrigin.Raid;
                    break;
                case CollectionEquipmentRarityType.PveStage:
                    EquipOriginType = ItemOrigin.PvEStage;
                    break;
            }

            // Takes only the last digit, so categories 3, 13 and 23 all give the same hero type.
            var collectionHeroType = (CollectionHeroType) (csv.CollectionCategory % 10);
            switch (collectionHeroType)
            {
                case CollectionHeroType.All:
                    HeroType = HeroTypes.All;
                    break;
                case CollectionHeroType.Tanker:
                    HeroType = HeroTypes.Tanker;
                    break;
                case CollectionHeroType.MeleeDealer:
                    HeroType = HeroTypes.MeleeDealer;
                    break;
                case CollectionHeroType.RangeDealer:
                    HeroType = HeroTypes.RangeDealer;
                    break;
                case CollectionHeroType.MagicDealer:
                    HeroType = HeroTypes.MagicDealer;
                    break;
                case CollectionHeroType.Supporter:
                    HeroType = HeroTypes.Supporter;
                    break;
            }

            // Uses the full number, not a digit. A category therefore gets a card color only when
            // its whole value equals one of the CollectionStrategyCardType values.
            var collectionStrategyCardType = (CollectionStrategyCardType) (csv.CollectionCategory);
            switch (collectionStrategyCardType)
            {
                case CollectionStrategyCardType.Red:
                    StrategyCardType = CardColor.Red;
                    break;
                case CollectionStrategyCardType.Blue:
                    StrategyCardType = CardColor.Blue;
                    break;
                case CollectionStrategyCardType.White:
                    StrategyCardType = CardColor.White;
                    break;
                case CollectionStrategyCardType.Yellow:
                    StrategyCardType = CardColor.Yellow;
                    break;
            }
        }

        /// <summary>
        /// These four properties are plain copies of the source row's columns, taken before any
        /// decoding.
        /// </summary>
        public int ListSortId { get; set; }
        public int CollectionType { get; set; }
        public int CollectionCategoryNameTextId { get; set; }
        public int CollectionCategory { get; set; }
    }
}
