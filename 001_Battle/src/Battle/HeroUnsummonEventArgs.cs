using VALMEBEX.GameLogic.Logic;
using System;

namespace Battle
{
    /// <summary>
    /// 영웅 소환 해제 EventArgs
    /// </summary>
    public class HeroUnsummonEventArgs : EventArgs
    {
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="unSummonedHeroId">영웅</param>
        public HeroUnsummonEventArgs(EntityId unSummonedHeroId)
        {
            // Only the entity id of the dismissed hero is carried; handlers look up the hero from
            // it if they need more.
            UnSummonedHeroId = unSummonedHeroId;
        }

        /// <summary>
        /// 영웅 엔티티 아이디 반환
        /// </summary>
        public EntityId UnSummonedHeroId { get; private set; }
    }
}
