namespace VALMEBEX.GameLogic.Skills
{
	public enum ProportionSourceTypes
	{
		None,	// Impossible.
		/// <summary>
		/// InvokerCurrentHP is 1; values follow declaration order.
		/// </summary>
		InvokerCurrentHP,
		TargetCurrentHP,
		InvokerMaxHP,
		TargetMaxHP,
		InvokerHeroLevel,
		TargetHeroLevel,

		// Client-only members (item/skill texts): the battle logic does not use them.
		TargetLostHP,
		InflictorLostHP,
	}
}
