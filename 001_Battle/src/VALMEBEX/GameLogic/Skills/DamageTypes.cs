/*
 * Damage is physical or magic, with None as the zero default.
 */
namespace VALMEBEX.GameLogic.Skills
{
	public enum DamageTypes
	{
		None,
		Physical,
		Magic,
	}
}
