/*
 * Classifies a hero's BehaviorTypes value with extension methods: movement, normal attacks, and
 * the skill slot a behaviour casts. IsAttack combines the normal-attack test with the slot
 * mapping, so any behaviour mapped to a slot counts as an attack.
 */
namespace VALMEBEX.GameLogic.Character
{
	/// <summary>
	/// What the view asks of a behaviour: does the hero move, attack, and from which skill slot.
	/// </summary>
	public static class BehaviorTypesExtensions
	{
		public static bool IsMovable(this BehaviorTypes behavior)
		{
			switch (behavior)
			{
				case BehaviorTypes.Walk:
				case BehaviorTypes.Seek:
				case BehaviorTypes.Flee:
				case BehaviorTypes.Evade:
				case BehaviorTypes.Wander:
				case BehaviorTypes.SeekPosition:
				case BehaviorTypes.Following:
					return true;
			}
			// Every behaviour not listed above, attacks and skill casts included, reads as not
			// moving.
			return false;
		}

		public static bool IsNormalAttack(this BehaviorTypes behavior)
		{
			return behavior == BehaviorTypes.NormalAttack01 || behavior == BehaviorTypes.NormalAttack02
				|| behavior == BehaviorTypes.MetamorphNormalAttack01 || behavior == BehaviorTypes.MetamorphNormalAttack02;
		}

		public static bool IsAttack(this BehaviorTypes behavior)
		{
			// Normal attacks also map to NormalAttack or MetamorphNormalAttack below.
			// SummoningEntry maps to its own slot, so it counts as an attack as well.
			return behavior.IsNormalAttack() || behavior.GetSkillSlotByBehavior() != SkillSlots.None;
		}

		/// <summary>
		/// The skill slot a behaviour casts: UseSkill_01 is Active01 … UseSkill_Ult the Ultimate; None for the rest.
		/// </summary>
		public static SkillSlots GetSkillSlotByBehavior(this BehaviorTypes behavior)
		{
			switch (behavior)
			{
				case BehaviorTypes.NormalAttack01:
				case BehaviorTypes.NormalAttack02: return SkillSlots.NormalAttack;
				case BehaviorTypes.MetamorphNormalAttack01:
				case BehaviorTypes.MetamorphNormalAttack02: return SkillSlots.MetamorphNormalAttack;
				case BehaviorTypes.UseSkill_01: return SkillSlots.Active01;
				case BehaviorTypes.UseSkill_02: return SkillSlots.Active02;
				case BehaviorTypes.UseSkill_03: return SkillSlots.Active03;
				case BehaviorTypes.UseSkill_04: return SkillSlots.Active04;
				case BehaviorTypes.UseSkill_05: return SkillSlots.Active05;
				case BehaviorTypes.UseSkill_06: return SkillSlots.Active06;
				case BehaviorTypes.UseSkill_Ult: return SkillSlots.Ultimate;
				case BehaviorTypes.SummoningEntry: return SkillSlots.SummoningEntry;
			}
			// Any behaviour without a case, such as Walk, falls to None, which IsAttack reads as
			// not an attack.
			return SkillSlots.None;
		}
	}
}
