using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Services;

/// <summary>
/// Client-side state of the player's league: teams, schedule (day -> hour -> sets), standings,
/// set rewards and tournament flags, filled from the league replies.
/// </summary>
public class GamePlayerLeague
{
	public enum LeagueState
	{
		eLeagueNone,
		eLeagueNotJoined,
		eLeagueWaitingJoin,
		eLeagueNoExist,
		eLeagueNotOpen,
		eLeagueProgress,
		eLeagueClosed,
		eLeagueResult,
		eLeagueFinished,
	}

	// Grade label colours by grade index; grade 0 (and any unknown grade) uses the first entry.
	public static Color[] LeagueGradeLabelColorTop		= new Color[] { Color.white };
	public static Color[] LeagueGradeLabelColorBottom	= new Color[] { Color.white };
	public static Color[] LeagueGradeLabelColorOutline	= new Color[] { Color.black };

	const string ClientDataCheckRewardTime	= "LeagueCheckRewardTime";
	const string ClientDataStatisticsCheck	= "LeagueStatisticsCheck";

	public int currentGrade;
	public int idSeason;
	public int idLeague;
	public int idMyTeam;
	public LeagueState eLeagueState = LeagueState.eLeagueNone;

	public Dictionary<int, LeagueTeamInfo> cLeagueTeams = new Dictionary<int, LeagueTeamInfo>();
	public Dictionary<int, Dictionary<int, LeagueHour>> cLeagueSchedules = new Dictionary<int, Dictionary<int, LeagueHour>>();
	public Dictionary<int, List<StandingEachResult>> cStandingHistory = new Dictionary<int, List<StandingEachResult>>();
	List<StandingTeam> lastStanding = new List<StandingTeam>();
	// day -> hour -> set
	Dictionary<int, Dictionary<int, Dictionary<int, A.LeagueRewardInfo>>> rewards = new Dictionary<int, Dictionary<int, Dictionary<int, A.LeagueRewardInfo>>>();

	public Assets.GameClient.Script.Network.Handlers.LeagueRaidInfo RaidInfo;
	public float LastSeaonMaxPower;
	/// <summary>League start as a Unix timestamp; 0 when the player has not applied.</summary>
	public int LeagueStartTime;
	public DateTime LeagueStartServerDateTime
	{
		get { return TimeService.UnixTimeStampToServerTime(LeagueStartTime); }
	}

	public int TournamentNo;
	public bool TournamentReward;
	public bool TournamentBettable;
	int tournamentPlayerIdx;
	public bool IsTournamentPlayer { get { return tournamentPlayerIdx > 0; } }
	public bool IsTournamentOpened { get { return TournamentNo != 0; } }

	/// <summary>Set while a league request is out; cleared by SyncData.</summary>
	public bool waitingUpdate;
	DateTime lastUpdateTime = DateTime.MinValue;

	public bool HasLeague { get { return idLeague > 0; } }
	public bool NeedToCheckLeagueResult { get { return GetCheckResultCount() > 0; } }

	public void InitLeagueInfo()
	{
		currentGrade = 0;
		idSeason = 0;
		idLeague = 0;
		idMyTeam = 0;
		eLeagueState = LeagueState.eLeagueNone;
		cLeagueTeams.Clear();
		cLeagueSchedules.Clear();
		cStandingHistory.Clear();
		lastStanding.Clear();
		rewards.Clear();
		RaidInfo = null;
		LastSeaonMaxPower = 0f;
		LeagueStartTime = 0;
		TournamentNo = 0;
		TournamentReward = false;
		TournamentBettable = false;
		tournamentPlayerIdx = 0;
		waitingUpdate = false;
		lastUpdateTime = DateTime.MinValue;
	}

