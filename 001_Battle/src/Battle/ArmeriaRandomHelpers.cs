namespace Battle
{
    using System;

    using VALMEBEX.Core.NMath;
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Items;

    /// <summary>
    /// The armeria random helpers.
    /// </summary>
    public static class RandomSource
    {
        /// <summary>
        /// The rng.
        /// </summary>
        private static MersenneTwister random = new MersenneTwister();
    }

    /// <summary>
    /// The item.
    /// </summary>
    public partial class ItemInstance
    {
        /// <summary>
        /// The item index.
        /// </summary>
        private int itemIndex;

        /// <summary>
        /// The item id.
        /// </summary>
        private int itemId;

        /// <summary>
        /// The name.
        /// </summary>
        private string name;

        /// <summary>
        /// The description.
        /// </summary>
        private string description;

        /// <summary>
        /// The grade.
        /// </summary>
        private ItemGrade grade;

        /// <summary>
        /// The item slot.
        /// </summary>
        private ItemSlot itemSlot;

        /// <summary>
        /// The enchant count.
        /// </summary>
        private int enchantCount;

        /// <summary>
        /// The item options.
        /// </summary>
        private ItemOptionList itemOptions;

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemInstance"/> class. 
        /// Constructs the item.
        /// </summary>
        public ItemInstance()
            : this(0, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemInstance"/> class.
        /// </summary>
        /// <param name="index">
        /// The index.
        /// </param>
        /// <param name="data">
        /// The data.
        /// </param>
        public ItemInstance(int index, ItemData data)
            : this(index, data, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemInstance"/> class.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="data">The data.</param>
        /// <param name="count">The count.</param>
        public ItemInstance(int index, ItemData data, int count)
        {
            // Index, data and enchant count are applied before options, and options always start
            // as a fresh, empty list.
            this.ApplyIndex(index);
            this.ApplyData(data);
            this.ApplyEnchantCount(count);
            this.ItemOptions = new ItemOptionList();
        }

        /// <summary>
        /// 장착된 아이템이 없다
        /// </summary>
        private static readonly ItemInstance empty = new ItemInstance(0, null, 0);

        /// <summary>
        /// Gets the none.
        /// </summary>
        public static ItemInstance Empty
        {
            get
            {
                return empty;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is real.
        /// </summary>
        public bool HasItem
        {
            get
            {
                // An item counts as present when its id differs from the empty item's id, so a
                // real item that shares that id would read as no item.
                Predicate<ItemInstance> customEquals = (item => item.ItemId == Empty.ItemId);
                return !customEquals(this);
            }
        }

        /// <summary>
        /// Gets or sets the item index.
        /// </summary>
        public int ItemIndex
        {
            get
            {
                return this.itemIndex;
            }

            private set
            {
                this.itemIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets the item id.
        /// </summary>
        public int ItemId
        {
            get
            {
                return this.itemId;
            }

            private set
            {
                this.itemId = value;
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }

            private set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description
        {
            get
            {
                return this.description;
            }

            private set
            {
                this.description = value;
            }
        }

        /// <summary>
        /// Gets or sets the grade.
        /// </summary>
        public ItemGrade Grade
        {
            get
            {
                return this.grade;
            }

            private set
            {
                this.grade = value;
            }
        }

        /// <summary>
        /// Gets or sets the item slot.
        /// </summary>
        public ItemSlot ItemSlot
        {
            get
            {
                return this.itemSlot;
            }

            private set
            {
                this.itemSlot = value;
            }
        }

        /// <summary>
        /// Gets or sets the enchant count.
        /// </summary>
        public int EnchantCount
        {
            get
            {
                return this.enchantCount;
            }

            private set
            {
                this.enchantCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the item options.
        /// </summary>
        public ItemOptionList ItemOptions
        {
            get
            {
                return this.itemOptions;
            }

            private set
            {
                this.itemOptions = value;
            }
        }
    }
}
