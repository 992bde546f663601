/*
 * Team sides are Left 1 and Right 2; All is their bitwise union, 3.
 */
namespace VALMEBEX.GameLogic.Logic
{
	public enum TeamSide
	{
		None,
		Left = 1,
		Right = 2,
		All = Left | Right
	}
}
