/*
 * Holds one translated reward bracket: its reward type, rank range and nonempty item slots.
 */
using System.Collections.Generic;

public class LeagueRewardTable
{
  public LeagueRewardType Type { get; set; }

  public int RankMin { get; set; }

  public int RankMax { get; set; }

  public List<CommonItemObject> ItemList = new List<CommonItemObject>();
}
