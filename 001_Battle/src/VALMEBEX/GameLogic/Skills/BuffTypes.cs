/*
 * Marks an effect as buff or debuff, with None explicitly 0.
 */
namespace VALMEBEX.GameLogic.Skills
{
	public enum BuffTypes
	{
		None = 0,
		Buff,
		Debuff
	}
}