	#region Sync
	/// <summary>
	/// Stores the whole league reply. Known teams keep their hero lists, which come from the team
	/// info reply.
	/// </summary>
	public void SyncData(NetworkHandlerLeague.RootObject rootObject)
	{
		waitingUpdate = false;
		if (rootObject == null || rootObject.Data == null)
			return;

		NetworkHandlerLeague.Data data = rootObject.Data;
		lastUpdateTime = GamePlayer.Instance.serverTime;

		idMyTeam = data.MyTeamNo;
		idSeason = data.SeasonId;
		if (data.LeagueInfo != null)
		{
			currentGrade = data.LeagueInfo.GRADE;
			idLeague = data.LeagueInfo.LEAGUE_NO;
		}

		Dictionary<int, LeagueTeamInfo> teams = new Dictionary<int, LeagueTeamInfo>();
		if (data.LeagueTeam != null)
		{
			foreach (NetworkHandlerLeague.LeagueTeam team in data.LeagueTeam)
			{
				LeagueTeamInfo info;
				if (!cLeagueTeams.TryGetValue(team.TEAM_NO, out info))
					info = new LeagueTeamInfo();
				info.idTeam = team.TEAM_NO;
				info.strName = team.TEAM_NAME;
				info.idAccount = team.ACCOUNT_NO;
				info.idNPC = team.NPC_NO;
				info.dwLastOrder = team.RANKING;
				if (team.PROFILE_IMAGE != null)
				{
					info.strProfileImageURL = team.PROFILE_IMAGE.ProfileImageURL;
					info.thumbnailHeroId = team.PROFILE_IMAGE.ThumbnailHeroId;
				}
				teams[team.TEAM_NO] = info;
			}
		}
		cLeagueTeams = teams;

		cStandingHistory.Clear();
		if (data.StandingHistory != null)
		{
			AddStandingDay(1, data.StandingHistory.DAY1);
			AddStandingDay(2, data.StandingHistory.DAY2);
			AddStandingDay(3, data.StandingHistory.DAY3);
			AddStandingDay(4, data.StandingHistory.DAY4);
			AddStandingDay(5, data.StandingHistory.DAY5);
			AddStandingDay(6, data.StandingHistory.DAY6);
		}
		lastStanding = data.LastStanding ?? new List<StandingTeam>();

		cLeagueSchedules.Clear();
		if (data.Schedule != null)
			SyncLeagueSchedule(data.Schedule, cLeagueSchedules);

		SyncLeagueRewards(data.LeagueReward, true);

		TournamentNo = data.TournamentNo;
		TournamentReward = data.TournamentReward;
		TournamentBettable = data.bTournamentBettable;
		tournamentPlayerIdx = data.PlayerIdx;
		RaidInfo = data.RaidInfo;
		LastSeaonMaxPower = data.SeasonMaxPower;
		LeagueStartTime = data.LeagueStartTime;

		eLeagueState = GetLeagueState();
	}

	/// <summary>
	/// A day's standing also refreshes each team's record, so the latest day wins.
	/// </summary>
	void AddStandingDay(int day, List<StandingEachResult> standing)
	{
		if (standing == null)
			return;

		cStandingHistory[day] = standing;
		foreach (StandingEachResult record in standing)
		{
			LeagueTeamInfo info;
			if (record == null || !cLeagueTeams.TryGetValue(record.TEAM_NO, out info))
				continue;
			info.dwMatchWin = record.MATCHWIN;
			info.dwMatchLose = record.MATCHLOSE;
			info.dwMatchCount = record.MATCHWIN + record.MATCHLOSE;
			info.dwKill = record.KILL;
			info.dwDied = record.DIED;
			info.dwDamage = record.DAMAGE;
			info.dwBattlepower = record.TEAMPOWER;
		}
	}

	/// <summary>
	/// Copies the day -> hour schedule into target, stamping each hour with its day and hour keys.
	/// </summary>
	public static void SyncLeagueSchedule(GameData.LeagueSchedule schedule, Dictionary<int, Dictionary<int, LeagueHour>> target)
	{
		if (schedule == null || schedule.Day == null)
			return;

		foreach (KeyValuePair<int, GameData.LeagueDay> day in schedule.Day)
		{
			if (day.Value == null || day.Value.Hour == null)
				continue;

			Dictionary<int, LeagueHour> hours = new Dictionary<int, LeagueHour>();
			foreach (KeyValuePair<int, LeagueHour> hour in day.Value.Hour)
			{
				if (hour.Value == null)
					continue;
				hour.Value.match_day = day.Key;
				hour.Value.match_hour = hour.Key;
				hours[hour.Key] = hour.Value;
			}
			target[day.Key] = hours;
		}
	}

