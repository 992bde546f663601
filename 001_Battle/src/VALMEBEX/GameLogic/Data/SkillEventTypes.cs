namespace VALMEBEX.GameLogic.Data
{
	public enum SkillEventTypes
	{
		/// <summary>
		/// OnStart is 0, so it is the default value.
		/// </summary>
		OnStart,
		OnHit,
		OnHit2,
		OnSplash,
		OnEnd,
		OnDragonSkillStart,
		OnAreaStart,

		// Client-only members (item/skill texts): the battle logic does not use them.
		Play_Sound,
	}
}
