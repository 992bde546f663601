/*
 * An effect applies at once or as damage over time, after None.
 */
namespace VALMEBEX.GameLogic.Skills
{
	public enum EffectApplyTypes
	{
		None,
		Immediate,
		DamageOverTime
	}
}
