namespace VALMEBEX.GameLogic.Data
{
	public enum PassiveTriggerEvents
	{
		None = 0,
		AttackProcessed = 1,
		/// <summary>
		/// Continues from 1: OnHeroDead is 2 and MargoyleShield is 8.
		/// </summary>
		OnHeroDead,
		OnHeroRevived,
		OnUltimateSkillUsed,
		ThornsReflection,
		CheckPerSecond,

		OnDamageProcessed,
		MargoyleShield,

		// Client-only members (item/skill texts): the battle logic does not use them.
		HeroCount,
		Hit,
		Spawn,
		ActionOff,
	}
}
