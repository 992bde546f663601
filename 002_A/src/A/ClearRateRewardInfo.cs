/*
 * Groups two reward item lists, Clear and Rate, as plain properties that start null until
 * assigned.
 */
using System.Collections.Generic;

namespace A
{
    public class ClearRateRewardInfo
    {
        private List<CommonItemObject> _Clear = null;
        public List<CommonItemObject> Clear
        {
            get
            {
                return this._Clear;
            }
            set
            {
                this._Clear = value;
            }
        }

        /// <summary>
        /// Kept separate from Clear; nothing here merges or checks the two lists.
        /// </summary>
        private List<CommonItemObject> _Rate = null;
        public List<CommonItemObject> Rate
        {
            get
            {
                return this._Rate;
            }
            set
            {
                this._Rate = value;
            }
        }
    }
}
