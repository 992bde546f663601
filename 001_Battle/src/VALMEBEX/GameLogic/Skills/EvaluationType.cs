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
		ModifiedStatMultiply
	}
}
