/// <summary>
/// Phases of a battle replay.
/// </summary>
public enum CombatReplayState
{
	Ready,
	Starting,
	InBattle,
	Ending,
}
