/*
 * Says where a position comes from: a fixed point, the invoker or the target.
 */
namespace VALMEBEX.GameLogic.Data
{
	public enum PositionSourceTypes
	{
		None,
		Fixed,
		Invoker,
		Target,
	}
}
