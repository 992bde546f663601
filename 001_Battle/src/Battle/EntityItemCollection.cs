/*
 * Stores HeroBattleStats keyed by each item's InstanceId, so it supports both lookup by EntityId
 * and indexed access.
 */
namespace Battle
{
    using System;
    using System.Collections.ObjectModel;

    using VALMEBEX.GameLogic.Logic;

    internal class EntityItemCollection : KeyedCollection<EntityId, HeroBattleStats>
    {
        public EntityItemCollection() { }

        public EntityItemCollection(EntityIdComparer cmp) : base(cmp) { }

        /// <summary>
        /// Supplies the key the base collection indexes; adding a second item with an existing key
        /// throws.
        /// </summary>
        protected override EntityId GetKeyForItem(HeroBattleStats item)
        {
            if (item == null) { throw new ArgumentNullException("item"); }
            return item.InstanceId;
        }
    }
}
