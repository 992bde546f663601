/*
 * Team record listed in the schedule-detail reply: player number, hero slots and team power.
 */
using System.Collections.Generic;

public class TeamInfo
{
	public int PLAYER_NO
	{
		get;
		set;
	}

	public List<A.HeroSlotInfo> HERO_LIST
	{
		get;
		set;
	}

	public int TEAM_POWER
	{
		get;
		set;
	}
}
