/// <summary>
/// The time correction of the network synchronisation, set by a scene (SceneBattleSimulator: 60 * 600000)
/// and kept for whoever reads it.
/// </summary>
public static class NetworkSynchronization
{
	public static int TimeCorrection { get; private set; }

	public static void SetTimeCorrection(int correction)
	{
		TimeCorrection = correction;
	}
}
