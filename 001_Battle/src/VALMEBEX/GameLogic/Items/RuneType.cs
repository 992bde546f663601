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
		Max
	}
}