	/// <summary>The team info reply: formation and heroes of the team with that account or NPC.</summary>
	public void SyncTeamInfo(A.TeamInfo data)
	{
		if (data == null)
			return;

		foreach (LeagueTeamInfo info in cLeagueTeams.Values)
		{
			if (info.idAccount != data.ACCOUNT_NO || info.idNPC != data.NPC_NO)
				continue;

			info.idFormation = data.FormationId;
			info.buffFormationFront = data.FormationBuffFront;
			info.buffFormationRear = data.FormationBuffRear;
			info.buffFormationCommon = data.FormationBuffCommon;
			info.ClearHeroes();
			if (data.HERO_LIST != null)
			{
				foreach (A.HeroSlotInfo hero in data.HERO_LIST.OrderBy(x => x.Slot))
				{
					if (hero != null && hero.HeroData != null)
						info.AddHero(HeroSettingFactory.ToHeroSetting(hero.HeroData, hero.RuneData));
				}
			}
			info.UpdateTime = GamePlayer.Instance.serverTime;
		}
	}

	public void SyncTournamentInfo(int tournamentNo, int playerIdx, bool reward, bool bettable)
	{
		TournamentNo = tournamentNo;
		tournamentPlayerIdx = playerIdx;
		TournamentReward = reward;
		TournamentBettable = bettable;
	}

	public void SyncLeagueSetStrategy(NetworkHandlerLeagueSetStrategy.Data data)
	{
		if (data == null)
			return;

		LeagueSet set = GetSetInfo(data.Day, data.Hour, data.Set);
		if (set == (LeagueSet)null)
			return;

		set.TEAM_STANCE = data.TeamStance;
		set.TARGET_HERO = data.TargetHero;
		set.MY_STRATEGYCARD = new List<int> { data.Slot1, data.Slot2 };
	}

	/// <summary>clear drops the stored rewards first (a full league reply).</summary>
	public void SyncLeagueRewards(List<A.LeagueRewardInfo> list, bool clear)
	{
		if (clear)
			rewards.Clear();
		if (list == null)
			return;

		foreach (A.LeagueRewardInfo reward in list)
		{
			if (reward != null)
				GetRewardSlots(reward.Day, reward.Hour, true)[reward.Set] = reward;
		}
	}

	public void SyncLeageRewardBonusInfo(Dictionary<int, Dictionary<int, Dictionary<int, A.LeagueRewardBonusInfo>>> bonusInfo)
	{
		if (bonusInfo == null)
			return;

		foreach (var day in bonusInfo)
			foreach (var hour in day.Value)
				foreach (var set in hour.Value)
					GetReward(day.Key, hour.Key, set.Key, true).LeagueRewardBonus = set.Value;
	}

	/// <summary>The set summary reply: the set's reward is received with this bonus and gold.</summary>
	public void SetLeagueRewardBonusInfo(A.LeagueScheduleInfo matchInfo, A.LeagueRewardBonusInfo bonusInfo, int gold)
	{
		if (matchInfo == null)
			return;

		A.LeagueRewardInfo reward = GetReward(matchInfo.Day, matchInfo.Hour, matchInfo.Set, true);
		reward.LeagueRewardBonus = bonusInfo;
		reward.RewardGold = gold;
		reward.isReceivedReward = "Y";
	}

	Dictionary<int, A.LeagueRewardInfo> GetRewardSlots(int day, int hour, bool create)
	{
		Dictionary<int, Dictionary<int, A.LeagueRewardInfo>> hours;
		if (!rewards.TryGetValue(day, out hours))
		{
			if (!create)
				return null;
			hours = new Dictionary<int, Dictionary<int, A.LeagueRewardInfo>>();
			rewards[day] = hours;
		}

		Dictionary<int, A.LeagueRewardInfo> sets;
		if (!hours.TryGetValue(hour, out sets))
		{
			if (!create)
				return null;
			sets = new Dictionary<int, A.LeagueRewardInfo>();
			hours[hour] = sets;
		}
		return sets;
	}

