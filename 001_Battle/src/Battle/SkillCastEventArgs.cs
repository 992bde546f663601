using VALMEBEX.GameLogic.Replay;
using VALMEBEX.GameLogic.Logic;
using System;

namespace Battle
{
    using UnityEngine;

    /// <summary>
    /// 오브젝트 소환 EventArgs
    /// </summary>
    public class SkillCastEventArgs : EventArgs
    {
        /// <summary>
        /// 생성자
        /// </summary>
        public SkillCastEventArgs(GameObjectType gameObjectType,
            EntityId entityId, // 대상 엔티티 아이디
            EntityId invokerId, // 소환자 엔티티 아이디
            EntityId targetId, // 타겟 엔티티 아이디
            int skillId, // 스킬 아이디
            Vector2 direction, // 방향
            Vector2 position // 위치
            )
        {
            // Direction and position are Unity Vector2 values, so they are stored as copies. The
            // three entity ids keep distinct roles: the object itself, who invoked it, and its
            // target.
            GameObjectType = gameObjectType;
            EntityId = entityId;
            InvokerId = invokerId;
            TargetId = targetId;
            SkillId = skillId;
            Direction = direction;
            // All values are set once here; the private setters keep them fixed for every handler.
            Position = position;
        }

        /// <summary>
        /// 게임 오브젝트 타입
        /// </summary>
        public GameObjectType GameObjectType { get; private set; }

        /// <summary>
        /// 대상 엔티티 아이디
        /// </summary>
        public EntityId EntityId { get; private set; }

        /// <summary>
        /// 소환자 엔티티 아이디
        /// </summary>
        public EntityId InvokerId { get; private set; }

        /// <summary>
        /// 타겟 엔티티 아이디
        /// </summary>
        public EntityId TargetId { get; private set; }

        /// <summary>
        /// 스킬 아이디
        /// </summary>
        public int SkillId { get; private set; }

        /// <summary>
        /// 방향
        /// </summary>
        public Vector2 Direction { get; private set; }

        /// <summary>
        /// 위치
        /// </summary>
        public Vector2 Position { get; private set; }
    }
}
