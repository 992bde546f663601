using System;

namespace VALMEBEX.GameLogic.Services
{
	/// <summary>
	/// Conversions of the server's Unix timestamps and of battle logic frames.
	/// Server time is UTC shifted by the game's time zone (GlobalConstants.TimeZoneOffsetHour/Min).
	/// </summary>
	public static class TimeService
	{
		public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static DateTime UnixTimeStampToServerTime(int timeStamp)
		{
			DateTime utc = UnixEpoch.AddSeconds(timeStamp);
			return new DateTime(utc.Ticks, DateTimeKind.Unspecified).AddHours(GlobalConstants.TimeZoneOffsetHour).AddMinutes(GlobalConstants.TimeZoneOffsetMin);
		}

		/// <summary>The inverse: the time-zone offset is removed again, so this is a real Unix timestamp in seconds.</summary>
		public static int ServerTimeToUnixTimeStamp(DateTime serverTime)
		{
			return (int)(serverTime.AddHours(-GlobalConstants.TimeZoneOffsetHour).AddMinutes(-GlobalConstants.TimeZoneOffsetMin) - UnixEpoch).TotalSeconds;
		}

		public static DateTime UnixTimeStampToLocalTime(this int timeStamp)
		{
			return UnixEpoch.AddSeconds(timeStamp).ToLocalTime();
		}

		public static TimeSpan GetUtcOffset()
		{
			return TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
		}

		public static TimeSpan LogicFrameToTimeSpan(int frame)
		{
			return TimeSpan.FromSeconds((double)frame / GlobalConstants.LogicFPS);
		}

		/// <summary>Seconds with one decimal at most: 45 frames give "1.5".</summary>
		public static string LogicFrameToSecondText(int frame)
		{
			return ((float)frame / GlobalConstants.LogicFPS).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>Minutes and seconds of a match: "03:07".</summary>
		public static string GetMatchFormatTimeString(TimeSpan time)
		{
			return string.Format("{0:00}:{1:00}", (int)time.TotalMinutes, time.Seconds);
		}
	}
}
