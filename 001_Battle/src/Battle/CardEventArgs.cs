using VALMEBEX.GameLogic.Logic;
using System;

namespace Battle
{
    /// <summary>
    /// 찬스관련 이벤트 인자 클래스
    /// </summary>
    public class CardEventArgs : EventArgs
    {
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="cardId">카드 아이디</param>
        public CardEventArgs(int cardId)
        {
            // Only the card id is carried; the id is stored without any range check.
            CardId = cardId;
        }

        /// <summary>
        /// 카드 아이디
        /// </summary>
        public int CardId { get; private set; }
    }
}
