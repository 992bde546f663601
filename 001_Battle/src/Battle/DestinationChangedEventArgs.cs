namespace Battle
{
    using System;
    using VALMEBEX.GameLogic.Logic;
    using UnityEngine;

    /// <summary>
    /// 목적지가 변경될 때 발생한다.
    /// </summary>
    public class DestinationChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 생성자.
        /// </summary>
        public DestinationChangedEventArgs(EntityId ownerId, Vector2 destination)
        {
            // Hero2.Destination passes the rounded value, so this equals the stored destination
            // exactly.
            OwnerId = ownerId;
            Destination = destination;
        }

        /// <summary>
        /// 여의(이동하는 당사자)의 고유번호.
        /// </summary>
        public EntityId OwnerId
        {
            get;
            // Private setters keep these values fixed after construction.
            private set;
        }

        /// <summary>
        /// 여의(이동하는 당사자)의 목적지.
        /// </summary>
        public Vector2 Destination
        {
            get;
            private set;
        }
    }
}
