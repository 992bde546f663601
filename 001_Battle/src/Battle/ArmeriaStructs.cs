namespace Battle
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.InteropServices;

    using VALMEBEX.GameLogic.Items;

    /// <summary>
    /// Collection of items keyed by slot type.
    /// </summary>
    [ComVisible(false)]
    public class ItemInstanceCollection : KeyedCollection<ItemSlot, ItemInstance>
    {
        /// <summary>
        /// Returns the given <see cref="ItemSlot"/> from the item.
        /// </summary>
        /// <param name="item">
        /// Item to get the key from.
        /// </param>
        /// <returns>
        /// ItemSlot key for the specified item.
        /// </returns>
        protected override ItemSlot GetKeyForItem(ItemInstance item)
        {
            // KeyedCollection calls this on insert; a null item throws instead of being keyed.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The slot is the key, so adding two items with the same slot throws.
            return item.ItemSlot;
        }
    }

    /// <summary>
    /// The item option.
    /// </summary>
    public struct ItemOption : IComparable, IComparable<ItemOption>, IEquatable<ItemOption>
    {
        /// <summary>
        /// The item stat type.
        /// </summary>
        private readonly ItemStatType statType;

        /// <summary>
        /// The item option value.
        /// </summary>
        private readonly float value;

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemOption"/> struct.
        /// </summary>
        /// <param name="itemStatType">
        /// The item stat type.
        /// </param>
        /// <param name="itemOptionValue">
        /// The item option value.
        /// </param>
        public ItemOption(ItemStatType itemStatType, float itemOptionValue)
        {
            this.statType = itemStatType;
            this.value = itemOptionValue;
        }

        /// <summary>
        /// Gets the item stat type.
        /// </summary>
        public ItemStatType StatType
        {
            get
            {
                return this.statType;
            }
        }

        /// <summary>
        /// Gets the item option value.
        /// </summary>
        public float Value
        {
            get
            {
                return this.value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is valid.
        /// </summary>
        public bool IsActive
        {
            get
            {
                // None and Max are treated as sentinels, and a zero value counts as inactive.
                Func<ItemOption, bool> validator =
                    option => option.StatType != ItemStatType.None && option.StatType != ItemStatType.Max && option.Value != 0;

                return validator(this);
            }
        }

        /// <summary>
        /// The equals.
        /// </summary>
        /// <param name="obj">
        /// The obj.
        /// </param>
        /// <returns>
        /// True if this instance is equals to another object.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (!(obj is ItemOption))
            {
                return false;
            }

            return this.Equals((ItemOption)obj);
        }

        /// <summary>
        /// The get hash code.
        /// </summary>
        /// <returns>
        /// Hashcode of this instance.
        /// </returns>
        public override int GetHashCode()
        {
            int hash = 0;
            // Multiplying 0 by 397 gives 0, so the first step reduces to the stat type's hash
            // alone.
            hash = (hash * 397) ^ this.StatType.GetHashCode();
            hash = (hash * 397) ^ this.Value.GetHashCode();
            return hash;
        }

        /// <summary>
        /// The to string.
        /// </summary>
        /// <returns>
        /// The string representation of this instance.
        /// </returns>
        public override string ToString()
        {
            // Invariant culture keeps the decimal point fixed, e.g. "Armor:1.5" whatever the
            // locale.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}:{1}", this.StatType, this.Value);
        }

        /// <summary>
        /// The compare to.
        /// </summary>
        /// <param name="obj">
        /// The obj.
        /// </param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// is not an instance of type ItemOption
        /// </exception>
        public int CompareTo(object obj)
        {
            if (!(obj is ItemOption))
            {
                throw new ArgumentException("obj is not an instance of type ItemOption", "obj");
            }

            return this.CompareTo((ItemOption)obj);
        }

        /// <summary>
        /// The compare to.
        /// </summary>
        /// <param name="other">
        /// The other.
        /// </param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared.
        /// </returns>
        public int CompareTo(ItemOption other)
        {
            // Orders by stat type first, then by value.
            var itemStatTypeComparison = this.StatType.CompareTo(other.StatType);

            if (itemStatTypeComparison == 0)
            {
                // Sort by value.
                return this.Value.CompareTo(other.value);
            }

            return itemStatTypeComparison;
        }

        /// <summary>
        /// The equals.
        /// </summary>
        /// <param name="other">
        /// The other.
        /// </param>
        /// <returns>
        /// Indicates whether the other parameter is equal to this instance.
        /// </returns>
        public bool Equals(ItemOption other)
        {
            // Float equality is exact, so values that differ only by rounding are not equal.
            return this.StatType.Equals(other.StatType) && this.Value.Equals(other.Value);
        }
    }

    /// <summary>
    /// The item option comparer.
    /// </summary>
    public class ItemOptionComparer : IEqualityComparer<ItemOption>
    {
        /// <summary>
        /// The equals.
        /// </summary>
        /// <param name="x">
        /// The x.
        /// </param>
        /// <param name="y">
        /// The y.
        /// </param>
        /// <returns>
        /// Indicates whether the other parameter is equal to this instance.
        /// </returns>
        public bool Equals(ItemOption x, ItemOption y)
        {
            // Delegates to the struct, so set or dictionary lookups match on both type and value.
            return x.Equals(y);
        }

        /// <summary>
        /// The get hash code.
        /// </summary>
        /// <param name="obj">
        /// The obj.
        /// </param>
        /// <returns>
        /// Hashcode of this instance.
        /// </returns>
        public int GetHashCode(ItemOption obj)
        {
            return obj.GetHashCode();
        }
    }

    /// <summary>
    /// Class that represents a list of item options.
    /// </summary>
    [ComVisible(false)]
    public class ItemOptionList : Collection<ItemOption>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemOptionList"/> class. 
        /// Initializes a new instance of the <see cref="ItemOptionList"/> class.
        /// </summary>
        public ItemOptionList()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemOptionList"/> class.
        /// </summary>
        /// <param name="list">
        /// The list.
        /// </param>
        public ItemOptionList(IList<ItemOption> list)
            : base(list)
        {
        }

        public void AddRange(IEnumerable<ItemOption> options)
        {
            foreach (var option in options)
            {
                this.Add(option);
            }
        }

        /// <summary>
        /// Appends the option, so options keep the positions they were added at.
        /// </summary>
        public void AddValue(ItemStatType statType, float value)
        {
            this.Add(new ItemOption(statType, value));
        }

        /// <summary>
        /// Adds the value to the option of the same stat type, or appends a new option.
        /// </summary>
        public void AddOption(ItemStatType statType, float value)
        {
            for (int i = 0; i < this.Count; ++i)
            {
                if (this[i].StatType == statType)
                {
                    this[i] = new ItemOption(statType, this[i].Value + value);
                    return;
                }
            }

            this.AddValue(statType, value);
        }
    }
}
