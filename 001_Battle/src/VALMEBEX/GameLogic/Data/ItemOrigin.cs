namespace VALMEBEX.GameLogic.Data
{
	/// <summary>
	/// Explicit values keep stored origins stable if members are reordered.
	/// </summary>
	public enum ItemOrigin
	{
		None										= 0,
		JewelDungeon								= 1,
		PvEStage									= 2,
		Raid										= 3,
		Mileage										= 4,
		Gacha										= 5,
		LimitBreak									= 6,

		// Client-only members (item/skill texts): the battle logic does not use them.
		PvpArea,
		Inside,
		Outside,
	}
}
