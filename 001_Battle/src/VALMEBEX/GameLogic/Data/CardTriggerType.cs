/*
 * Tells whether a card is triggered actively or passively, with None as the zero default.
 */
namespace VALMEBEX.GameLogic.Data
{
	public enum CardTriggerType
	{
		None,
		Active,
		Passive,
	}
}
