using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using System;

namespace Battle
{
    /// <summary>
    /// 영웅 대기 관련 EventArgs.
    /// </summary>
    public class HeroSummonEventArgs : EventArgs
    {
        /// <summary>
        /// 생성자
        /// </summary>
        public HeroSummonEventArgs(TeamSide teamSide, EntityId summonerId, HeroSetting setting, Hero2 hero)
        {
            // The summon data is set only here. Setting and Hero are stored as the given
            // references, not copies.
            TeamSide = teamSide;
            SummonerId = summonerId;
            Setting = setting;
            Hero = hero;
        }

        /// <summary>
        /// 소속팀
        /// </summary>
        public TeamSide TeamSide { get; private set; }

        /// <summary>
        /// 소환자 번호
        /// </summary>
        public EntityId SummonerId { get; private set; }

        /// <summary>
        /// 영웅 셋팅
        /// </summary>
        public HeroSetting Setting { get; private set; }

        /// <summary>
        /// 영웅
        /// </summary>
        public Hero2 Hero { get; private set; }
    }
}
