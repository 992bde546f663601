namespace Battle
{
    using System;
    using VALMEBEX.GameLogic.Actions;
    using VALMEBEX.GameLogic.Character;
    using VALMEBEX.GameLogic.Logic;
    using UnityEngine;

    /// <summary>
    /// 행동의 변경이 일어날 때 발생한다.
    /// </summary>
    public class BehaviorEventArgs : EventArgs
    {
        /// <summary>
        /// 행동 변경이 일어나는 당사자의 고유번호.
        /// </summary>
        public EntityId EntityId
        {
            // Settable properties, so a handler can change the values that later handlers see.
            get;
            set;
        }

        /// <summary>
        /// 행동 변경이 일어나는 당사자의 현재 위치.
        /// </summary>
        public Vector2 MyPosition
        {
            // Position of the hero when its behaviour changed, saved with the event.
            get;
            set;
        }

        /// <summary>
        /// 변경된 행동 타입.
        /// </summary>
        public BehaviorTypes Behavior
        {
            get;
            set;
        }

        /// <summary>
        /// 변경된 하위 행동 종류.
        /// </summary>
        public ActionState ActionState
        {
            // The sub-state inside the behaviour; Hero2.ActionState gives Default when the
            // behaviour has no registered action.
            get;
            set;
        }
    }
}
