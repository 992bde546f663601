/*
 * Caches, per condition id, a map of 96 hourly values read from one ConditionTimeTableCSV row.
 * Rows are fetched one at a time on first request, not as a whole table. Each value is read by
 * reflection from the property named "Hour" plus the hour number.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using Assets.GameClient.Script.Data;

namespace Assets.GameClient.Script.Data.DataRepository
{
    public class ConditionTimeTableRepository : IDataRepository
    {
        /// <summary>
        /// Maps a condition id to its map of hour index (0 to 95) and value. Only ids that have
        /// been found are stored.
        /// </summary>
        private Dictionary<int, Dictionary<int, int>> conditionTimes;

        public bool HasData
        {
            get
            {
                // Counts only the ids loaded so far, so this is false before the first successful
                // Find.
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

        /// <summary>
        /// The hourly values of one condition id, keyed from 0 (Hour1) to 95 (Hour96), read from
        /// the table on first use; null when the id has no row.
        /// </summary>
        public Dictionary<int, int> Find(int conditionId)
        {
            Dictionary<int, int> hours;
            // A cached id returns the same dictionary instance each time, so a caller that edits
            // it changes the cache.
            if (conditionTimes.TryGetValue(conditionId, out hours))
            {
                return hours;
            }

            var csv = Battle.SqliteStore.Instance.Find<ConditionTimeTableCSV>(conditionId);
            // A missing or invalid row is not cached, so each later Find for that id queries the
            // store again.
            if (csv == null || !csv.IsValid)
            {
                return null;
            }

            hours = new Dictionary<int, int>();
            for (int hour = 1; hour <= 96; hour++)
            {
                // For hour 1, this reads property "Hour1" and stores it at key 0. The cast
                // requires every HourN property to be an int.
                hours[hour - 1] = (int)typeof(ConditionTimeTableCSV).GetProperty("Hour" + hour).GetValue(csv, null);
            }
            conditionTimes[conditionId] = hours;
            return hours;
        }
    }
}
