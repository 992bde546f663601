/*
 * Trap is the only type, at 0; Max, at 1, equals the type count.
 */
namespace VALMEBEX.GameLogic.Skills
{
	public enum BattleGroundObjectTypes
	{
		Trap,
		Max
	}
}
