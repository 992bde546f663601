namespace VALMEBEX.GameLogic.Items
{
	/// <summary>
	/// Values run 0 to 6 in declaration order; reordering changes comparisons and stored numbers.
	/// </summary>
	public enum ItemGrade
	{
		None,
		Common1,
		Common2,
		Uncommon1,
		Uncommon2,
		Rare,
		Legendary,

		// Client-only members (item/skill texts): the battle logic does not use them.
		Common,
		Epic,
		Unique,
		Ideal,
	}
}
