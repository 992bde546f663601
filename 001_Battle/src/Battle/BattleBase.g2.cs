using VALMEBEX.GameLogic.Replay;

namespace Battle
{
    public abstract partial class BattleBase
    {
        /// <summary>
        /// The recorded controls of a replay battle (DebugTools.DumpToFile writes them); null for other battles.
        /// </summary>
        public BattleControlReplay ReplayData
        {
            get
            {
                ReplayBattle replayBattle = this as ReplayBattle;
                return replayBattle != null ? replayBattle.Replay : null;
            }
        }
    }
}
