namespace VALMEBEX.GameLogic.Data
{
	/// <summary>
	/// Implicit numbering from 0; EntireMap is 4.
	/// </summary>
	public enum ShapeTypes
	{
		None,
		Circle,
		Rectangle,
		Fan,
		EntireMap,
	}
}
