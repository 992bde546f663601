using VALMEBEX.GameLogic.Logic;
using System;

namespace Battle
{
    /// <summary>
    /// 게임 상태 갱신 이벤트 인자 클래스
    /// </summary>
    public class GameStateEventArgs : EventArgs
    {
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="gameState">게임 상태</param>
        public GameStateEventArgs(GameStates gameState)
        {
            // The state is fixed at construction; handlers only read it.
            GameState = gameState;
        }

        /// <summary>
        /// 게임 상태
        /// </summary>
        public GameStates GameState { get; private set; }
    }
}
