/*
 * Numbers skill action kinds explicitly: 1 to 13 are general mechanics, and values from 101 on are
 * mostly tied to one named character or boss.
 */
namespace VALMEBEX.GameLogic.Data
{
	// Almost 'SkillPrefabName'.
	public enum SkillActionTypes
	{
		None,
		UseNormalSkill = 1,
		ProjectileSkill = 2,
		UseAreaSkill = 3,
		ChargeSkill = 4,
		DamageChargeSkill = 5,
		TeleportSkill = 6,
		MovingAttackSkill = 7,
		MultipleHitSkill = 8,
		MultipleMovingShotSkill = 9,
		ChanneledSkill = 10,
		SpringJumpAttackSkill = 11,
		ChainSkill = 12,
		PassiveSkill = 13,
	
		
		SnowWoman_Ultimate = 101,
		Wilhelm_MoveShot = 102,

		JaneTheKid_TrapThrow = 103,
		JaneTheKid_RandomFire = 104,
		Nobunaga_Ultimate = 105,
		Zhugeliang_Ultimate = 106,
		Musashi_Ultimate = 107,
		Xiangyu_Ultimate = 108,
		
		Dragon_Breath = 109,
		Dragon_Fireball = 110,

		/// <summary>
		/// MultipleAreaSkill sits at 111 in the named range although it is general; the next free
		/// value is 115, since 114 is taken.
		/// </summary>
		MultipleAreaSkill = 111,
		SkeletonKing_PullingProjectile = 112,
		SkeletonKing_Ultimate = 113,

		// Client-only members (item/skill texts): the battle logic does not use them.
		Skill_Hold = 114,
	}
}
