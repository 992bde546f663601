/*
 * Maps a skill slot to the behaviour types it can trigger, building a new array on every call.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Character;

namespace A
{
	public static class MyUtility
	{
		/// <summary>
		/// The behaviours a skill preset of the slot may play: one skill slot gives its own skill,
		/// SpecialOnly the ultimate, All every skill.
		/// </summary>
		public static IEnumerable<BehaviorTypes> GetSkillSlotToBehaviorTypes(SkillSlots slot)
		{
			// The normal attack slots give two behaviours each. Ultimate and SpecialOnly share
			// UseSkill_Ult. All lists the six active skills plus the ultimate, but no normal
			// attack, metamorph attack or summoning entry.
			switch (slot)
			{
				case SkillSlots.NormalAttack: return new[] { BehaviorTypes.NormalAttack01, BehaviorTypes.NormalAttack02 };
				case SkillSlots.MetamorphNormalAttack: return new[] { BehaviorTypes.MetamorphNormalAttack01, BehaviorTypes.MetamorphNormalAttack02 };
				case SkillSlots.Active01: return new[] { BehaviorTypes.UseSkill_01 };
				case SkillSlots.Active02: return new[] { BehaviorTypes.UseSkill_02 };
				case SkillSlots.Active03: return new[] { BehaviorTypes.UseSkill_03 };
				case SkillSlots.Active04: return new[] { BehaviorTypes.UseSkill_04 };
				case SkillSlots.Active05: return new[] { BehaviorTypes.UseSkill_05 };
				case SkillSlots.Active06: return new[] { BehaviorTypes.UseSkill_06 };
				case SkillSlots.Ultimate:
				case SkillSlots.SpecialOnly: return new[] { BehaviorTypes.UseSkill_Ult };
				case SkillSlots.SummoningEntry: return new[] { BehaviorTypes.SummoningEntry };
				case SkillSlots.All: return new[] { BehaviorTypes.UseSkill_01, BehaviorTypes.UseSkill_02, BehaviorTypes.UseSkill_03, BehaviorTypes.UseSkill_04, BehaviorTypes.UseSkill_05, BehaviorTypes.UseSkill_06, BehaviorTypes.UseSkill_Ult };
			}
			// Any slot without a case falls through to an empty array, so callers never receive
			// null.
			return new BehaviorTypes[0];
		}
	}
}
