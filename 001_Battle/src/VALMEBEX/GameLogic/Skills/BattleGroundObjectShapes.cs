/*
 * Circle is the only shape, at 0; Max, at 1, equals the shape count.
 */
namespace VALMEBEX.GameLogic.Skills
{
	public enum BattleGroundObjectShapes
	{
		Circle,
		Max
	}
}
