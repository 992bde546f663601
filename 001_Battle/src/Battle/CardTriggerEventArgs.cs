using VALMEBEX.GameLogic.Logic;
using System;

namespace Battle
{
    /// <summary>
    /// 카드 소환 관련 EventArgs
    /// </summary>
    public class CardTriggerEventArgs : EventArgs
    {
        /// <summary>
        /// 생성자
        /// </summary>
        public CardTriggerEventArgs(TeamSide teamSide,
            int cardId, // 카드 id
            EntityId targetId, // 소환물 id
            string triggerLog)
        {
            // All four values are set once here; the property setters are private, so handlers
            // cannot change them.
            TeamSide = teamSide;
            CardId = cardId;
            TargetId = targetId;
            // The log text is stored as given, with no null check.
            TriggerLog = triggerLog;
        }

        /// <summary>
        /// 소속 팀
        /// </summary>
        public TeamSide TeamSide { get; private set; }

        /// <summary>
        /// 카드 아이디
        /// </summary>
        public int CardId { get; private set; }

        /// <summary>
        /// 타깃 엔티티 아이디
        /// </summary>
        public EntityId TargetId { get; private set; }

        /// <summary>
        /// 트리거 로그
        /// </summary>
        public string TriggerLog { get; private set; }
    }
}
