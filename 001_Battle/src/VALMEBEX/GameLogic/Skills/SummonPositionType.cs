/*
 * A summon appears at the summoner's position, 0, or at the target's, 1.
 */
namespace VALMEBEX.GameLogic.Skills
{
	public enum SummonPositionType
	{
		SummonerPosition = 0,
		TargetPosition
	}
}
