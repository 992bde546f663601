using VALMEBEX.GameLogic.Data;

namespace Battle
{
	/// <summary>
	/// Empty record type with no members; it serializes to an empty JSON object.
	/// </summary>
	public class BlankRecord
	{
	}

	internal class InternalMarker
	{
	}
}
