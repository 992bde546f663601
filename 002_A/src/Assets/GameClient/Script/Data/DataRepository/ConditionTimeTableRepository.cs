using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using Assets.GameClient.Script.Data;

namespace Assets.GameClient.Script.Data.DataRepository
{
    /// <summary>
    /// Maps condition id to (hour to value). The store starts empty, and nothing shown fills it, so
    /// HasData stays false until something else loads it.
    /// </summary>
    public partial class ConditionTimeTableRepository : IDataRepository
    {
        private Dictionary<int, Dictionary<int, int>> conditionTimes;

        public bool HasData
        {
            get
            {
                return conditionTimes != null && conditionTimes.Count > 0;
            }
        }

        private ConditionTimeTableRepository()
        {
            conditionTimes = new Dictionary<int, Dictionary<int, int>>();
        }

        public static ConditionTimeTableRepository Instance
        {
            get
            {
                return InstanceHolder.instance;
            }
        }

        private class InstanceHolder
        {
            internal static readonly ConditionTimeTableRepository instance;

            static InstanceHolder()
            {
                instance = new ConditionTimeTableRepository();
            }

            public InstanceHolder()
            {
            }
        }

        public void CheckValidity()
        {
        }
    }
}
