/*
 * Describes a hero for serialization and copying: its ids, grade, level, condition, hit points,
 * modifiers, initial statuses, per-slot skill levels, equipped items (ItemSetting), runes and an
 * optional skin (SkinSetting). A HeroSetting can start from defaults, from a hero name resolved
 * through HeroDataRepository, or from another HeroSetting, or it can be captured from a live
 * Hero2. JsonIgnore marks values that are not written. The ShouldSerialize methods follow
 * Json.NET's convention of omitting a member when they return false, so empty status, item and
 * rune collections are left out. A null Skin stands for the hero's default skin, which is derived
 * from the hero id.
 */
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Items;
using VALMEBEX.GameLogic.Logic;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Battle;

namespace VALMEBEX.GameLogic.Data
{
    public class ItemSetting
    {
        /// <summary>
        /// A local sentinel; IsValid treats both this and Constants.InvalidId as no item.
        /// </summary>
        public const int InvalidId = -1;

        public ItemSetting()
        {
            // A new ItemSetting stays invalid until an ItemId is assigned.
            ItemId = InvalidId;
            EnchantCount = 0;
            ItemIndex = 0;
        }

        public int ItemIndex
        {
            get;
            set;
        }

        public int ItemId
        {
            get;
            set;
        }

        public int EnchantCount
        {
            get;
            set;
        }

        public bool IsValid()
        {
            return ItemId != Constants.InvalidId &&
                   ItemId != InvalidId;
        }

        public static ItemSetting Create(int itemIndex, int itemId, int enchantCount)
        {
            // Returns null rather than an invalid setting, so callers must skip null. Only
            // Constants.InvalidId is rejected here; IsValid also checks ItemSetting.InvalidId.
            if (itemId == Constants.InvalidId) return null;

            ItemSetting item = new ItemSetting();
            item.ItemIndex = itemIndex;
            item.ItemId = itemId;
            item.EnchantCount = enchantCount;

            return item;
        }
    }


    public class SkinSetting
    {
        public SkinSetting()
        {
        }

        public SkinSetting(int index, int id, int enchantCount1, int enchantCount2, int enchantCount3)
        {
            Index = index;
            Id = id;
            EnchantCount1 = enchantCount1;
            EnchantCount2 = enchantCount2;
            EnchantCount3 = enchantCount3;
        }

        /// <summary>
        /// Copies the loadout's fields; the SkinLoadout object itself is not kept.
        /// </summary>
        public SkinSetting(SkinLoadout skin)
        {
            Index = skin.SkinIndex;
            Id = skin.SkinId;
            EnchantCount1 = skin.EnchantCount1;
            EnchantCount2 = skin.EnchantCount2;
            EnchantCount3 = skin.EnchantCount3;
        }

        public int Id
        {
            get;
            set;
        }

        public int Index
        {
            get;
            set;
        }

        public int EnchantCount1
        {
            get;
            set;
        }

        public int EnchantCount2
        {
            get;
            set;
        }

        public int EnchantCount3
        {
            get;
            set;
        }
    }

    [Serializable()]
    public class HeroSetting
    {
        public const int InvalidHeroId = -1;

        #region ctor
        /// <summary>
        /// Chains with InvalidHeroId, so a default setting names no hero until HeroId is set.
        /// </summary>
        public HeroSetting()
            : this(HeroSetting.InvalidHeroId)
        {
        }

        public HeroSetting(int heroId)
        {
            AttackModifier = 1.0f;
            Condition = HeroCondition.None;
            EntityId = EntityId.Invalid;
            Grade = 0;
            HeroId = heroId;
            HeroIndex = 0;
            HitPoint = 0;
            IsBoss = false;
            // Level starts at 1 and the modifiers at 1.0. The collections start empty rather than
            // null, so the ShouldSerialize methods omit them and RemoveInvalid can run.
            Level = 1;
            ScaleModifier = 1.0f;
            RuneTable = new Dictionary<RuneSlot, RuneStat>();
            ItemTable = new Dictionary<ItemSlot, ItemSetting>();
            InitialStatus = new List<HeroStatus>();
            SkillLevelTable = new Dictionary<SkillSlots, int>();
            // Null means the default skin; see SkinId.
            Skin = null;
        }
        
        public HeroSetting (HeroSetting original)
        {
            if (original == null)
            {
                throw new ArgumentNullException("original");
            }

            AttackModifier = original.AttackModifier;
            Condition = original.Condition;
            EntityId = original.EntityId;
            Grade = original.Grade;
            HeroId = original.HeroId;
            HeroIndex = original.HeroIndex;
            HitPoint = original.HitPoint;
            IsBoss = original.IsBoss;
            Level = original.Level;
            ScaleModifier = original.ScaleModifier;
            // These are new containers holding the same entries. The ItemSetting objects and Skin
            // are shared with original, so changing one of them changes both settings.
            InitialStatus = new List<HeroStatus>(original.InitialStatus);
            ItemTable = new Dictionary<ItemSlot, ItemSetting>(original.ItemTable);
            SkillLevelTable = new Dictionary<SkillSlots, int>(original.SkillLevelTable);
            RuneTable = new Dictionary<RuneSlot, RuneStat>(original.RuneTable);
            Skin = original.Skin;
        }

