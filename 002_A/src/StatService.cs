namespace VALMEBEX.GameLogic.Services
{
	using System;
	using System.Collections.Generic;
	using Assets.GameClient.Script.Data;
	using Assets.GameClient.Script.Data.DataRepository;

	/// <summary>
	/// Hero stat schedules kept by the server and read on the client between syncs.
	/// </summary>
	public static class StatService
	{
		/// <summary>
		/// The condition scheduled at timeStamp: the previous id before the start time, the current id
		/// for the hour from it, the next id after that hour.
		/// </summary>
		public static int GetCurrentCondition(int current, int next, int prev, int startTime, int timeStamp)
		{
			if (timeStamp < startTime)
			{
				return prev;
			}
			return timeStamp < startTime + 3600 ? current : next;
		}

		// Condition schedules: the previous, current and next condition ids each name an hourly table
		// (ConditionTimeTable); they run end to end, the current one from the start time.
		public static int GetConditionScheduleID(int current, int next, int prev, ConditionIDType type)
		{
			switch (type)
			{
				case ConditionIDType.Previous: return prev;
				case ConditionIDType.Current: return current;
				case ConditionIDType.Next: return next;
				default: return 0;
			}
		}

		public static Dictionary<int, int> GetConditionSchedule(int conditionId)
		{
			return ConditionTimeTableRepository.Instance.Find(conditionId);
		}

		/// <summary>
		/// Which schedule holds the hour of timeStamp and the hour's position in it; false when the
		/// hour lies before the previous schedule or after the next one.
		/// </summary>
		public static bool GetConditionLeagueChangeInfo(int current, int next, int prev, int startTime, int timeStamp, out int position, out ConditionIDType type)
		{
			position = 0;
			type = ConditionIDType.None;
			int hour = (int)Math.Floor((timeStamp - startTime) / 3600.0);
			var currentSchedule = GetConditionSchedule(current);
			if (currentSchedule == null)
			{
				return false;
			}

			if (hour < 0)
			{
				var prevSchedule = GetConditionSchedule(prev);
				if (prevSchedule == null || hour < -prevSchedule.Count)
				{
					return false;
				}
				position = prevSchedule.Count + hour;
				type = ConditionIDType.Previous;
				return true;
			}

			if (hour < currentSchedule.Count)
			{
				position = hour;
				type = ConditionIDType.Current;
				return true;
			}

			var nextSchedule = GetConditionSchedule(next);
			hour -= currentSchedule.Count;
			if (nextSchedule == null || hour >= nextSchedule.Count)
			{
				return false;
			}
			position = hour;
			type = ConditionIDType.Next;
			return true;
		}
	}
}
