namespace Battle
{
    using System;
    using VALMEBEX.GameLogic.Logic;

    /// <summary>
    /// 따라갈 대상이 변경될 때 발생한다.
    /// </summary>
    public class TargetChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 생성자.
        /// </summary>
        public TargetChangedEventArgs(EntityId ownerId, EntityId targetId)
        {
            // Either id may be EntityId.Invalid, for instance when a target is cleared.
            OwnerId = ownerId;
            TargetId = targetId;
        }

        /// <summary>
        /// 여의(따라가는 당사자)의 고유번호.
        /// </summary>
        public EntityId OwnerId
        {
            get;
            // Set only by the constructor, so every handler sees the same pair of ids.
            private set;
        }

        /// <summary>
        /// 따라가는 대상의 고유번호.
        /// </summary>
        public EntityId TargetId
        {
            get;
            private set;
        }
    }
}
