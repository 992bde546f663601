/// <summary>
/// Sort keys 0 to 5; Max at 6 equals the number of keys.
/// </summary>
enum TournamentBanHeroListSortCategory
{
	Power		= 0,
	UseRate		= 1,
	AvgKill		= 2,
	AvgDamage	= 3,
	AvgDefence	= 4,
	AvgHeal		= 5,
	Max			= 6,
}
