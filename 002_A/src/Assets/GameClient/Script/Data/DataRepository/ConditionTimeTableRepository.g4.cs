using System.Collections.Generic;

namespace Assets.GameClient.Script.Data.DataRepository
{
    public partial class ConditionTimeTableRepository
    {
        /// <summary>
        /// The hourly values of one condition id, keyed from 0 (Hour1) to 95 (Hour96), read from
        /// the table on first use; null when the id has no row.
        /// </summary>
        public Dictionary<int, int> Find(int conditionId)
        {
            Dictionary<int, int> hours;
            if (conditionTimes.TryGetValue(conditionId, out hours))
            {
                return hours;
            }

            var csv = Battle.SqliteStore.Instance.Find<ConditionTimeTableCSV>(conditionId);
            if (csv == null || !csv.IsValid)
            {
                return null;
            }

            hours = new Dictionary<int, int>();
            for (int hour = 1; hour <= 96; hour++)
            {
                hours[hour - 1] = (int)typeof(ConditionTimeTableCSV).GetProperty("Hour" + hour).GetValue(csv, null);
            }
            conditionTimes[conditionId] = hours;
            return hours;
        }
    }
}