	A.LeagueRewardInfo GetReward(int day, int hour, int setNo, bool create)
	{
		Dictionary<int, A.LeagueRewardInfo> sets = GetRewardSlots(day, hour, create);
		if (sets == null)
			return null;

		A.LeagueRewardInfo reward;
		if (!sets.TryGetValue(setNo, out reward) && create)
		{
			reward = new A.LeagueRewardInfo();
			reward.Day = day;
			reward.Hour = hour;
			reward.Set = setNo;
			sets[setNo] = reward;
		}
		return reward;
	}
	#endregion

	#region State
	/// <summary>
	/// Without a league the state follows the apply time; otherwise the schedule: not started,
	/// in progress, all sets played with rewards left (closed) or all rewarded (result). With no
	/// schedule, a last standing means the season finished.
	/// </summary>
	LeagueState GetLeagueState()
	{
		if (idLeague <= 0)
			return (LeagueStartTime == 0) ? LeagueState.eLeagueNotJoined : LeagueState.eLeagueWaitingJoin;

		List<LeagueHour> schedules = GetAllSchedules();
		if (schedules.Count == 0)
			return (lastStanding != null && lastStanding.Count > 0) ? LeagueState.eLeagueFinished : LeagueState.eLeagueNoExist;

		LeagueSet firstSet = schedules[0].GetLeagueSet(GlobalConstants.DefaultSetNo);
		if (firstSet != (LeagueSet)null && GamePlayer.Instance.serverTime < firstSet.ServerTime)
			return LeagueState.eLeagueNotOpen;

		if (schedules.Any(x => x.GetMatchState() != LeagueHour.MatchState.MatchFinish))
			return LeagueState.eLeagueProgress;

		return schedules.All(x => IsAllSetRewardReceived(x.match_day, x.match_hour)) ? LeagueState.eLeagueResult : LeagueState.eLeagueClosed;
	}

	/// <summary>Recomputes the state; true when it differs from state.</summary>
	public bool CheckLeagueInfo(LeagueState state, out LeagueState newState)
	{
		if (eLeagueState != LeagueState.eLeagueNone)
			eLeagueState = GetLeagueState();
		newState = eLeagueState;
		return newState != state;
	}

	public bool NeedToUpdateLeague()
	{
		return GamePlayer.Instance.serverTime > lastUpdateTime.AddMinutes(GlobalConstants.dwLeagueUpdateInterval);
	}
	#endregion

	#region Schedule
	/// <summary>All matches ordered by day, then hour.</summary>
	List<LeagueHour> GetAllSchedules()
	{
		List<LeagueHour> list = new List<LeagueHour>();
		foreach (var day in cLeagueSchedules.OrderBy(x => x.Key))
			foreach (var hour in day.Value.OrderBy(x => x.Key))
				list.Add(hour.Value);
		return list;
	}

	public LeagueHour GetSchedule(int day, int hour)
	{
		Dictionary<int, LeagueHour> hours;
		LeagueHour schedule;
		if (cLeagueSchedules.TryGetValue(day, out hours) && hours.TryGetValue(hour, out schedule))
			return schedule;
		return null;
	}

	public LeagueSet GetSetInfo(int day, int hour, int setNo)
	{
		LeagueHour schedule = GetSchedule(day, hour);
		return (schedule != null) ? schedule.GetLeagueSet(setNo) : null;
	}

	public int GetScheduleCountOnDay(int day)
	{
		Dictionary<int, LeagueHour> hours;
		return cLeagueSchedules.TryGetValue(day, out hours) ? hours.Count : 0;
	}

	/// <summary>The first league day with a match; 1 when there is none.</summary>
	public int GetFirstScheduleDay()
	{
		var days = cLeagueSchedules.Where(x => x.Value.Count > 0).Select(x => x.Key);
		return days.Any() ? days.Min() : 1;
	}

