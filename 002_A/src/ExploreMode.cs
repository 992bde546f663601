/// <summary>
/// Two exploration modes, with Normal as the default zero value.
/// </summary>
public enum ExploreMode
{
	Normal,
	Special
}
