/*
 * Selects inclusion or exclusion, with None at 0 and all values explicit.
 */
namespace VALMEBEX.GameLogic.Logic
{
	public enum ContainOption {
		None = 0,
		Inclusion = 1,
		Exclusion = 2,
	}
}
