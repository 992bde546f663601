/*
 * Stores a league schedule point as day, hour and set index ints; no setter checks ranges, so an
 * hour of 25 or a negative day is kept.
 */
using UnityEngine;

#pragma warning disable 413


namespace A
{
	public class LeagueScheduleInfo
	{
		#region Property
		private int day;
		private int hour;
		private int setIndex;

		public LeagueScheduleInfo()
		{
		}

		public int Day {
			get {
				return day;
			}
			set {
				day = value;
			}
		}

		public int Hour {
			get {
				return hour;
			}
			set {
				hour = value;
			}
		}

		public int Set {
			get {
				return setIndex;
			}
			set {
				setIndex = value;
			}
		}

		#endregion
	}
}
