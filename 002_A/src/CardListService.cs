using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The strategy card ids a card list offers, in the table's SortingOrder: league cards (ForLeague) or PvE cards (ForPVE).
/// </summary>
public static class CardListService
{
	public static IEnumerable<int> GetCardList()
	{
		return A.CS_StrategyCardInfoCsvRepositories.instance.strategies.Where(card => card.ForLeague != 0)
			.OrderBy(card => card.SortingOrder).Select(card => card.StrategyCardId);
	}

	public static IEnumerable<int> GetPvECardList()
	{
		return A.CS_StrategyCardInfoCsvRepositories.instance.strategies.Where(card => card.ForPVE != 0)
			.OrderBy(card => card.SortingOrder).Select(card => card.StrategyCardId);
	}
}
