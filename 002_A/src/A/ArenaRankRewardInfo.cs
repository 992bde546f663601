/*
 * Carries one arena rank reward record: a defense win count, a medal reward and three rank values,
 * all ints that default to 0. Each property only reads or writes its field, so this class does not
 * enforce any range or order between FirstRank, LastRank and ChangeRank.
 */
using UnityEngine;

namespace A
{
    public class ArenaRankRewardInfo
    {
        private int _DefenseWinCount = 0;
        public int DefenseWinCount
        {
            get
            {
                return this._DefenseWinCount;
            }
            set
            {
                this._DefenseWinCount = value;
            }
        }

        private int _RewardMedal = 0;
        public int RewardMedal
        {
            get
            {
                return this._RewardMedal;
            }
            set
            {
                this._RewardMedal = value;
            }
        }

        private int _FirstRank = 0;
        public int FirstRank
        {
            get
            {
                return this._FirstRank;
            }
            set
            {
                this._FirstRank = value;
            }
        }

        private int _LastRank = 0;
        public int LastRank
        {
            get
            {
                return this._LastRank;
            }
            set
            {
                this._LastRank = value;
            }
        }

        /// <summary>
        /// Stored as given; this class does not derive it from FirstRank and LastRank.
        /// </summary>
        private int _ChangeRank = 0;
        public int ChangeRank
        {
            get
            {
                return this._ChangeRank;
            }
            set
            {
                this._ChangeRank = value;
            }
        }
    }
}
