/*
 * Holds the client's arena state: ranking lists for each mode with their refresh times, per-set
 * battle results for replays, battle history, and recommended opponents. It also holds three arena
 * teams of three slots each. Each team edit changes arenaTeamTable and rebuilds that team's entry
 * in teamCacheTable. The edit then sends all three teams to the server when every team has a
 * member. SyncArenaTeam rebuilds teams from server data and then refreshes the flat allHeroes
 * list. allHeroes maps a position to a team (position/3+1) and a slot (position%3), and it is
 * rebuilt only through OnArenaTeamPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;

using A;

using Assets.GameClient.Script.Network.Handlers;

using VALMEBEX.Core.NMath;

using VALMEBEX.GameLogic.Data;

public class GamePlayerArena
{	
	/// <summary>
	/// Used as the key for both ranking dictionaries.
	/// </summary>
	public enum ArenaMode
	{
		Vs3on3,
		Vs5on5,
		Friend,
	}
	
	/// <summary>
	/// Every collection is created here, so later methods use them without null checks.
	/// </summary>
	public GamePlayerArena()
	{
		ArenaRankingListDic = new Dictionary<ArenaMode, List<A.ArenaRankerInfo>>();
		
		ArenaRankingUpdateDic = new Dictionary<ArenaMode, DateTime>();
		
		VsSetResult = new Dictionary<int, bool>();
		
		BattleHistory = new List<ArenaBattleHistory>();
		
		CurrentEnemyTeamList = new List<A.ArenaOpponentInfo>();
		
		arenaTeamTable   = new Dictionary<int, Battle.Team>();
		teamCacheTable   = new Dictionary<int, GamePlayerTeam.TeamCache>();
		
		allHeroes        = new List<int>();
	}
	
	public ArenaInfo MyArenaInfo { get; set; }
	
	public ArenaWeeklyRewardCSV MyArenaRewardInfo { get; set; }
	
	public string EnemyAccountName { get; set; }
	
	/// <summary>
	/// The largest number of account numbers GetArenaRankingAccountMoreList returns per call.
	/// </summary>
	private int NextReqAccountSize = 10;
	/// <summary>
	/// Measured in minutes and read by NeedToUpdateRankingList.
	/// </summary>
	private int RankingListUpdateInterval = 1;
	private Dictionary<ArenaMode, List<A.ArenaRankerInfo>> ArenaRankingListDic;
	private Dictionary<ArenaMode, DateTime> ArenaRankingUpdateDic;
	/// <summary>
	/// Replaces any list already stored for the mode and stamps the current server time as its
	/// refresh time.
	/// </summary>
	public void SetArenaRankingList(ArenaMode mode, List<A.ArenaRankerInfo> list)
	{			
		if(ArenaRankingListDic.ContainsKey(mode))
		{
			ArenaRankingListDic.Remove(mode);
		}
		
		ArenaRankingListDic.Add(mode, list);
		SetArenaRankingUpdate(mode);
	}
	
	public bool TryGetArenaRankingList(ArenaMode mode, out List<A.ArenaRankerInfo> list)
	{
		return ArenaRankingListDic.TryGetValue(mode, out list);
	}
	
	/// <summary>
	/// Copies detail fields into matching entries (by AccountNo) in every mode's list. Accounts not
	/// already listed are ignored, and a null list is a no-op.
	/// </summary>
	public void UpdateArenaRankingList(List<A.ArenaRankerInfo> moreList)
	{
		if(null == moreList)
		{
			return;
		}
		
		foreach(var oldList in ArenaRankingListDic.Values)
		{
			if(null == oldList)
			{
				continue;
			}
			
			for(int i = 0; i < moreList.Count; ++i)
			{
				// Find same rank account.
				var rankingInfo = moreList[i];
				var itr = oldList.Find(delegate(A.ArenaRankerInfo x) { return x.AccountNo == rankingInfo.AccountNo; });
				if(null != itr)
				{
					// Replace more accurate info.
					itr.ArenaTeamList = rankingInfo.ArenaTeamList;
					itr.Rank = rankingInfo.Rank;
					itr.ProfileImageURL = rankingInfo.ProfileImageURL;
					itr.ThumbnailHeroId = rankingInfo.ThumbnailHeroId;
				}
			}
		}
	}
	
	private void SetArenaRankingUpdate(ArenaMode mode)
	{
		if(ArenaRankingUpdateDic.ContainsKey(mode))
		{
			ArenaRankingUpdateDic.Remove(mode);
		}
		
		ArenaRankingUpdateDic.Add(mode, GamePlayer.Instance.serverTime);
	}
	
	/// <summary>
	/// A mode never loaded always needs an update. Otherwise, a list stamped at 10:00 needs
	/// updating only once server time is strictly after 10:01.
	/// </summary>
	public bool NeedToUpdateRankingList(ArenaMode mode)
	{
		if(ArenaRankingUpdateDic.ContainsKey(mode))
		{
			return ArenaRankingUpdateDic[mode].AddMinutes(RankingListUpdateInterval) < GamePlayer.Instance.serverTime;
		}
		
		return true;
	}
	
	/// <summary>
	/// Walks the mode's list in order and picks accounts whose ArenaTeamList is still null,
	/// stopping after 10. Entries that already have teams are skipped and do not count toward the
	/// limit. An unknown mode gives an empty list.
	/// </summary>
	public List<int> GetArenaRankingAccountMoreList(ArenaMode mode)
	{
		var accountNoMoreList = new List<int>();
		
		int reqAccountCnt = 0;
		if(ArenaRankingListDic.ContainsKey(mode) && null != ArenaRankingListDic[mode])
		{
			for(int i = 0; i < ArenaRankingListDic[mode].Count; ++i)
			{
				if(null != ArenaRankingListDic[mode][i].ArenaTeamList)
				{
					continue;
				}
				
				if(reqAccountCnt < NextReqAccountSize)
				{
					accountNoMoreList.Add(ArenaRankingListDic[mode][i].AccountNo);
					++reqAccountCnt;
				}
				else
				{
					break;
				}
			}
		}
		
		return accountNoMoreList;
	}
	
	/// <summary>
	/// Maps a set number to whether the local player won that set.
	/// </summary>
	private Dictionary<int, bool> VsSetResult;
	public int VsAccountNo { get; set; }
	public int VsBattleTime { get; set; }
	public int VsSetNo { get; set; }
	public int LevelUpDown { get; set; }
	public bool IsReplay { get; set; }
	public int EarnedMedal { get; set; }
	/// <summary>
	/// Always starts replay tracking at set 1 and marks the result as live, not a replay.
	/// </summary>
	public void SetBattleResult(A.ArenaBattleResult result)
	{
		this.VsAccountNo = result.TargetAccountNo;
		this.VsBattleTime = result.BattleTime;
		this.VsSetNo = 1;
		SetVsGameResult(result.BattleWinner);
		this.LevelUpDown = result.LevelUpDown;
		this.IsReplay = false;
		this.EarnedMedal = result.RewardArenaMedal;
	}
	
	/// <summary>
	/// A winner value of 0 is skipped, so that set has no result. The clear comes first, so keys
	/// from an earlier battle cannot collide on Add.
	/// </summary>
	public void SetVsGameResult(Dictionary<int, int> winners)
	{
		VsSetResult.Clear();
		if(null == winners)
		{
			return;
		}
		
		foreach(var node in winners)
		{
			if(node.Value == 0)
			{
				continue;
			}
			
			VsSetResult.Add(node.Key
			              , (node.Value == GamePlayer.Instance.AccountId));
		}
	}
	
	public bool TryGetCurrentArenaSetResult(out bool setResult)
	{
		return TryGetArenaSetResult(VsSetNo, out setResult);
	}
	
	public bool TryGetArenaSetResult(int setNo, out bool setResult)
	{
		return VsSetResult.TryGetValue(setNo, out setResult);
	}
	
	/// <summary>
	/// True when a result exists for the set after VsSetNo, which RequestNextSetReplay would then
	/// fetch.
	/// </summary>
	public bool NeedToWathNextSetReplay()
	{
		return VsSetResult.ContainsKey(VsSetNo + 1);
	}
	
	/// <summary>
	/// The match is won with at least two set wins. For example, {1:true, 2:false, 3:true} gives 2,
	/// so the result is true.
	/// </summary>
	public bool IsMatchMyVictory()
	{
		return VsSetResult.Values.Where(x => x).Count() >= 2;
	}
	
	private List<ArenaBattleHistory> BattleHistory;
	/// <summary>
	/// After a non-null call, BattleHistory is the caller's own list object, not a copy.
	/// </summary>
	public void SetArenaBattleHistory(List<ArenaBattleHistory> list)
	{
		BattleHistory.Clear();
		if(null != list)
		{
			BattleHistory = list;
		}
	}
	
	public List<ArenaBattleHistory> GetArenaBattleHistory()
	{
		return BattleHistory;
	}
	
	public int GetArenaBattleHistoryCount()
	{
		return BattleHistory.Count;
	}
	
	public event EventHandler<EventArgs> ArenaTeamPropertyChanged;
	
	private Dictionary<int, Battle.Team> arenaTeamTable = null;
	private Dictionary<int, GamePlayerTeam.TeamCache> teamCacheTable = null;
	
	private List<int> allHeroes = null;
	
	/// <summary>
	/// The hero cache is refreshed before the event is raised, so handlers see the current
	/// AllHeroesInArenaTeam. The event arguments are null.
	/// </summary>
	private void OnArenaTeamPropertyChanged()
	{
		RefreshAllHeroesCache();
		
		if(null != ArenaTeamPropertyChanged)
			ArenaTeamPropertyChanged(this, null);
	}
	
	public int TotalTeamPower
	{
		get
		{
			return teamCacheTable.Values.Sum(team => team.TotalBattlePower);
		}
	}
	
	/// <summary>
	/// True only if each team has at least one member. With no teams at all, it stays true.
	/// </summary>
	public bool IsValidTeam
	{
		get
		{
			bool bIsValid = true;
			foreach( Battle.Team t in arenaTeamTable.Values )
				bIsValid &= (t.Members.Count() > 0) ? true : false;
			
			return bIsValid;
		}
	}
	
	
	private List<A.ArenaOpponentInfo> CurrentEnemyTeamList;
	
	/// <summary>
	/// Copies the entries into the existing list. A null argument leaves the list empty.
	/// </summary>
	public void SyncRecommendTeam(List<A.ArenaOpponentInfo> RecommendTeamList)
	{
		CurrentEnemyTeamList.Clear();
		if(null != RecommendTeamList)
			CurrentEnemyTeamList.AddRange(RecommendTeamList);
	}
	
	public List<A.ArenaOpponentInfo> GetRecommendTeamList()
	{
		return CurrentEnemyTeamList;
	}
	
	/// <summary>
	/// Returns null when no opponent has that account number.
	/// </summary>
	public A.ArenaOpponentInfo GetRecommendTeam(int accountNo)
	{
		var enemyTeam = CurrentEnemyTeamList.Find(e => e.AccountNo == accountNo);
		return enemyTeam;
	}
	
	/// <summary>
	/// Teams, recommended opponents and ranking refresh times are left untouched.
	/// </summary>
	public void Clear()
	{
		MyArenaInfo = null;
		VsSetResult.Clear();
		ArenaRankingListDic.Clear();
		BattleHistory.Clear();
	}
	
	public bool IsValid()
	{
		return null != MyArenaInfo;
	}
	
	/// <summary>
	/// Builds a temporary arena team only to read its TotalEko. A null or empty list gives 0.
	/// </summary>
	public static int GetArenaTeamBattlePower(List<ArenaHEROLIST> arenaHeroList)
	{
		if(null == arenaHeroList || arenaHeroList.Count < 1)
		{
			return 0;
		}
		
		TeamSetting teamSetting = TeamSettingFactory.CreateArenaTeam(0, string.Empty, 0, arenaHeroList);
		Battle.Team battleTeam = Battle.Team.FromSetting(teamSetting);
		int battlePower = battleTeam.TotalEko;
		
		return battlePower;
	}
	
	/// <summary>
	/// FindTeamHeroIndexList never returns null, so the loop always builds five comma-separated
	/// values padded with 0. For example, [12,0,7] becomes "12,0,7,0,0".
	/// </summary>
	private string CreateTeamString(int team)
	{
		IList<int> heroIndexList = FindTeamHeroIndexList(team);
		if(null == heroIndexList)
		{
			return "0, 0, 0, 0, 0";
		}
		
		StringBuilder sb = new StringBuilder();
		for(int i = 0; i < 5; ++i)
		{
			if(i < heroIndexList.Count)
				sb.AppendFormat("{0},", heroIndexList[i]);
			else
				sb.Append("0,");
		}
		// Drops the trailing comma left by the loop.
		sb.Remove(sb.Length - 1, 1);
		
		return sb.ToString();
	}
	
	/// <summary>
	/// Shows the network loading indicator and sends all three teams. Nothing happens while
	/// MyArenaInfo is null.
	/// </summary>
	public void SendSetTeam()
	{
		if(IsValid())
		{
			SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
			SendManager.SendArenaSetTeam(CreateTeamString(1), CreateTeamString(2), CreateTeamString(3));
		}
	}
	
	/// <summary>
	/// Returns true only when the request was sent, which requires the cooldown to be strictly
	/// before server time. An exception is shown in a popup, logged, and returns false.
	/// </summary>
	public bool SendArenaBattle(int opponentAccountNo, int stance, int opponentArenaRank)
	{
		try
		{
			if(IsValid())
			{
				if(MyArenaInfo.BattleCoolDateTime < GamePlayer.Instance.serverTime)
				{
					SendManager.SendArenaBattle(opponentAccountNo, stance, opponentArenaRank, MyArenaInfo.ArenaRank,
					                              CreateTeamString(1), CreateTeamString(2), CreateTeamString(3));
					return true;
				}
				return false;
			}
			return false;
		}
		catch(Exception e)
		{
			SceneManager.Instance.ShowExceptionPopup("SendArenaBattle", e);
			Debug.LogError(e.Message);
			Debug.LogError(e.StackTrace);
			return false;
		}
	}
	
	public void StorePrevTeamList()
	{
	}
	
	public void RestoreFromPrevTeamList()
	{
	}
	
	public bool IsCoolTimeOk()
	{
		// Reads MyArenaInfo without a null check, so arena info must already be set.
		return GamePlayer.Instance.serverTime > MyArenaInfo.BattleCoolDateTime;
	}
	
	public bool IsTicketOk()
	{
		return GamePlayer.Instance.ArenaTicket > 0;
	}
	
	/// <summary>
	/// VsSetNo is advanced before sending, so it already names the set being requested.
	/// </summary>
	public void RequestNextSetReplay()
	{
		++VsSetNo;
		SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
		SendManager.SendArenaReplay(VsAccountNo, VsBattleTime, VsSetNo);
	}
	
	/// <summary>
	/// An unknown team gives an empty list rather than null.
	/// </summary>
	public IList<int> FindTeamHeroIndexList(int teamSequence)
	{
		IList<int> teamIndex;
		if(TryGetTeamIndex(teamSequence, out teamIndex))
		{
			return teamIndex;
		}

		return new List<int>();
	}
	
	/// <summary>
	/// Always yields exactly three entries for a known team. An empty slot or the
	/// Battle.Hero2.Instance placeholder becomes 0, for example [5,0,9].
	/// </summary>
	public bool TryGetTeamIndex(int teamSequence, out IList<int> teamIndex)
	{
		teamIndex = null;
		Battle.Team teamSetting = null;
		if(arenaTeamTable.TryGetValue(teamSequence, out teamSetting))
		{
			teamIndex = new List<int>();
			for(int i = 0; i < 3; ++i)
			{
				var battleHero = teamSetting.GetHero(i);
				if(null == battleHero || battleHero == Battle.Hero2.Instance)
					teamIndex.Add(0);
				else
					teamIndex.Add(battleHero.HeroIndex);
			}
			return true;
		}
		return false;
	}
	
	public Battle.Team GetArenaTeam(int teamNo)
	{
		Battle.Team teamSetting = null;		
		
		if(arenaTeamTable.TryGetValue(teamNo, out teamSetting))
		{
			return teamSetting;
		}
		
		return null;
	}
	
	/// <summary>
	/// Answers from the allHeroes cache, which reflects only the last refresh.
	/// </summary>
	public bool IsInArenaTeam(int heroIndex)
	{		
		return AllHeroesInArenaTeam.Contains(heroIndex);
	}
	
	public bool IsInArenaTeam(int heroIndex, out int team)
	{
		team = -1;
		if( AllHeroesInArenaTeam.Contains(heroIndex) )
		{
			team = GetTeamAndSlot(heroIndex).Key;
			return true;
		}
		
		return false;
	}
	
	public Dictionary<int, PlayerHero> GetAllHeroesNotInArenaTeam()
	{
		Dictionary<int, PlayerHero> heroNotInTeam = new Dictionary<int, PlayerHero>();
		
		foreach( int heroIndex in GamePlayer.Instance.HeroesComponent.HeroIndexList)
		{			
			if( !GamePlayer.Instance.ArenaComponent.IsInArenaTeam(heroIndex) )
			{					
				PlayerHero hero = GamePlayer.Instance.HeroesComponent.FindPlayerHero( heroIndex );
				if( null != hero)
				{
					heroNotInTeam.Add( heroIndex, hero );
				}				
			}			
		}
		
		return heroNotInTeam;
	}
	
	public int GetBattlePower(int teamSequence)
	{
		GamePlayerTeam.TeamCache teamCache;
		if(teamCacheTable.TryGetValue(teamSequence, out teamCache))
		{
			return teamCache.TotalBattlePower;
		}
		
		return 0;
	}
	
	public int GetHeroBattlePower(int heroIndex)
	{
		int team;
		GamePlayerTeam.TeamCache teamCache;
		if(IsInArenaTeam(heroIndex, out team) && teamCacheTable.TryGetValue(team, out teamCache))
		{
			return teamCache.GetBattlePower(heroIndex);
		}

		return 0;
	}
	
	/// <summary>
	/// Converts a position in allHeroes to team and slot. For example, position 4 gives team 2,
	/// slot 1. Empty slots are stored as -1, so asking for -1 finds the first empty position.
	/// </summary>
	public KeyValuePair<int, int> GetTeamAndSlot(int heroIndex)
	{
		var indexList = AllHeroesInArenaTeam;
		
		if(indexList.Contains(heroIndex))
		{
			var index = AllHeroesInArenaTeam.IndexOf(heroIndex);
			// team sequence, slot number
			return new KeyValuePair<int, int>((index / 3) + 1, index % 3);
		}
		
		return new KeyValuePair<int, int>(-1, -1);
	}
	
	/// <summary>
	/// Puts heroIndexAdd into the slot currently held by heroIndexRemove. It fails when
	/// heroIndexRemove is not placed.
	/// </summary>
	public bool ChangeArenaHero(int heroIndexRemove, int heroIndexAdd)
	{
		// remove
		var kvRemove = GetTeamAndSlot(heroIndexRemove);
		if(kvRemove.Key == -1 || kvRemove.Value == -1) return false;
		// add
		return TryAddArenaTeam(kvRemove.Key, kvRemove.Value, heroIndexAdd);
	}

	/// <summary>
	/// Slots above 2 are rejected. The slot is cleared before the lookup, so if GetBattleHero
	/// returns null, the slot stays empty and the result is false.
	/// </summary>
	public bool TryAddArenaTeam(int teamSequence, int slot, int heroIndexToAdd)
	{
		if(slot >= 3)
		{
			return false;
		}
		
		Battle.Team teamSetting = null;
		if(arenaTeamTable.TryGetValue(teamSequence, out teamSetting))
		{
			teamSetting.MemberMap.Remove(slot); // force remove
			
			Battle.Hero2 battleHero = GamePlayer.Instance.HeroesComponent.GetBattleHero(heroIndexToAdd);
			if(null != battleHero)
			{
				teamSetting.MemberMap[slot] = battleHero;
				// The cache is rebuilt so GetBattlePower and TotalTeamPower reflect the new
				// member.
				teamCacheTable[teamSequence] = new GamePlayerTeam.TeamCache(teamSetting, GamePlayerTeam.TeamCategory.NONE);
				
				// update hero ui
				GamePlayer.Instance.HeroesComponent.SetDirty(heroIndexToAdd);
				
				if(GamePlayer.Instance.ArenaComponent.IsValidTeam)
				{
					GamePlayer.Instance.ArenaComponent.SendSetTeam();
				}
				
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the removed hero's index. It returns -1 for a bad slot, an unknown team, or a slot
	/// that is already empty.
	/// </summary>
	public int RemoveFromArenaTeam(int teamSequence, int slot)
	{
		if(slot >= 3)
		{
			return -1;
		}
		
		Battle.Team teamSetting = null;
		if(arenaTeamTable.TryGetValue(teamSequence, out teamSetting))
		{
			var battleHero = teamSetting.GetHero(slot);
			if(null == battleHero || battleHero == Battle.Hero2.Instance)
				return -1;

			int removedHeroIndex = battleHero.HeroIndex;
			teamSetting.MemberMap.Remove(slot);
			teamCacheTable[teamSequence] = new GamePlayerTeam.TeamCache(teamSetting, GamePlayerTeam.TeamCategory.NONE);
			if(GamePlayer.Instance.ArenaComponent.IsValidTeam)
			{
				GamePlayer.Instance.ArenaComponent.SendSetTeam();
			}

			return removedHeroIndex;
		}
		
		return -1;
	}
	
	/// <summary>
	/// Both heroes must appear in allHeroes. Their positions give team and slot, for example
	/// position 5 is team 2, slot 2. Each hero is then written into the other's slot, and this also
	/// works within one team.
	/// </summary>
	public bool TrySwapArenaHero(int sourceHeroIndex, int destHeroIndex)
	{
		int srcIndex = AllHeroesInArenaTeam.IndexOf(sourceHeroIndex);
		if(srcIndex == -1)
			return false;
		
		int dstIndex = AllHeroesInArenaTeam.IndexOf(destHeroIndex);
		if(dstIndex == -1)
			return false;
		
		int team1 = srcIndex / 3 + 1;
		int slot1 = srcIndex % 3;

		int team2 = dstIndex / 3 + 1;
		int slot2 = dstIndex % 3;

		Battle.Hero2 heroData1 = GamePlayer.Instance.HeroesComponent.GetBattleHero(sourceHeroIndex);
		Battle.Hero2 heroData2 = GamePlayer.Instance.HeroesComponent.GetBattleHero(destHeroIndex);
		
		// swap
		arenaTeamTable[team1].MemberMap[slot1] = heroData2;
		arenaTeamTable[team2].MemberMap[slot2] = heroData1;
		
		teamCacheTable[team1] = new GamePlayerTeam.TeamCache(arenaTeamTable[team1], GamePlayerTeam.TeamCategory.NONE);
		teamCacheTable[team2] = new GamePlayerTeam.TeamCache(arenaTeamTable[team2], GamePlayerTeam.TeamCategory.NONE);

		// update hero ui
		GamePlayer.Instance.HeroesComponent.SetDirty(sourceHeroIndex);
		GamePlayer.Instance.HeroesComponent.SetDirty(destHeroIndex);
		
		if(GamePlayer.Instance.ArenaComponent.IsValidTeam)
		{
			GamePlayer.Instance.ArenaComponent.SendSetTeam();
		}
		
		return true;
	}
	
	/// <summary>
	/// Server list i fills team i+1. A team whose hero index sequence already matches is left as
	/// is. Otherwise, a fresh team is filled slot by slot and its cache is rebuilt. Listeners are
	/// notified once after all teams.
	/// </summary>
	public void SyncArenaTeam(List<List<A.HeroSlotInfo>> teamList)
	{
		for(int i = 0; i < teamList.Count; ++i)
		{
			if(arenaTeamTable.ContainsKey(i + 1) &&
			   arenaTeamTable[i + 1].Members.Select(hero => hero.HeroIndex).SequenceEqual(teamList[i].Select(list => list.HeroData.Idx)))
				continue;
			
			// create
			arenaTeamTable[i + 1] = Battle.Team.FromSetting(new TeamSetting());
			
			for(int j = 0; j < teamList[i].Count; ++j)
			{
				int heroIndex = teamList[i][j].HeroData.Idx;
				Battle.Hero2 battleHero = GamePlayer.Instance.HeroesComponent.GetBattleHero(heroIndex);
				arenaTeamTable[i + 1].MemberMap[j] = battleHero;
				// update hero ui
				GamePlayer.Instance.HeroesComponent.SetDirty(heroIndex);
			}
			teamCacheTable[i + 1] = new GamePlayerTeam.TeamCache(arenaTeamTable[i + 1], GamePlayerTeam.TeamCategory.NONE);
		}
		
		OnArenaTeamPropertyChanged();
	}

	/// <summary>
	/// Recomputes the hero's team power and cache when the hero is placed. The change is raised in
	/// every case.
	/// </summary>
	public void OnArenaMemberPropertyChanged(int heroIndex)
	{
		int teamID;
		if(IsInArenaTeam(heroIndex, out teamID))
		{
			arenaTeamTable[teamID].UpdateTotalBattlePower(); // hero data update
			teamCacheTable[teamID].UpdateCache(arenaTeamTable[teamID]);
		}

		OnArenaTeamPropertyChanged();
	}
	
	public IList<int> AllHeroesInArenaTeam
	{
		get { return allHeroes; }
	}
	
	/// <summary>
	/// Adds three entries per team in dictionary order, with -1 for empty or placeholder slots. For
	/// example, three teams give nine entries.
	/// </summary>
	private void RefreshAllHeroesCache()
	{
		allHeroes.Clear();
		
		foreach(Battle.Team team in arenaTeamTable.Values)
		{
			for(int i = 0; i < 3; ++i)
			{
				Battle.Hero2 battleHeroData = team.GetHero(i);
				if(null == battleHeroData || battleHeroData == Battle.Hero2.Instance)
				{
					allHeroes.Add(-1);
				}
				else
				{
					allHeroes.Add(battleHeroData.HeroIndex);					
				}
			}
		}
	}
}
