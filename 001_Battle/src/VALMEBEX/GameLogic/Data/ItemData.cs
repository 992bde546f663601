/*
 * Holds one equipment item in runtime form. Grade and ItemSlot are serialized by enum name through
 * StringEnumConverter. ItemStats is an ordered list of stat options whose first entry serves as
 * the base stat, alongside hidden and special options, sell values, enchant and elevation data,
 * and shop ordering. The special-option helpers decide whether an item's bonus applies to a given
 * hero: a specific hero id takes precedence over a hero-type mask, and the type check resolves the
 * hero through HeroDataRepository.
 */
using Battle;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Items;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Linq;

namespace VALMEBEX.GameLogic.Data
{
    public class ItemData
    {
        /// <summary>
        /// ItemStats is created here and has a private setter, so callers fill this list rather
        /// than replacing it.
        /// </summary>
        public ItemData()
        {
            ItemStats = new ItemOptionList();
        }

        /// <summary>
        /// This shared instance comes from the default constructor, so it has ItemId 0, an empty
        /// stat list and default enum values.
        /// </summary>
        public static ItemData Invalid = new ItemData();

        public int ItemId { get; set; }
        public string Name { get; set; }
        public string LocalEquipName { get; set; }
        public string Description { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ItemGrade Grade { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ItemSlot ItemSlot { get; set; }

        public ItemOptionList ItemStats { get; private set; }
        public ItemOption HiddenStat { get; set; }
        public HeroTypes SpecialOptionHeroType { get; set; }
        public int SpecialOptionHeroId { get; set; }
        public ItemOption SpecialOption { get; set; }
        public int SetId { get; set; }
        public int SellValue { get; set; }
        public int SellMagicStone { get; set; }
        public ItemOrigin Origin { get; set; }
        public bool LimitBreak { get; set; }
        /// <summary>
        /// The base stat is entry 0 of ItemStats. When the list is empty, a new None option with
        /// value 0 is returned on each call, so DefaultStatType and DefaultStatValue never index
        /// into an empty list.
        /// </summary>
        public ItemOption DefaultStat
        {
            get
            {
                if (ItemStats is null || ItemStats.Count < 1)

                {
                    return new ItemOption(ItemStatType.None, 0f);
                }
                else
                {
                    return ItemStats[0];
                }
            }
        }

        public ItemStatType DefaultStatType
        {
            get
            {
                return DefaultStat.StatType;
            }
        }

        public float DefaultStatValue
        {
            get
            {
                return DefaultStat.Value;
            }
        }

        /// <summary>
        /// Only the Armor, Helmet and Shoes slots count as armor; every other slot returns false.
        /// </summary>
        public bool IsArmor
        {
            get
            {
                if (ItemSlot == ItemSlot.Armor || ItemSlot == ItemSlot.Helmet ||
                    ItemSlot == ItemSlot.Shoes)
                {
                    return true;
                }

                return false;
            }
        }

        #region Built-In DB based Register

        public string IconName { get; set; }
        public bool IsEnchantable { get; set; }
        public int EnchantFeedXP { get; set; }
        public int EnchantType { get; set; }
        public int ElevationId { get; set; }

        #endregion Built-In DB based Register

        #region Elevation Parts

        public int[] ElevationMaterialItemId { get; set; }
        public int[] ElevationMaterialCount { get; set; }
        public int ElevationCurrencyType { get; set; }
        public int ElevationCostAmount { get; set; }

        #endregion Elevation Parts

        #region Used for Shop
        public int CollectionCategory { get; set; }
        public int SortId { get; set; }
        #endregion

        #region EquipmentSpecialOption related

        public bool HasHeroTypeOption()
        {
            return (SpecialOptionHeroType != HeroTypes.None);
        }

        /// <summary>
        /// Uses a bitwise AND of flag masks. It returns true when the item's mask and the given
        /// mask share any flag, so matching one of several allowed types is enough.
        /// </summary>
        public bool IsForThisHeroType(HeroTypes type)
        {
            HeroTypes m = SpecialOptionHeroType & type;
            return (m != HeroTypes.None);
        }

        public bool IsForAHero()
        {
            return (SpecialOptionHeroId != 0);
        }

        public bool IsForThisHero(int heroId)
        {
            return (SpecialOptionHeroId == heroId);
        }

        /// <summary>
        /// A non-zero hero id decides alone by exact match, even when a type mask is also set.
        /// Otherwise the hero's type mask is intersected with the item's mask. An unknown hero id,
        /// or an item with neither restriction, yields false.
        /// </summary>
        public bool IsSpecialOptionApplied(int heroId)
        {
            if (IsForAHero())
            {
                return IsForThisHero(heroId);
            }
            else if (HasHeroTypeOption())
            {
                HeroData hero = HeroDataRepository.Instance.Find(heroId);
                if (hero is null)
                {
                    return false;
                }

                HeroTypes equipType = hero.HeroType & SpecialOptionHeroType;
                return (equipType != HeroTypes.None);
            }

            return false;
        }
        #endregion
    }
}
