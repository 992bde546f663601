/*
 * Event data for a move: the entity id, a position and a direction, fixed in the constructor;
 * Hero2 fills it with the position before moving.
 */
namespace Battle {
    using System;
    using VALMEBEX.GameLogic.Logic;
    using UnityEngine;
    public class MoveEventArgs : EventArgs {
        public  MoveEventArgs(EntityId entityId, Vector2 position, Vector2 direction) {
            this.EntityId = entityId;
            this.Position = position;
            this.Direction = direction;
        }
        public  EntityId EntityId { get; private set; }
        public  Vector2 Position { get; private set; }
        public  Vector2 Direction { get; private set; }
    }
}
