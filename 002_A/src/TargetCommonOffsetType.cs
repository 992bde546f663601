/// <summary>
/// Offset reference kinds; legacy is 0 and so the default value.
/// </summary>
public enum TargetCommonOffsetType
{
	legacy	= 0,
	bottom	= 1,
	center	= 2,
	height	= 3,
	ground	= 4,
}
