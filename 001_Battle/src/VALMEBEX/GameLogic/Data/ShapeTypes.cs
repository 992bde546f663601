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

		// Client-only members (item/skill texts): the battle logic does not use them.
		Magic,
		Freeform,
	}
}
