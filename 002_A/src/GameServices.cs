using System;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// Small services the scenes share: the app's pause and return to the foreground, and the
/// stamping of a match setting with the day and time of its attempt.
/// </summary>
public static class GameServices
{
	public static class AppState
	{
		private static bool foregroundEntered;

		/// <summary>
		/// Unity's pause message (GameLogic passes it on): coming back from a pause is a return
		/// to the foreground.
		/// </summary>
		public static void OnApplicationPause(bool paused)
		{
			foregroundEntered = !paused;
		}

		/// <summary>
		/// True once after the app came back to the foreground; keep leaves it set for the next check.
		/// </summary>
		public static bool CheckForegroundEnter(bool keep)
		{
			bool entered = foregroundEntered;
			if (!keep)
				foregroundEntered = false;
			return entered;
		}
	}

	public static class MatchSetup
	{
		/// <summary>
		/// The match is attempted now: its metadata gets today's day of the week and the time.
		/// </summary>
		public static void SetDailyChallengeAttempt(MatchSetting matchSetting)
		{
			DateTime now = GamePlayer.Instance.serverTime;
			matchSetting.Metadata.DayOfWeek = (int)now.DayOfWeek;
			matchSetting.Metadata.BattleTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}
	}
}
