namespace Battle
{
    using VALMEBEX.GameLogic.Data;

    /// <summary>
    /// The item instance's setters: an equipped item takes its name, grade, slot and set from its data.
    /// </summary>
    public partial class ItemInstance
    {
        private int itemSetId;

        public int ItemSetId
        {
            get { return this.itemSetId; }
        }

        private void ApplyIndex(int index)
        {
            this.ItemIndex = index;
        }

        /// <summary>
        /// Null data makes the empty item (id 0).
        /// </summary>
        private void ApplyData(ItemData data)
        {
            if (data == null)
                data = ItemData.Invalid;

            this.ItemId = data.ItemId;
            this.Name = data.Name;
            this.Description = data.Description;
            this.Grade = data.Grade;
            this.ItemSlot = data.ItemSlot;
            this.itemSetId = data.SetId;
        }

        private void ApplyEnchantCount(int count)
        {
            this.EnchantCount = count;
        }
    }
}