        public HeroSetting(Hero2 hero)
        {
            AttackModifier = hero.AttackModifier;
            Condition = hero.Condition;
            EntityId = hero.EntityId;
            Grade = hero.Grade;
            HeroId = hero.HeroId;
            HeroIndex = hero.HeroIndex;
            HitPoint = hero.HitPoint;
            // Only PvE and raid boss entity types count as bosses.
            IsBoss = (hero.EntityId.EntityType == BattleEntityType.PvEBoss) ||
                     (hero.EntityId.EntityType == BattleEntityType.RaidBoss);
            Level = hero.Level;
            // The ratio of the hero's current body radius to its default one: a radius of 1.5
            // against a default of 1.0 gives 1.5.
            ScaleModifier = hero.BodyRadius / hero.DefaultStat.BodyRadius;

            RuneTable = new Dictionary<RuneSlot, RuneStat>();
            RuneStat rune;
            // Every RuneSlot value is tried, and only the slots the hero fills get an entry.
            foreach (RuneSlot slot in Enum.GetValues(typeof(RuneSlot)))
            {
                if (hero.TryGetRune(slot, out rune))
                {
                    RuneTable.Add(slot, rune);
                }
            }

            ItemTable = new Dictionary<ItemSlot, ItemSetting>();
            ItemInstance itemInfo;
            foreach (ItemSlot slot in Enum.GetValues(typeof(ItemSlot)))
            {
                itemInfo = hero.Equipment.GetItem(slot);
                if (itemInfo == null) continue;

                // Create can return null for an invalid item id; such items are skipped.
                ItemSetting item = ItemSetting.Create(itemInfo.ItemIndex, itemInfo.ItemId, itemInfo.EnchantCount);
                if (item == null) continue;
                ItemTable.Add(slot, item);
            }

            // Initial statuses are not captured from the hero; the list starts empty.
            InitialStatus = new List<HeroStatus>();

            SkillLevelTable = new Dictionary<SkillSlots, int>();
            foreach (KeyValuePair<SkillSlots, SkillState> skillInfo in hero.SkillSlots)
            {
                SkillLevelTable.Add(skillInfo.Key, skillInfo.Value.Level);
            }

            // A skin is recorded only when it differs from the hero's default. A hero on its
            // default skin therefore serializes with no Skin, and SkinId falls back to
            // GetDefaultSkinId.
            Skin = hero.SkinId != hero.DefaultSkinId ? new SkinSetting(hero.Skin) : null;
        }

        public HeroSetting(string uniqueName)
            : this()
        {
            // Find returns null when no hero has this name, so an unknown name throws a
            // NullReferenceException here instead of leaving HeroId invalid.
            HeroData data = HeroDataRepository.Instance.Find(uniqueName);
            HeroId = data.HeroId;
        }

        #endregion

        public EntityId EntityId
        {
            get;
            set;
        }

        public int HeroIndex
        {
            get;
            set;
        }

        public int HeroId
        {
            get;
            set;
        }

        public int Grade
        {
            get;
            set;
        }

        public int Level
        {
            get;
            set;
        }

        public HeroCondition Condition
        {
            get;
            set;
        }

        public long HitPoint
        {
            get;
            set;
        }

        public IList<HeroStatus> InitialStatus
        {
            get;
            private set;
        }

        /// <summary>
        /// Json.NET calls this to decide whether to write InitialStatus; a null or empty list is
        /// left out.
        /// </summary>
        public bool ShouldSerializeInitialStatus()
        {
            return InitialStatus != null && InitialStatus.Count > 0;
        }

        public float AttackModifier
        {
            get;
            set;
        }

        [JsonIgnore]
        public float ScaleModifier
        {
            get;
            set;
        }

        [JsonIgnore]
        public bool IsBoss
        {
            get;
            set;
        }

        public IDictionary<SkillSlots, int> SkillLevelTable
        {
            get;
            private set;
        }

        public int GetSkillLevel(VALMEBEX.GameLogic.Character.SkillSlots slot)
        {
            int skillLevel;
            if (this.SkillLevelTable != null)
            {
                if (SkillLevelTable.TryGetValue(slot, out skillLevel))
                {
                    return skillLevel;
                }
            }

            // A slot with no recorded level, or a missing table, counts as level 1.
            return 1;
        }

        public SkinSetting Skin
        {
            get;
            set;
        }

        [JsonIgnore]
        public int SkinId
        {
            get
            {
                // With no Skin, the id follows HeroId, so it changes if HeroId is changed later.
                return (Skin != null) ? Skin.Id : HeroSetting.GetDefaultSkinId(HeroId);
            }
        }

        public static int GetDefaultSkinId(int heroId)
        {
            // A default skin id is the hero id times 100, so hero 7's default skin is 700.
            return heroId * 100;
        }

        public IDictionary<ItemSlot, ItemSetting> ItemTable
        {
            get;
            private set;
        }

        public bool ShouldSerializeItemTable()
        {
            return ItemTable != null && ItemTable.Count > 0;
        }

        public IDictionary<RuneSlot, RuneStat> RuneTable
        {
            get;
            private set;
        }

        public bool ShouldSerializeRuneTable()
        {
            return RuneTable != null && RuneTable.Count > 0;
        }

        public void RemoveInvalid()
        {
            // The invalid keys are copied into a list first, because removing from ItemTable while
            // the deferred query is still enumerating it would throw.
            var invalidItems = ItemTable.Where(h => h.Value.IsValid() == false).Select(h => h.Key);

            List<ItemSlot> invalidItemKeys = new List<ItemSlot>(invalidItems);
            foreach (ItemSlot slot in invalidItemKeys)
            {
                ItemTable.Remove(slot);
            }
        }
    }
}
