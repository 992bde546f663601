/*
 * Match entry in the schedule's Level map, with an int-keyed Player map, links to the next level
 * and match, and a reward flag.
 */
using System.Collections.Generic;

public class TournamentScheduleMatchInfo
{
	public int MatchNo
	{
		get;
		set;
	}

	public int NextLevel
	{
		get;
		set;
	}

	public Dictionary<int, int> Player
	{
		get;
		set;
	}

	public int NextMatch
	{
		get;
		set;
	}

	public int FinishedTime
	{
		get;
		set;
	}

	public bool IsReward
	{
		get;
		set;
	}
}
