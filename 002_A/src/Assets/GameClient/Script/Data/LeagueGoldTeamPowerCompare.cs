/*
 * Five power grades, best first from 0; Max at 5 equals their count.
 */
namespace Assets.GameClient.Script.Data
{
	public enum LeagueGoldTeamPowerCompare
	{
		Excellent = 0,
		Good = 1,
		Fair = 2,
		Bad = 3,
		Poor = 4,
		Max = 5,
	}
}
