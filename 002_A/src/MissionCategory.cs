/// <summary>
/// Mission groups; GrowPackage is 8 and Quest follows at 9.
/// </summary>
public enum MissionCategory
{
	None,
	Daily,
	Weekly,
	Achievement,
	GrowPackage = 8,
	Quest
}
