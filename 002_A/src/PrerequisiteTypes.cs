/// <summary>
/// Combinable flags; values jump from 32 to 512, leaving bits 64, 128 and 256 unassigned.
/// </summary>
[System.Flags]
public enum PrerequisiteTypes
{
	None		= 0,
	LastHit		= 1,
	OurTeam		= 2,
	EnemyTeam	= 4,
	SameTeam	= 8,
	Berserk		= 16,
	RaidTarget	= 32,
	Attrib		= 512,
}
