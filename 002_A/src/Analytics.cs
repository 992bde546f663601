// Lobby usage counters: how often the league button blink and the hourly lobby re-entry were started.
public static class Analytics
{
	public static class CountLeagueBlink
	{
		public static int Count { get; private set; }

		public static void StartBlink()
		{
			Count++;
		}
	}

	public static class CountPostTime
	{
		public static int Count { get; private set; }

		public static void StartPostTime()
		{
			Count++;
		}
	}
}
