namespace VALMEBEX.GameLogic.Data
{
	using System;

	[Flags]
	public enum MatchTypes
	{
		None	=	0,
		League	=	1 << 0,
		PvE		=	1 << 1,
		Arena	=	1 << 2,
		SkillPreset	=	1 << 3,
		RaidDragon	=	1 << 4,
		RaidEfreet	=	1 << 5,
		Tournament	=	1 << 6,
		Guild	=	1 << 7,
		Chase = 1 << 8,

		// Client-only members (team screens' titles and analysis modes): the battle logic does not use them.
		FriendlyMatch = 1 << 9,
		TimeAttack = 1 << 10,
		ApprovalLeft = 1 << 11,
		ApprovalRight = 1 << 12,
		Practice = 1 << 13,
		CBT = 1 << 14,

		/// <summary>
		/// Raid is 48 (16 | 32); a mask test with &amp; matches either raid, HasFlag(Raid) needs
		/// both.
		/// </summary>
		Raid	= RaidDragon | RaidEfreet,
		All		=	-1
	}
}
