/// <summary>
/// The game's log set-up, redone when the title starts. The logs go through DebugTools and
/// FMLogger, whose levels are fixed, so there is nothing to change yet.
/// </summary>
public static class GameLogManager
{
	public static void ReconfigureSettings()
	{
	}
}
