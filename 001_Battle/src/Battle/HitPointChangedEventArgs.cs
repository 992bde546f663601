/*
 * Carries the id of an entity and a hit point value, stored as a long like Hero2.HitPoint.
 */
namespace Battle {
    using System;
    using VALMEBEX.GameLogic.Logic;
    public class HitPointChangedEventArgs : EventArgs {
        public  HitPointChangedEventArgs(EntityId entityId, long hitPoint) {
            this.EntityId = entityId;
            this.HitPoint = hitPoint;
        }
        public  EntityId EntityId { get; private set; }
        public  long HitPoint { get; private set; }
    }
}
