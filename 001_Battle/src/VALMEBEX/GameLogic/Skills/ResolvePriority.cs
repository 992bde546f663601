/*
 * Implicit values give StatChange 0, GainLife 1, Normal 2, Damage 3; reordering the names changes
 * them.
 */
namespace VALMEBEX.GameLogic.Skills
{
	public enum ResolvePriority
	{
		StatChange,
		GainLife,
		Normal,
		Damage,
	}
}
