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
	}
}
