/*
 * Combinable bit flags: each member except None is a distinct power of two.
 */
namespace Assets.GameClient.Script.Data
{
	[System.Flags]
	public enum LeagueGoldParameters
	{
		None = 0,
		Result = 1,
		BattleTime = 2,
		HeroCount = 4,
		UseCard = 8,
		CardCountered = 16,
		HeroMaxKill = 32,
	}
}
