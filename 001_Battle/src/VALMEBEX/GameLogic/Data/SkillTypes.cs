/*
 * Describes a skill's traits as combinable bit flags; bit 0 and bit 8 are left unassigned, so
 * Damage is 2 and Projectile is 512. All is -1, which sets every bit and so also covers the client
 * members declared after it, up to AttackDebuff at bit 30.
 */
namespace VALMEBEX.GameLogic.Data
{
	using System;

	[Flags]
	public enum SkillTypes
	{
		None				= 0,

		Damage				= 1 << 1,
		Heal				= 1 << 2,
		LifeSteal			= 1 << 3,
		Revive				= 1 << 4,
		CrowdControl		= 1 << 5,
		Slow				= 1 << 6,
		Teleport			= 1 << 7,
		Projectile			= 1 << 9,
		Area				= 1 << 10,
		EntireArea			= 1 << 11,
		Charge				= 1 << 12,
		Buff				= 1 << 13,
		Debuff				= 1 << 14,
		SummonObject		= 1 << 15,
		SummonCreature		= 1 << 16,
		PassiveExecution	= 1 << 17,
		DamageRefletion		= 1 << 18,
		PiercingProjectile	= 1 << 19,
		All					= -1,

		// Client-only members (item/skill texts): the battle logic does not use them.
		BoundAttack = 1 << 20,
		StunAttack = 1 << 21,
		Push = 1 << 22,
		Pull = 1 << 23,
		BuffStatus = 1 << 24,
		DebuffStatus = 1 << 25,
		Lazy = 1 << 26,
		UseOnly = 1 << 27,
		Summon = 1 << 28,
		Assemble = 1 << 29,
		AttackDebuff = 1 << 30,
	}
}
