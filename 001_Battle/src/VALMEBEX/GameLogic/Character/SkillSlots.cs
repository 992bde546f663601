namespace VALMEBEX.GameLogic.Character
{
	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;

	[JsonConverter(typeof(StringEnumConverter))]
	public enum SkillSlots
	{
		None = 0,
		/// <summary>
		/// Keeping Obsolete at 1 holds the numbers of every slot after it.
		/// </summary>
		Obsolete = 1,
		NormalAttack = 2,
		Active01 = 3,
		Active02 = 4,
		Active03 = 5,
		Active04 = 6,
		Active05 = 7,
		Active06 = 8,
		Ultimate = 9,
		MetamorphNormalAttack = 10,
		SummoningEntry = 11,
		/// <summary>
		/// Skill preset selectors (SkillPresetCSV.ActualSkillSlot): the special skill only, or any skill.
		/// </summary>
		SpecialOnly = 12,
		All = 13,

		// Client-only members (item/skill texts): the battle logic does not use them.
		Spear,
		FullBurst,
		Passive,
		BasicSkill,
		SpecialSkill,
		Ultimate2,
	}
}
