/*
 * Records when something was cleared, which heroes took part and whether its reward was taken, and
 * derives clear and reward state from those fields.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Services;

namespace A
{
    public class ClearInfo
    {
        /// <summary>
        /// Unix timestamp; the default of 0 means not cleared.
        /// </summary>
        private int _ClearDate = 0;
        public int ClearDate
        {
            get
            {
                return this._ClearDate;
            }
            set
            {
                this._ClearDate = value;
            }
        }

        private List<int> _JoinHero = null;
        public List<int> JoinHero
        {
            get
            {
                return this._JoinHero;
            }
            set
            {
                this._JoinHero = value;
            }
        }

        private string _IsReward = null;
        public string IsReward
        {
            get
            {
                return this._IsReward;
            }
            set
            {
                this._IsReward = value;
            }
        }

        public DateTime ClearDateTime
        {
            get
            {
                // Converted through TimeService to local time on every read.
                return TimeService.UnixTimeStampToLocalTime(ClearDate);
            }
        }

        public bool IsCleared
        {
            get
            {
                return ClearDate > 0;
            }
        }

        public bool IsRewardAvailable
        {
            get
            {
                // Short-circuits, so IsReward is not read when uncleared; the comparison is
                // case-sensitive, so only an exact "N" makes the reward available.
                return IsCleared && IsReward.Equals("N");
            }
        }
    }
}
