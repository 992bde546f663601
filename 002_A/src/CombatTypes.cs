/// <summary>
/// Battle kinds in lower case; their names build resource paths.
/// </summary>
public enum CombatTypes
{
	none,
	pve,
	arena,
	raid,
	league,
	tournament,
	collection,
	chase,
}
