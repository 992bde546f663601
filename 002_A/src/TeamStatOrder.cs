/// <summary>
/// Team stat kinds in the order the team analysis lists them.
/// </summary>
public enum TeamStatOrder
{
	TANKER,
	DAMEGER,
	HEALER,
	SUPPORTER,
	BALANCER,
}
