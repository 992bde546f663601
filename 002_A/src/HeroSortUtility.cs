using System.Collections.Generic;
using System.Linq;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Logic;

// Orders and filters the player's heroes for the hero lists (reserve list, team manage grid).
public static class HeroSortUtility
{
	// heroType None or All keeps every hero; Highest sorts descending, any other order ascending.
	public static IEnumerable<PlayerHero> SortHeroes(IEnumerable<PlayerHero> heroes, TargetPriority priority, PriorityOrder order, HeroTypes heroType)
	{
		IEnumerable<PlayerHero> filtered = (heroType == HeroTypes.None || heroType == HeroTypes.All) ? heroes : heroes.Where(hero => (hero.HeroType & heroType) != 0);
		System.Func<PlayerHero, int> key;
		switch (priority)
		{
			case TargetPriority.Level: key = hero => hero.Level; break;
			case TargetPriority.Grade: key = hero => hero.Grade; break;
			case TargetPriority.BattlePower: key = hero => hero.BattlePowerTotal; break;
			default: key = hero => hero.HeroId; break;
		}
		return (order == PriorityOrder.Highest) ? filtered.OrderByDescending(key).ToList() : filtered.OrderBy(key).ToList();
	}
}
