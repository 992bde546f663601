namespace VALMEBEX.GameLogic.Services
{
	/// <summary>
	/// Hero stat schedules kept by the server and read on the client between syncs.
	/// </summary>
	public static partial class StatService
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
	}
}
