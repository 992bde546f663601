using System;
using System.Collections.Generic;
using System.Linq;

public class LeagueHour
{
	public enum MatchState
	{
		MatchNotReady,
		MatchPlaying,
		MatchFinish
	}

	#region LEAGUE_HOUR_INFO

	public int match_day;
	public int match_hour;
	public int MATCH_NO = 0;
	public int match_order;
	public int VS_TEAM_NO = 0;

	[Newtonsoft.Json.JsonProperty]
	Dictionary<int, LeagueSet> Set = null;
	public LeagueSet GetLeagueSet(int setNo)
	{
		if(Set !=null&&Set.ContainsKey(setNo))
			return Set[setNo];

		return null;
	}

	#endregion

	#region MATCH_RESULT_INFO
	/// <summary>
	/// 현재 해당 구간ㅇㅣ 아직 실행되지 않았거나 경기 중인 세트 번호를 반환한다.
	/// </summary>
	/// <returns>The set NOT played or last.</returns>
	public int GetSetNoNotPlayedOrLast()
	{
		if(Set==null)
			return 1;

		foreach(var elem in Set)
		{
			// Returns the first not-played set in dictionary enumeration order, which need not be
			// ascending set number.
			if(elem.Value.GetLeagueSetState()==LeagueSet.LeageSetState.SetNotPlayed)
				return elem.Key;
		}

		// Reached only when every set has been played or is in progress; throws if Set is empty
		// rather than null.
		return Set.Last().Key;
	}

	public MatchState GetMatchState()
	{
		if(Set==null)
			return MatchState.MatchNotReady;

		int SetFinishCount = Set.Values.Count(x => x.GetLeagueSetState() == LeagueSet.LeageSetState.SetFinish);
		int SetNotPlayedCount = Set.Values.Count(x => x.GetLeagueSetState() == LeagueSet.LeageSetState.SetNotPlayed);

		// Both counts compare to the configured set count, not Set.Count, so a partial dictionary
		// never reports finished or not ready.
		if(SetFinishCount == GlobalConstants.dwLeagueMatchSetCount)
		{
			return MatchState.MatchFinish;
		}

		if(SetNotPlayedCount == GlobalConstants.dwLeagueMatchSetCount)
		{
			return MatchState.MatchNotReady;
		}

		return MatchState.MatchPlaying;
	}

	public bool IsMatchFinished()
	{
		if (Set == null)
			return false;

		// Only the last enumerated set decides the result; throws when Set is empty.
		LeagueSet lastSet = Set.Values.Last();
		// A set counts as done once its recorded time has passed and a winner is set; zero in WIN
		// means no winner yet.
		if (lastSet.ServerTime < GamePlayer.Instance.serverTime && lastSet.WIN != 0)
			return true;

		return false;
	}

	/// <summary>
	/// Determines whether this instance is match won.
	/// </summary>
	/// <returns><c>true</c> if this instance is match won; otherwise, <c>false</c>.</returns>
	public bool IsMatchWon()
	{
		if(Set==null)
			return false;

		if(GetMatchState()!=MatchState.MatchFinish)
			return false;

		int winCount = GetWinCount();

		// With an even count, exactly half is not a win: for 4 sets, 2 wins fails because 2 > 4/2
		// is false.
		if(Set.Count>0 && winCount == Set.Count)
			return true;
		else if(winCount>Set.Count/2) 
			return true;

		return false;
	}

	/// <summary>
	/// Determines whether this instance is match lost.
	/// </summary>
	/// <returns><c>true</c> if this instance is match lost; otherwise, <c>false</c>.</returns>
	public bool IsMatchLost()
	{
		if(Set==null)
			return false;

		if(GetMatchState()!=MatchState.MatchFinish)
			return false;

		// Lost only means finished and not won, so a drawn split counts as lost.
		return IsMatchWon()==false;
	}

	public int GetTotalSetCount()
	{
		if(Set==null)
			return 0;

		return Set.Count;
	}

	/// <summary>
	/// 보상 획득 여부와 상관없이 모든 세트를 이겼는지 체크
	/// </summary>
	public bool IsLeagueHourPerfectWin()
	{
		if(Set==null)
			return false;

		// An empty but non-null Set yields 0 == 0, so it reports a perfect win.
		return GetWinCount()==Set.Count;
	}

	/// <summary>
	/// Gets the play time by recorded server time.
	/// </summary>
	/// <returns>The time.</returns>
	/// <param name="setNo">Set no.</param>
	public DateTime GetTime(int setNo)
	{
		LeagueSet leageSet = GetLeagueSet(setNo);

		if(leageSet!=null)
			return leageSet.ServerTime;

		// Falls back to the current server time when the set is unknown.
		return GamePlayer.Instance.serverTime;
	}

	/// <summary>
	/// Gets the team stance.
	/// </summary>
	/// <returns>The team stance.</returns>
	/// <param name="setNo">Set no.</param>
	public int GetTeamStance(int setNo)
	{
		LeagueSet leageSet = GetLeagueSet(setNo);

		if(leageSet!=null)
			return leageSet.TEAM_STANCE;

		return 0;
	}

	/// <summary>
	/// Gets the team target hero.
	/// </summary>
	/// <returns>The team target hero.</returns>
	/// <param name="setNo">Set no.</param>
	public int GetTeamTargetHero(int setNo)
	{
		LeagueSet leageSet = GetLeagueSet(setNo);

		if(leageSet!=null)
			return leageSet.TARGET_HERO;

		return 0;
	}

	public int GetWinCount()
	{
		if(Set==null)
			return 0;

		// Any set whose winner is set and is not the rival team counts as ours; sets with WIN still
		// 0 are not counted.
		return Set.Values.Count(x => x.WIN != 0 && x.WIN != VS_TEAM_NO);
	}
	#endregion

	#region REWARD_INFO
	/// <summary>
	/// 모든 내 세트의 보상 받았는지 체크
	/// </summary>
	/// <returns><c>true</c> if this instance is all set rewarded; otherwise, <c>false</c>.</returns>
	public bool IsAllSetRewarded()
	{
		int rewarded = 0;
		// Set numbers are 1-based, so index i maps to set i+1.
		for(int i=0; i<GlobalConstants.dwLeagueMatchSetCount; i++)
		{
			if(GamePlayer.Instance.LeagueComponent.IsSetRewardReceived(match_day, match_hour, (i+1)))
			{
				rewarded++;
			}
		}
		// Counts through the player's league component, not the local Set dictionary, so it works
		// even before Set is loaded.
		return rewarded==GlobalConstants.dwLeagueMatchSetCount;
	}

	public int GetRewardedCount()
	{
		int rewarded = 0;
		for(int i=0; i<GlobalConstants.dwLeagueMatchSetCount; i++)
		{
			if(GamePlayer.Instance.LeagueComponent.IsSetRewardReceived(match_day, match_hour, (i+1)))
			{
				rewarded++;
			}
		}
		return rewarded;
	}
	#endregion
}
