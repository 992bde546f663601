/*
 * Grades run from None at 0 to Grade03 at 3, then Max at 4, so Grade04 is 5 and lies past Max.
 */
namespace VALMEBEX.GameLogic.Items
{
	public enum RuneGrade
	{
		None,
		Grade01,
		Grade02,
		Grade03,
		Max,
		Grade04
	}
}