	public int GetTotalMatchCount()
	{
		return GetAllSchedules().Count;
	}

	public int GetLeftMatchCount()
	{
		return GetAllSchedules().Count(x => x.GetMatchState() != LeagueHour.MatchState.MatchFinish);
	}

	/// <summary>The first match not finished yet, or null.</summary>
	public LeagueHour GetNextMatch()
	{
		return GetAllSchedules().FirstOrDefault(x => x.GetMatchState() != LeagueHour.MatchState.MatchFinish);
	}

	/// <summary>The match after (day, hour); day and hour are moved to it. Null when none.</summary>
	public LeagueHour GetNextMatch(ref int day, ref int hour)
	{
		int d = day, h = hour;
		LeagueHour next = GetAllSchedules().FirstOrDefault(x => x.match_day > d || (x.match_day == d && x.match_hour > h));
		if (next != null)
		{
			day = next.match_day;
			hour = next.match_hour;
		}
		return next;
	}

	public LeagueHour GetLatestFinishedSchedule()
	{
		return GetAllSchedules().LastOrDefault(x => x.GetMatchState() == LeagueHour.MatchState.MatchFinish);
	}

	public List<LeagueHour> GetVsScheduleList(int teamId)
	{
		return GetAllSchedules().Where(x => x.VS_TEAM_NO == teamId).ToList();
	}

	public LeagueHour GetScheduleNotFinishedOrLast(int teamId)
	{
		List<LeagueHour> list = GetVsScheduleList(teamId);
		LeagueHour notFinished = list.FirstOrDefault(x => x.GetMatchState() != LeagueHour.MatchState.MatchFinish);
		return notFinished ?? list.LastOrDefault();
	}

	/// <summary>
	/// The next set to be played (or, with includePlaying, one still within its play time),
	/// with the time left until it starts and the time from the previous set to it.
	/// </summary>
	public LeagueSet UntilCurrentLeagueSet(out TimeSpan leftSpan, out TimeSpan duration, bool includePlaying)
	{
		leftSpan = TimeSpan.Zero;
		duration = TimeSpan.Zero;
		DateTime now = GamePlayer.Instance.serverTime;
		DateTime previous = now;

		foreach (LeagueHour schedule in GetAllSchedules())
		{
			for (int setNo = 1; setNo <= GlobalConstants.dwLeagueMatchSetCount; setNo++)
			{
				LeagueSet set = schedule.GetLeagueSet(setNo);
				if (set == (LeagueSet)null)
					continue;

				DateTime start = set.ServerTime;
				bool playing = includePlaying && start <= now && now < start.AddMinutes(GlobalConstants.dwLeagueSetEndTime);
				if (start > now || playing)
				{
					leftSpan = (start > now) ? start - now : TimeSpan.Zero;
					duration = start - previous;
					return set;
				}
				previous = start;
			}
		}
		return null;
	}

	public int GetWinnerTeamId(int day, int hour, int setNo)
	{
		LeagueSet set = GetSetInfo(day, hour, setNo);
		return (set != (LeagueSet)null) ? set.WIN : 0;
	}

	/// <summary>The set was played no earlier than the battle summaries of this client are valid from (as a tournament match's).</summary>
	public bool IsValidBattleSummary(int day, int hour, int setNo)
	{
		LeagueSet set = GetSetInfo(day, hour, setNo);
		return set != (LeagueSet)null && set.GetLeagueSetState() != LeagueSet.LeageSetState.SetNotPlayed && set.ServerTime >= GamePlayer.Instance.ValidBattleSummaryTime;
	}

	/// <summary>The set was played and both teams are known, so its match can be built.</summary>
	public bool IsValidMatchSetting(int day, int hour, int setNo)
	{
		LeagueHour schedule = GetSchedule(day, hour);
		if (schedule == null)
			return false;

		LeagueSet set = schedule.GetLeagueSet(setNo);
		if (set == (LeagueSet)null || set.GetLeagueSetState() == LeagueSet.LeageSetState.SetNotPlayed)
			return false;

		return cLeagueTeams.ContainsKey(idMyTeam) && cLeagueTeams.ContainsKey(schedule.VS_TEAM_NO);
	}

