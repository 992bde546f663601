/*
 * Numbers effect kinds explicitly from 1 to 10, so values stay fixed if members move.
 */
namespace VALMEBEX.GameLogic.Skills
{
	public enum LogicEffectType
	{
		None = 0,
		Damage = 1,
		GainLife = 2,
		StatChange = 3,
		StatusChange = 4,
		KnockBack = 5,
		StatusRemove = 6,
		ModifyCoolTime = 7,
		Revive = 8,
		OrderChange = 9,
		LifeSteal = 10,
	}
}
