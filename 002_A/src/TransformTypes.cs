/// <summary>
/// Transform reference kinds; none is 0 and so the default value.
/// </summary>
public enum TransformTypes
{
	none	= 0,
	world	= 1,
	local	= 2,
	source	= 3,
}
