using VALMEBEX.GameLogic.Replay;
using VALMEBEX.GameLogic.Logic;
using System;

namespace Battle
{
    /// <summary>
    /// 게임 오브젝트 제거 이벤트 인자 클래스
    /// </summary>
    public class GameObjectEventArgs : EventArgs
    {
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="gameObjectType">게임 오브젝트 타입</param>
        /// <param name="entityId">엔티티 Id</param>
        public GameObjectEventArgs(GameObjectType gameObjectType, EntityId entityId)
        {
            // Carries the type along with the id, so handlers can route the removal without
            // looking the entity up.
            GameObjectType = gameObjectType;
            EntityId = entityId;
        }

        /// <summary>
        /// 게임 오브젝트 타입
        /// </summary>
        public GameObjectType GameObjectType { get; private set; }

        /// <summary>
        /// 엔티티 Id
        /// </summary>
        public EntityId EntityId { get; private set; }
    }
}