	/// <summary>My team against teamId, for the team analysis panel; null for an unknown team.</summary>
	public MatchSetting GetSetting(int teamId)
	{
		LeagueTeamInfo enemy;
		LeagueTeamInfo mine;
		if (!cLeagueTeams.TryGetValue(teamId, out enemy) || !cLeagueTeams.TryGetValue(idMyTeam, out mine))
			return null;

		MatchMetadata metadata = new MatchMetadata();
		metadata.SeasonId = idSeason;
		metadata.LeagueId = idLeague;
		return new MatchSetting(metadata, MatchTypes.League, "Default", mine.EnemyTeamSetting, enemy.EnemyTeamSetting);
	}

	public int GetLeagueRaidIdForTraining()
	{
		return (RaidInfo != null) ? RaidInfo.RaidId : 0;
	}
	#endregion

	#region Teams and standing
	public LeagueTeamInfo GetTeamInfo(int teamId)
	{
		LeagueTeamInfo info;
		return cLeagueTeams.TryGetValue(teamId, out info) ? info : null;
	}

	/// <summary>The opponent of the match at (day, hour).</summary>
	public LeagueTeamInfo GetTeamInfo(int day, int hour)
	{
		LeagueHour schedule = GetSchedule(day, hour);
		return (schedule != null) ? GetTeamInfo(schedule.VS_TEAM_NO) : null;
	}

	public bool TryGetMyTeamInfo(out LeagueTeamInfo teamInfo)
	{
		return cLeagueTeams.TryGetValue(idMyTeam, out teamInfo);
	}

	public string GetTeamName(int teamId)
	{
		LeagueTeamInfo info = GetTeamInfo(teamId);
		return (info != null) ? info.strName : string.Empty;
	}

	/// <summary>
	/// Rank of the team on the latest standing day; else its rank in the last standing; else its
	/// rank in the team list. 0 when unknown.
	/// </summary>
	public int GetTeamStanding(int teamId)
	{
		foreach (var day in cStandingHistory.OrderByDescending(x => x.Key))
		{
			StandingEachResult record = day.Value.FirstOrDefault(x => x != null && x.TEAM_NO == teamId);
			if (record != null)
				return record.RANKING;
		}

		StandingTeam last = lastStanding.FirstOrDefault(x => x != null && x.TEAM_NO == teamId);
		if (last != null)
			return last.RANKING;

		LeagueTeamInfo info = GetTeamInfo(teamId);
		return (info != null) ? info.dwLastOrder : 0;
	}

	public int GetMyLastRank()
	{
		return GetTeamStanding(idMyTeam);
	}

	/// <summary>My rank on each standing day, in day order.</summary>
	public IEnumerable<int> GetMyStandingHistory()
	{
		foreach (var day in cStandingHistory.OrderBy(x => x.Key))
		{
			StandingEachResult record = day.Value.FirstOrDefault(x => x != null && x.TEAM_NO == idMyTeam);
			if (record != null)
				yield return record.RANKING;
		}
	}
	#endregion

	#region Rewards
	public bool IsSetRewardReceived(int day, int hour, int setNo)
	{
		A.LeagueRewardInfo reward = GetReward(day, hour, setNo, false);
		return reward != null && reward.isReceivedReward == "Y";
	}

	public bool IsAllSetRewardReceived(int day, int hour)
	{
		for (int setNo = 1; setNo <= GlobalConstants.dwLeagueMatchSetCount; setNo++)
		{
			if (!IsSetRewardReceived(day, hour, setNo))
				return false;
		}
		return true;
	}

	public int GetRewardGold(int day, int hour, int setNo)
	{
		A.LeagueRewardInfo reward = GetReward(day, hour, setNo, false);
		return (reward != null) ? reward.RewardGold : 0;
	}

