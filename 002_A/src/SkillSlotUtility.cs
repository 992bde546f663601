using VALMEBEX.GameLogic.Character;

/// <summary>
/// Slot groups of SkillSlots as the skill screens show them: the normal attacks, and the active
/// skills (Active01 to Active06 and the ultimate).
/// </summary>
public static class SkillSlotUtility
{
	public static bool IsNormalAttackSlot(SkillSlots slot)
	{
		return slot == SkillSlots.NormalAttack || slot == SkillSlots.MetamorphNormalAttack;
	}

	public static bool IsActiveSkill(this SkillSlots slot)
	{
		return slot >= SkillSlots.Active01 && slot <= SkillSlots.Ultimate;
	}
}
