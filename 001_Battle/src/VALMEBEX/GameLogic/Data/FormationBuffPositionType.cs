/*
 * Picks which formation rows a buff covers: front, rear or common, with None at zero.
 */
namespace VALMEBEX.GameLogic.Data
{
	public enum FormationBuffPositionType
	{
		None,
		Front,
		Rear,
		Common,
	}
}
