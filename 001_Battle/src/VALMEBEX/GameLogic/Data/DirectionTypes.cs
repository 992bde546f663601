/*
 * Names where a direction is taken from: entity to target, the team, or the invoker.
 */
namespace VALMEBEX.GameLogic.Data
{
	public enum DirectionTypes
	{
		None,
		FromGameEntityToTarget,
		TeamDirection,
		InvokerDirection,
	}
}
