/*
 * Holds the result of one arena battle as the server sends it, adding the reward, the opponent and
 * per-set data to what ArenaInfo carries. Each property only reads or writes its backing field;
 * the list and the two dictionaries start null and stay null unless the deserializer or a caller
 * sets them. NetworkHandlerArenaBattle reads this object after parsing, looking up keys 1 to 3 in
 * BattleWinner and ReplayTime.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.GameClient.Script.Network.Handlers;

namespace A
{
    /// <summary>
    /// Derives from ArenaInfo, so the battle handler can assign the whole result to
    /// ArenaComponent.MyArenaInfo.
    /// </summary>
    public class ArenaBattleResult : ArenaInfo
    {
        private int _RewardArenaMedal = 0;
        public int RewardArenaMedal
        {
            get
            {
                return this._RewardArenaMedal;
            }
            set
            {
                this._RewardArenaMedal = value;
            }
        }

        /// <summary>
        /// The battle handler passes this to SyncCommonObjects as it stands, including when it is
        /// null.
        /// </summary>
        private List<CommonObjectInfo> _NewObjectList = null;
        public List<CommonObjectInfo> NewObjectList
        {
            get
            {
                return this._NewObjectList;
            }
            set
            {
                this._NewObjectList = value;
            }
        }

        private string _WinLose = null;
        public string WinLose
        {
            get
            {
                return this._WinLose;
            }
            set
            {
                this._WinLose = value;
            }
        }

        private int _TargetAccountNo = 0;
        public int TargetAccountNo
        {
            get
            {
                return this._TargetAccountNo;
            }
            set
            {
                this._TargetAccountNo = value;
            }
        }

        /// <summary>
        /// Maps a set number to the winning account number; the handler compares each value with
        /// GamePlayer.Instance.AccountId.
        /// </summary>
        private Dictionary<int, int> _BattleWinner = null;
        public Dictionary<int, int> BattleWinner
        {
            get
            {
                return this._BattleWinner;
            }
            set
            {
                this._BattleWinner = value;
            }
        }

        /// <summary>
        /// Together with TargetAccountNo and set 1, this keys the cached history entry and the
        /// replay request.
        /// </summary>
        private int _BattleTime = 0;
        public int BattleTime
        {
            get
            {
                return this._BattleTime;
            }
            set
            {
                this._BattleTime = value;
            }
        }

        private int _LevelUpDown = 0;
        public int LevelUpDown
        {
            get
            {
                return this._LevelUpDown;
            }
            set
            {
                this._LevelUpDown = value;
            }
        }

        private int _BattleNo = 0;
        public int BattleNo
        {
            get
            {
                return this._BattleNo;
            }
            set
            {
                this._BattleNo = value;
            }
        }

        /// <summary>
        /// Replay time per set; the handler rounds each value up with Math.Ceiling, so 41.2 is
        /// reported as 42.
        /// </summary>
        private Dictionary<int, float> _ReplayTime = null;
        public Dictionary<int, float> ReplayTime
        {
            get
            {
                return this._ReplayTime;
            }
            set
            {
                this._ReplayTime = value;
            }
        }
    }
}
