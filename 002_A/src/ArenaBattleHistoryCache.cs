using System.Collections.Generic;

/// <summary>
/// The arena battles fought this session, by opponent account: the last battle's time and the value the
/// battle handler sets with it.
/// </summary>
public static class ArenaBattleHistoryCache
{
	private static readonly Dictionary<int, KeyValuePair<int, int>> histories = new Dictionary<int, KeyValuePair<int, int>>();

	public static void SetArenaBattleHistory(int targetAccountNo, int battleTime, int value)
	{
		histories[targetAccountNo] = new KeyValuePair<int, int>(battleTime, value);
	}
}
