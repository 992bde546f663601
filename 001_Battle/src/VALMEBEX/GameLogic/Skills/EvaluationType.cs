namespace VALMEBEX.GameLogic.Skills
{
	public enum EvaluationType
	{
		/// <summary>
		/// None is 0; Add is 1.
		/// </summary>
		None,
		Add,
		DefaultStatMultiply,
		ModifiedStatMultiply,

		// Client-only members (item/skill texts): the battle logic does not use them.
		Ratio,
	}
}
