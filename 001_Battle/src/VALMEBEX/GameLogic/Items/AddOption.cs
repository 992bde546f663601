/*
 * Chooses whether adding keeps an existing entry or overwrites it, with explicit values 0 to 2.
 */
namespace VALMEBEX.GameLogic.Items
{
	public enum AddOption
	{
		None = 0,
		Preserve = 1,
		Overwrite = 2
	}
}
