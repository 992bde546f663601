/// <summary>
/// Rune cost kinds numbered from 1; no member has the default 0.
/// </summary>
public enum RuneCostType
{
	RuneAssemble	= 1,
	RuneChange		= 2,
	RuneRelease		= 3,
}
