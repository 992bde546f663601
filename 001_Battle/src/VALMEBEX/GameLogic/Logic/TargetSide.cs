namespace VALMEBEX.GameLogic.Logic
{
	using System;

	[Flags]
	public enum TargetSide {
		None 			= 0,
	    Ally			= 1 << 0,
        Enemy 			= 1 << 1,
        Self			= 1 << 2,
        Ally_ExceptSelf = 1 << 3,
        /// <summary>
        /// All_ExceptSelf is 10 (2 | 8); All is 3 and holds neither Self nor the team invoker bits.
        /// </summary>
        All_ExceptSelf	= Enemy | Ally_ExceptSelf,
        All				= Ally | Enemy,
		Ally_TeamInvoker = 1 << 4,
		Enemy_TeamInvoker = 1 << 5,

		// Client-only members (item/skill texts): the battle logic does not use them.
		EnemyInRange = 1 << 6,
	}
}
