/*
 * Stores gender as 0 asexual, 1 male, 2 female; the numbers are explicit, so reordering the names
 * keeps them.
 */
namespace VALMEBEX.GameLogic.Data
{
	public enum Gender
	{
		Asexual = 0,
		Male = 1,
		Female = 2
	}
}
