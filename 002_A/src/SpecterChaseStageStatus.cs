/// <summary>
/// Locked, not None, is the zero default here; None is 4.
/// </summary>
public enum SpecterChaseStageStatus
{
	Locked		= 0,
	Boss		= 1,
	Current		= 2,
	Completed	= 3,
	None		= 4,
}
