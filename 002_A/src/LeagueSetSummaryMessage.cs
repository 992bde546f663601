/*
 * Message carrying one league set's schedule slot, battle result and rewards; the scene and set
 * rows compare the slot with their own day, hour and set.
 */
using System.Collections.Generic;

partial class LeagueSetSummaryMessage: BaseMessage
{
	public A.LeagueScheduleInfo TimeInfo = null;
	public List<CommonObjectInfo> RewardList = null;
	public Battle.MatchResult BattleSummary = null;
	
	public LeagueSetSummaryMessage(
		A.LeagueScheduleInfo timeInfo,
		Battle.MatchResult summary,
	    List<CommonObjectInfo> objList)
	{
		TimeInfo = timeInfo;
		BattleSummary = summary;
		RewardList = objList;
	}
}
