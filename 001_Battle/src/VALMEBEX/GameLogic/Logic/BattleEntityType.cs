/*
 * Entity kinds each use one high bit, 24 through 31; Summoned is int.MinValue, the sign bit.
 */
namespace VALMEBEX.GameLogic.Logic
{
	public enum BattleEntityType
	{
		None			= 0,
		Hero			= 1 << 24,
		Invoker			= 1 << 25,
		PvEMonster 		= 1 << 26,
		PvEBoss			= 1 << 27,

		RaidMonster		= 1 << 28,
		RaidBoss		= 1 << 29,

		BattleObject	= 1 << 30,
		Summoned		= -2147483648
	}
}
