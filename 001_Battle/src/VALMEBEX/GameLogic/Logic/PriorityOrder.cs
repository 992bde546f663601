/*
 * Orders a comparison by highest, lowest or equal value, with None first.
 */
namespace VALMEBEX.GameLogic.Logic
{
	public enum PriorityOrder
	{
		None,
		Highest,
		Lowest,
		Equal
	}
}
