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
	}
}
