/*
 * Battle outcome with explicit values: 0 none, 1 win, 2 lose.
 */
namespace VALMEBEX.GameLogic.Logic
{
	public enum BattleResult
	{
		None = 0,
		Win = 1,
		Lose = 2
	}
}
