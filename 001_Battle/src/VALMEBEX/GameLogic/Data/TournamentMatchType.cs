/*
 * Names a tournament round: final, semifinal or quarterfinal, with None as zero.
 */
namespace VALMEBEX.GameLogic.Data
{
	public enum TournamentMatchType
	{
		None,
		Final,
		SemiFinal,
		QuarterFinal,
	}
}
