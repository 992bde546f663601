/*
 * Holds a hero's equipped items by slot, runes by slot, an optional skin loadout, an option list
 * and stat bonuses by stat type, and derives option lists from the skin and from the item sets of
 * the equipped items.
 */
namespace Battle {
    using System.Collections.Generic;
    using System.Linq;
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Items;
    public partial class Inventory  {
        /// <summary>
        /// All four collections are created here, so Items, Runes and StatBonuses never return
        /// null; only the skin starts null.
        /// </summary>
        public  Inventory() {
            this.items = new Dictionary<ItemSlot, ItemInstance>();
            this.runes = new Dictionary<RuneSlot, RuneStat>();
            this.options = new ItemOptionList();
            this.statBonuses = new Dictionary<ItemStatType, float>();
        }
        public  IEnumerable<ItemInstance> Items {
            get {
                return this.items.Values;
            }
        }
        public  IEnumerable<RuneStat> Runes {
            get {
                return this.runes.Values;
            }
        }
        public  SkinLoadout Skin {
            get {
                return this.skin;
            }
        }
        /// <summary>
        /// Null when no skin is set.
        /// </summary>
        private  ItemOptionList SkinOptions {
            get {
                if (null == this.Skin) {
                    return null;
                }
                return this.Skin.ItemOptions;
            }
        }
        public  IDictionary<ItemStatType, float> StatBonuses {
            get {
                return this.statBonuses;
            }
        }
        /// <summary>
        /// Null with no items; otherwise the ItemSetId of each equipped item, repeats included,
        /// goes to ItemSetRepository.FindSetOptions.
        /// </summary>
        private  ItemOptionList SetOptions {
            get {
                if (this.items.Count == 0) {
                    return null;
                }
                IEnumerable<int> setIds = this.Items.Select(item => item.ItemSetId);
                return ItemSetRepository.Instance.FindSetOptions(setIds);
            }
        }
        private  IDictionary<ItemSlot, ItemInstance> items;
        private  IDictionary<RuneSlot, RuneStat> runes;
        private  SkinLoadout skin;
        private  IDictionary<ItemStatType, float> statBonuses;
        private  ItemOptionList options;
    }
}