	public A.LeagueRewardBonusInfo GetRewardBonusInfo(int day, int hour, int setNo)
	{
		A.LeagueRewardInfo reward = GetReward(day, hour, setNo, false);
		return (reward != null) ? reward.LeagueRewardBonus : null;
	}

	/// <summary>
	/// A played set's reward can still be taken within dwLeagueLatestRewardAvailableMin minutes of
	/// its start.
	/// </summary>
	public bool CanReceiveLatestRewards(int day, int hour, int setNo)
	{
		LeagueSet set = GetSetInfo(day, hour, setNo);
		if (set == (LeagueSet)null || IsSetRewardReceived(day, hour, setNo))
			return false;

		DateTime now = GamePlayer.Instance.serverTime;
		return set.ServerTime <= now && now < set.ServerTime.AddMinutes(GlobalConstants.dwLeagueLatestRewardAvailableMin);
	}

	/// <summary>
	/// The first played set after (day, hour, setNo) whose reward is not received; the refs are
	/// moved to it.
	/// </summary>
	public bool GetNextSetNotRewared(ref int day, ref int hour, ref int setNo)
	{
		foreach (LeagueHour schedule in GetAllSchedules())
		{
			for (int s = 1; s <= GlobalConstants.dwLeagueMatchSetCount; s++)
			{
				bool after = schedule.match_day > day
					|| (schedule.match_day == day && (schedule.match_hour > hour || (schedule.match_hour == hour && s > setNo)));
				if (!after)
					continue;

				LeagueSet set = schedule.GetLeagueSet(s);
				if (set == (LeagueSet)null || set.GetLeagueSetState() == LeagueSet.LeageSetState.SetNotPlayed)
					continue;

				if (!IsSetRewardReceived(schedule.match_day, schedule.match_hour, s))
				{
					day = schedule.match_day;
					hour = schedule.match_hour;
					setNo = s;
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>Finished matches with a set reward not yet received.</summary>
	IEnumerable<LeagueHour> GetUncheckedMatches()
	{
		return GetAllSchedules().Where(x => x.GetMatchState() == LeagueHour.MatchState.MatchFinish && !IsAllSetRewardReceived(x.match_day, x.match_hour));
	}

	public int GetCheckResultCount()
	{
		return GetUncheckedMatches().Count();
	}

	/// <summary>Day of the first unchecked match; 0 when none.</summary>
	public int GetUncheckedMatchDay()
	{
		LeagueHour match = GetUncheckedMatches().FirstOrDefault();
		return (match != null) ? match.match_day : 0;
	}

	public bool NeedToCheckResultOfDay(int day)
	{
		return GetUncheckedMatches().Any(x => x.match_day == day);
	}

	/// <summary>The season's result is out and not all of it has been looked at.</summary>
	public bool NeedToCheckReward()
	{
		return eLeagueState == LeagueState.eLeagueClosed || eLeagueState == LeagueState.eLeagueResult;
	}

	public void SetCheckRewardTime()
	{
		GamePlayer.Instance.SetClientStringData(ClientDataCheckRewardTime, GamePlayer.Instance.serverTime.Ticks.ToString());
	}

	/// <summary>True when the check was saved after the latest finished match.</summary>
	public bool CheckedRewardTime()
	{
		return IsSavedAfterLatestMatch(ClientDataCheckRewardTime);
	}

	public bool NeedToCheckStatistics()
	{
		return GetLatestFinishedSchedule() != null && !IsSavedAfterLatestMatch(ClientDataStatisticsCheck);
	}

	public void SaveStatisticsCheck()
	{
		GamePlayer.Instance.SetClientStringData(ClientDataStatisticsCheck, GamePlayer.Instance.serverTime.Ticks.ToString());
	}

	bool IsSavedAfterLatestMatch(string key)
	{
		long ticks;
		if (!long.TryParse(GamePlayer.Instance.GetClientStringData(key), out ticks))
			return false;

		LeagueHour latest = GetLatestFinishedSchedule();
		if (latest == null)
			return true;

		DateTime finished = latest.GetTime(latest.GetTotalSetCount());
		return new DateTime(ticks) >= finished;
	}
	#endregion
}
