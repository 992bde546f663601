/*
 * Holds the client-side view of a three-round tournament bracket. SyncSchedule rebuilds the player
 * and match tables from the server schedule. It also finds the local player's index and unfinished
 * match, derives each match's winner and pushes first-time flags to the league component. Later
 * sync calls add team power, team detail with bans and formations, opponent heroes, bet counts and
 * reward bonuses onto those tables. Queries about the local player go through myIdx and myMatchNo,
 * so they return null, false or zero until a schedule has been synced.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using DG.Tweening;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;

public class GamePlayerTournament
{
	/// <summary>
	/// Server schedule kept as level key, then match key, to match info; FindRoundMatch uses it to
	/// pick one round's matches and looks each up in MatchInfo by MatchNo. Null until the first
	/// SyncSchedule.
	/// </summary>
	private Dictionary<int, Dictionary<int, TournamentScheduleMatchInfo>> RawMatchInfo = null;

	/// <summary>
	/// Keyed by each player's tournament Idx; PlayerNo holds the account number that other methods
	/// compare with AccountId.
	/// </summary>
	public Dictionary<int, TournamentSchedulePlayerInfoExtended> TournamentPlayers = new Dictionary<int, TournamentSchedulePlayerInfoExtended>();
	public Dictionary<int, TournamentScheduleMatchExtended> MatchInfo = new Dictionary<int, TournamentScheduleMatchExtended>();
	/// <summary>
	/// Team power keyed by player Idx, filled by SyncScheduleDetail; GetTeamPower returns 0 for
	/// players without an entry.
	/// </summary>
	public Dictionary<int, int> TournamentPlayerTeamPower = new Dictionary<int, int>();

	public List<A.HeroSlotInfo> OpponentTeamHeroInfo = new List<A.HeroSlotInfo>();
	public List<GameData.HeroData> OpponentAllHeroes = new List<GameData.HeroData>();

	/// <summary>
	/// Bets the local player has used; BetCountRemain counts down from 3.
	/// </summary>
	private int betCount;
	private int myIdx;
	/// <summary>
	/// Match number of the local player's unfinished match, set in SyncSchedule; GetMyOpponentInfo,
	/// GetMyMatchInfo and the ban check all read it.
	/// </summary>
	private int myMatchNo;
	private int currentRound;
	
	/// <summary>
	/// Indexed by round minus one: round 1 is level 3, round 2 is level 2, round 3 is level 1. The
	/// mapping is its own inverse, so SyncSchedule uses the same array to turn a level into a
	/// round.
	/// </summary>
	private int[] RoundToLevel = new int[] { 3, 2, 1 };

	private List<int> TemporarilyBannedHeroes = null;	// 토너 밴 팀 T태그에서 임시 저장

	public Dictionary<int, float> LeagueMostBannedHeroes = new Dictionary<int, float>();

	public int BetCountRemain { get { return 3 - betCount; } }
	public int CurrentRound { get { return currentRound; } }
	public int MyTournamentPlayerIdx { get { return myIdx; } }

	/// <summary>
	/// Server bet tallies keyed by match, then by an inner key; SyncBetList and SyncBetCount merge
	/// into it and no method here clears it.
	/// </summary>
	Dictionary<int, Dictionary<int, int>> BettingCount = new Dictionary<int, Dictionary<int, int>>();
	

	/// <summary>
	/// Builds a battle setup for the current opponent, or returns null when no opponent is found.
	/// Heroes banned by either side stay in the list as null entries, so the remaining heroes keep
	/// their slot positions.
	/// </summary>
	public TeamSetting GetOpponentTeamSetting()
	{
		TeamSetting opponentTeamSetting = null;
		TournamentSchedulePlayerInfoExtended opponentInfo = GetMyOpponentInfo();
		List<A.HeroSlotInfo> opponentHeroInfo = GamePlayer.Instance.TournamentComponent.OpponentTeamHeroInfo;
		if (opponentInfo != null && opponentHeroInfo != null)
		{
			List<HeroSetting> heroSettings = new List<HeroSetting>();
			List<int> bannedHeroIds = GetBannedHeroes();
			foreach (A.HeroSlotInfo heroInfo in opponentHeroInfo)
			{
				HeroSetting heroSetting = null;
				GameData.HeroData hero = heroInfo.HeroData;
				if (!bannedHeroIds.Contains(hero.HeroId))	// 상대 팀 밴당한 캐릭 예외 처리
				{
					heroSetting = HeroSettingFactory.ToHeroSetting(hero, heroInfo.RuneData);
				}

				heroSettings.Add(heroSetting);
			}
			// Formation id and buffs come from what SyncTeamDetail wrote onto the opponent's
			// player entry.
			opponentTeamSetting = TeamSettingFactory.Create(opponentInfo.PlayerNo, opponentInfo.TEAM_NAME, 0, heroSettings, null, HeroOrder.None, 0, (FormationTypes)opponentInfo.idFormation, opponentInfo.buffFormationFront, opponentInfo.buffFormationRear, opponentInfo.buffFormationCommon); // idTitle 0
		}

		return opponentTeamSetting;
	}

	public bool NeedToShowBan
	{
		get
		{
			// True only when the account is a tournament player and the ban phase of its current
			// match is finished.
			return GamePlayer.Instance.LeagueComponent.IsTournamentPlayer && GamePlayer.Instance.TournamentComponent.IsMyMatchTournamentHeroBanFinished();
		}
	}

	public void ResetSchedule()
	{
		TournamentPlayers.Clear();
		MatchInfo.Clear();
		currentRound = 0;
	}

	public void ResetTeamPower()
	{
		TournamentPlayerTeamPower.Clear();
	}

	public void ResetOpponent()
	{
		OpponentTeamHeroInfo.Clear();
	}

	public void ResetOpponentAllHeroes()
	{
		OpponentAllHeroes.Clear();
	}

	public void SyncSchedule(NetworkHandlerTournamentSchedule.Data scheduleData)
	{
		var scheduleInfo = scheduleData.Schedule;
		// Temporary bans are dropped first so GetBanSelectedHeroes rebuilds them from the new
		// data.
		ClearTemporarilyBannedHeroes();
		ResetSchedule();

		// Level 0 is treated as round 3; otherwise level 1 gives round 3, level 2 gives round 2
		// and level 3 gives round 1.
		if (scheduleInfo.CurrentLevel == 0)
		{
			currentRound = 3;
		}
		else
		{
			currentRound = RoundToLevel[scheduleInfo.CurrentLevel - 1];
		}
		
		RawMatchInfo = scheduleInfo.Level;

		foreach (var player in scheduleInfo.PlayerInfo)
		{
			// myIdx is not reset beforehand, so if the account is not found it keeps its previous
			// value.
			if (player.Value.PlayerNo == GamePlayer.Instance.AccountId && player.Value.IsNPC != 1) // 로긘플 NPC아니면 추가
			{
				myIdx = player.Value.Idx;
			}

			var player_extend = new TournamentSchedulePlayerInfoExtended(player.Value);
			TournamentPlayers.Add(player_extend.Idx, player_extend);
		}
		
		foreach (var level in scheduleInfo.Level)
		{
			foreach (var match in level.Value)
			{
				var match_extend = new TournamentScheduleMatchExtended(match.Value);
				
				string startTimeString;
				DateTime sTime;
				// Every match in a level shares that level's start time; a missing or unparsable
				// time leaves MatchTime at its default.
				if (scheduleInfo.StartTime.TryGetValue(level.Key, out startTimeString) && DateTime.TryParse(startTimeString, out sTime))
				{
					match_extend.MatchTime = sTime;
				}

				MatchInfo.Add(match.Value.MatchNo, match_extend);

				// 내 게임번호, 진행여부 찾기
				if (myIdx != 0)
				{
					// The break only leaves this match's player loop, so a later unfinished match
					// that contains myIdx overwrites myMatchNo.
					foreach (var player in match_extend.Player)
					{
						if (player.Value == myIdx && match_extend.FinishedTime <= 0)
						{
							myMatchNo = match_extend.MatchNo;
							break;
						}
					}
				}
			}
		}
		// winner 찾기
		FindWinnerInMatchInfo(scheduleInfo.Winner);
		betCount = scheduleData.BettingCount;

		// Only the first sync pushes tournament info to the league component; it must run after
		// MatchInfo and betCount are filled because the flags read them.
		if (GamePlayer.Instance.LeagueComponent.TournamentNo == 0) // tournament not initialized yet
		{
			GamePlayer.Instance.LeagueComponent.SyncTournamentInfo(scheduleData.TournamentNo, myIdx, IsAnyReplayNotRewarded(), IsBettingReadyAndNotUsed());
		}
	}
	
	/// <summary>
	/// Updates team power only for players already in TournamentPlayers, matched by account number;
	/// unknown players are skipped, so this must run after SyncSchedule.
	/// </summary>
	public void SyncScheduleDetail(NetworkHandlerTournamentScheduleDetail.Data data)
	{
		foreach (var info in data.TeamInfo)
		{
			var PlayerInfo = TournamentPlayers.FirstOrDefault(v => v.Value.PlayerNo == info.PLAYER_NO);
			// FirstOrDefault on a dictionary yields a default pair with a null Value when nothing
			// matches, so comparing with default detects a miss.
			if (!PlayerInfo.Equals(default(KeyValuePair<int, TournamentSchedulePlayerInfoExtended>))) // exists
			{
				int playerIdx = PlayerInfo.Value.Idx;
				if (TournamentPlayerTeamPower.ContainsKey(playerIdx))
				{
					TournamentPlayerTeamPower[playerIdx] = info.TEAM_POWER;
				}
				else
				{
					TournamentPlayerTeamPower.Add(playerIdx, info.TEAM_POWER);
				}
			}
		}
	}

	/// <summary>
	/// Replaces the opponent heroes and the league ban rates, then copies each team's ban, stance,
	/// formation and strategy data onto its player entry. The local team's hero ids go to
	/// GamePlayer as tournament players instead of into OpponentTeamHeroInfo.
	/// </summary>
	public void SyncTeamDetail(NetworkHandlerTournamentTeamDetail.Data data)
	{
		ResetOpponent();
		ClearTemporarilyBannedHeroes();
		
		LeagueMostBannedHeroes.Clear();
		foreach (var bannedHero in data.BanList)
		{
			LeagueMostBannedHeroes.Add(bannedHero.Key, bannedHero.Value);
		}
		
		foreach (var info in data.TeamDetail)
		{
			if (info.PlayerNo == GamePlayer.Instance.AccountId)
			{
				// Add My Hero to GamePlayer.Instance.PlayersInMatch
				var heroIds = info.HeroList.Select(h => h.HeroData.Idx);
	            GamePlayer.Instance.AddPlayers(MatchTypes.Tournament, heroIds.ToList());
			}
			else
			{
				OpponentTeamHeroInfo.AddRange(info.HeroList);
			}
			
			var PlayerInfo = TournamentPlayers.FirstOrDefault(v => v.Value.PlayerNo == info.PlayerNo);
			if (!PlayerInfo.Equals(default(KeyValuePair<int, TournamentSchedulePlayerInfoExtended>))) // exists
			{
				TournamentSchedulePlayerInfoExtended tournamentPlayer = PlayerInfo.Value;

				tournamentPlayer.BanCount = info.BanCount;
				tournamentPlayer.TeamStance = info.TeamStance;
				tournamentPlayer.TargetHero = info.TargetHero;
				tournamentPlayer.idFormation = info.FormationId;
				tournamentPlayer.buffFormationFront = info.FormationBuffFront;
				tournamentPlayer.buffFormationRear = info.FormationBuffRear;
				tournamentPlayer.buffFormationCommon = info.FormationBuffCommon;
				// Lists are cleared before refilling so repeated syncs do not pile up entries.
				tournamentPlayer.BanSelectedHero.Clear();
				tournamentPlayer.BanSelectedHero.AddRange(info.BanHero);
				tournamentPlayer.StrategyCard.Clear();
				tournamentPlayer.StrategyCard.AddRange(info.StrategyCard);
			}
		}
	}

	public void SyncHeroList(List<GameData.HeroData> heroList)
	{
		ResetOpponentAllHeroes();
		OpponentAllHeroes.AddRange(heroList);
	}

	/// <summary>
	/// Overwrites bet data for each listed match; matches absent from betList keep their old
	/// values.
	/// </summary>
	public void SyncBetList(Dictionary<int, BetInfo> betList)
	{
		foreach (var bet in betList)
		{
			if (BettingCount.ContainsKey(bet.Key))
			{
				BettingCount[bet.Key] = bet.Value.Betting;
			}
			else
			{
				BettingCount.Add(bet.Key, bet.Value.Betting);
			}
		}
	}

	public void SyncBetCount(Dictionary<int, Dictionary<int, int>> betList, int myBetCount)
	{
		foreach (var bet in betList)
		{
			if (BettingCount.ContainsKey(bet.Key))
			{
				BettingCount[bet.Key] = bet.Value;
			}
			else
			{
				BettingCount.Add(bet.Key, bet.Value);
			}
		}
		// Unlike SyncBetList, this also sets the local bet count that BetCountRemain reads.
		betCount = myBetCount;
	}

	/// <summary>
	/// Stores the bonus for a known match and clears IsReward; unknown match numbers are ignored.
	/// </summary>
	public void SyncRewardInfo(int matchNo, A.LeagueRewardBonusInfo bonusInfo)
	{
		if (MatchInfo.ContainsKey(matchNo))
		{
			MatchInfo[matchNo].BonusInfo = bonusInfo;
			MatchInfo[matchNo].IsReward = false;
		}
	}

	/// <summary>
	/// The final match (NextMatch 0) takes the server's winner. Any other match's winner is
	/// whichever of its players appears in the next match. Example: match 5 has players 2 and 7 and
	/// feeds match 9, which holds 7 and 0, so the winner is 7. If no player has advanced yet,
	/// winnerIdx keeps its previous value.
	/// </summary>
	private void FindWinnerInMatchInfo(int finalWinner)
	{
		foreach (var match in MatchInfo)
		{
			var m = match.Value;
			if (m.NextMatch == 0)
			{
				m.winnerIdx = finalWinner;
			}
			else if (MatchInfo.ContainsKey(m.NextMatch))
			{
				foreach (var player in MatchInfo[m.NextMatch].Player)
				{
					// Zero marks an empty slot and is skipped.
					if (player.Value != 0 && m.Player.ContainsValue(player.Value))
					{
						m.winnerIdx = player.Value;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns null when no schedule has been synced or the round's level is absent; round must be
	/// 1 to 3 to index RoundToLevel.
	/// </summary>
	public List<TournamentScheduleMatchExtended> FindRoundMatch(int round)
	{
		if (RawMatchInfo == null) return null;
		List<TournamentScheduleMatchExtended> roundMatch = new List<TournamentScheduleMatchExtended>();
		int matchLevel = RoundToLevel[round - 1];
		if (RawMatchInfo.ContainsKey(matchLevel))
		{
			var roundInfo = RawMatchInfo[matchLevel];
			foreach (var m in roundInfo)
			{
				if (MatchInfo.ContainsKey(m.Value.MatchNo))
				{
					roundMatch.Add(MatchInfo[m.Value.MatchNo]);
				}
			}
			return roundMatch;
		}
		else
		{
			return null;
		}
	}

	public TournamentSchedulePlayerInfoExtended FindPlayerInfo(int playerIdx)
	{
		if (TournamentPlayers.ContainsKey(playerIdx))
		{
			return TournamentPlayers[playerIdx];
		}
		else
		{
			return null;
		}
	}

	public int GetTeamPower(int playerIdx)
	{
		if (TournamentPlayerTeamPower.ContainsKey(playerIdx))
		{
			return TournamentPlayerTeamPower[playerIdx];
		}
		else
		{
			return 0;
		}
	}

	public string GetCurrentOpponentName()
	{
		var info = GetMyOpponentInfo();
		if (info != null)
		{
			return info.TEAM_NAME;
		}
		return null;
	}

	public TournamentSchedulePlayerInfoExtended GetMyPlayerInfo()
	{
		return FindPlayerInfo(myIdx);
	}

	/// <summary>
	/// Returns the first player of my match whose Idx differs from myIdx and who is in
	/// TournamentPlayers, otherwise null.
	/// </summary>
	public TournamentSchedulePlayerInfoExtended GetMyOpponentInfo()
	{
		TournamentScheduleMatchExtended matchInfo = null;
		if (MatchInfo.TryGetValue(myMatchNo, out matchInfo))
		{
			foreach (var info in matchInfo.Player)
			{
				if (info.Value != myIdx)
				{
					TournamentSchedulePlayerInfoExtended player = null;
					if (TournamentPlayers.TryGetValue(info.Value, out player))
					{
						return player;
					}
				}
			}
		}

		return null;
	}

	public TournamentScheduleMatchExtended GetMyMatchInfo()
	{
		TournamentScheduleMatchExtended info = null;
		if (MatchInfo.TryGetValue(myMatchNo, out info))
		{
			return info;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Combines my bans and the opponent's bans; duplicates are kept.
	/// </summary>
	public List<int> GetBannedHeroes()
	{
		List<int> bannedHero = new List<int>();

		var playerInfo = GetMyPlayerInfo();
		if (playerInfo != null)
		{
			bannedHero.AddRange(playerInfo.BanSelectedHero);
		}

		var opponentInfo = GetMyOpponentInfo();
		if (opponentInfo != null)
		{
			bannedHero.AddRange(opponentInfo.BanSelectedHero);
		}
		
		return bannedHero;
	}

	/// <summary>
	/// Created lazily from my confirmed bans and returned by reference, so callers and the
	/// Add/Remove methods share one list until ClearTemporarilyBannedHeroes runs.
	/// </summary>
	public List<int> GetBanSelectedHeroes() // 밴 가능 영웅 쿼리에 사용
	{
		if (TemporarilyBannedHeroes == null)
		{
			TemporarilyBannedHeroes = new List<int>();

			var playerInfo = GetMyPlayerInfo();
			if (playerInfo != null)
			{
				TemporarilyBannedHeroes.AddRange(playerInfo.BanSelectedHero);
			}
		}
		
		return TemporarilyBannedHeroes;
	}

	public void ClearTemporarilyBannedHeroes()
	{
		if (TemporarilyBannedHeroes != null)
		{
			TemporarilyBannedHeroes.Clear();
		}
		TemporarilyBannedHeroes = null;
	}

	/// <summary>
	/// GetBanSelectedHeroes must have run since the last clear, or the list is still null.
	/// </summary>
	public void AddTemporarilyBannedHeroes(int heroId)
	{
		TemporarilyBannedHeroes.Add(heroId);
	}

	public void RemoveTemporarilyBannedHeroes(int heroId) // 밴 영웅 쿼리 재호출이 간편하지 않을 들 임시 사용
	{
		TemporarilyBannedHeroes.Remove(heroId);
	}

	public bool IsMyMatchTournamentHeroBanFinished()
	{
		return IsMatchTournamentHeroBanFinished(myMatchNo);
	}
	
	public bool IsMatchTournamentHeroBanFinished(int matchNo)
	{
		TournamentScheduleMatchExtended info = null;
		if (MatchInfo.TryGetValue(matchNo, out info))
		{
			return info.IsMatchTournamentHeroBanFinished();
		}
		return false;
	}

	public bool IsRewardAvailable(int matchNo)
	{
		TournamentScheduleMatchExtended info = null;
		if (MatchInfo.TryGetValue(matchNo, out info))
		{
			return info.IsReward;
		}
		return false;
	}

	/// <summary>
	/// False until a schedule with players and a current round is loaded. Only the first match of
	/// the current round is checked, and the result is false if its time has passed or it has
	/// finished.
	/// </summary>
	public bool IsTournamentInfoUpdated()
	{
		if (RawMatchInfo == null || MatchInfo.Count <= 0 || TournamentPlayers.Count <= 0 || currentRound == 0) return false;

		var currentRoundMatch = FindRoundMatch(currentRound);
		foreach (var match in currentRoundMatch)
		{
			if (match.MatchTime < GamePlayer.Instance.serverTime ||
			match.FinishedTime > 0)
			{
				return false;
			}
			break;
		}

		return true;
	}

	public bool IsValidMatchSetting(int matchNo)
	{
		if (MatchInfo.ContainsKey(matchNo))
		{
			// FinishedTime is a Unix timestamp; the match qualifies when its finish time is at or
			// after GamePlayer's threshold.
			DateTime matchTime = VALMEBEX.GameLogic.Services.TimeService.UnixTimeStampToServerTime(MatchInfo[matchNo].FinishedTime);
			return matchTime >= GamePlayer.Instance.ValidMatchsettingTime;
		}
		
		return false;
	}

	public bool IsValidBattleSummary(int matchNo)
	{
		if (MatchInfo.ContainsKey(matchNo))
		{
			DateTime matchTime = VALMEBEX.GameLogic.Services.TimeService.UnixTimeStampToServerTime(MatchInfo[matchNo].FinishedTime);
			return matchTime >= GamePlayer.Instance.ValidBattleSummaryTime;
		}

		return false;
	}

	/// <summary>
	/// Finds the earliest MatchTime; returns false when MatchInfo is empty.
	/// </summary>
	public bool GetFirstMatchTime(out DateTime firstMatchTime)
	{
		firstMatchTime = DateTime.MaxValue;
		foreach (var match in MatchInfo)
		{
			if (firstMatchTime > match.Value.MatchTime)
			{
				firstMatchTime = match.Value.MatchTime;
			}
		}

		return firstMatchTime != DateTime.MaxValue;
	}

	public bool IsAnyReplayNotRewarded() //남은 보상이 있는 리플이 있는지.
	{
		if (MatchInfo == null || MatchInfo.Count < 1)
		{
			// With no schedule loaded, the league component's stored reward flag is used.
			return GamePlayer.Instance.LeagueComponent.TournamentReward;
		}

		return MatchInfo.Any(pair => pair.Value.CanReceiveReward());
	}

	public bool IsBettingReadyAndNotUsed()
	{
		DateTime firstMatchTime;
		if (GetFirstMatchTime(out firstMatchTime))
		{
			return betCount == 0 && GamePlayer.Instance.serverTime < firstMatchTime;
		}
		else
		{
			// With no match times, betting counts as ready only if a tournament number is known
			// and the league component marks it bettable.
			return (GamePlayer.Instance.LeagueComponent.TournamentNo != 0)
			       && GamePlayer.Instance.LeagueComponent.TournamentBettable;
		}
	}

	public FormationTypes GetOpponentFormation()
	{
		var info = GetMyOpponentInfo();
		if (info != null)
		{
			int idFormation = 0;;
			// Ids of 0 or below fall back to 1000.
			if (info.idFormation > 0)
			{
				idFormation = info.idFormation;
			}
			else
			{
				idFormation = 1000; // idDefaultFormation
			}
			return (FormationTypes)idFormation;
		}
		return FormationTypes.Invalid;
	}

	public A.LeagueRewardBonusInfo FindRewardBonusInfo(int matchNo)
	{
		if (MatchInfo.ContainsKey(matchNo))
		{
			return MatchInfo[matchNo].BonusInfo;
		}
		return null;
	}

	/// <summary>
	/// Returns 0 for an unknown match or a match whose winner was not found.
	/// </summary>
	public int FindMatchWinnerIdx(int matchId)
	{
		if (MatchInfo.ContainsKey(matchId))
		{
			return MatchInfo[matchId].winnerIdx;
		}
		return 0;
	}
}
