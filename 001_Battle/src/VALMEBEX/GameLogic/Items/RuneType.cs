namespace VALMEBEX.GameLogic.Items
{
	public enum RuneType
	{
		None,
		Attack,
		Defense,
		Utility,
		/// <summary>
		/// Max is 4, one past Utility.
		/// </summary>
		Max,

		// Client-only members (item/skill texts): the battle logic does not use them.
		Physical,
		Magical,
		PhysicalAndMagical,
		Special,
	}
}
