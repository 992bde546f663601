/*
 * Keeps the player's saved battle teams per category, each as a live Battle.Team plus a TeamCache
 * of per-slot hero indexes and battle powers. SyncData rebuilds both tables from the server
 * formation list and then subscribes to PropertyChanged on every member hero. When a hero changes,
 * its team power and cache are refreshed and this object's PropertyChanged fires. Edit methods
 * change the Battle.Team first and then call UpdateCache, which refreshes the snapshot and raises
 * the event. Queries read the cache for indexes and power and the live team for formation data,
 * and map MatchTypes to a category through GetTeamCategoryByMatchType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.Core.NMath;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;

public class GamePlayerTeam
{
	/// <summary>
	/// Keys for both tables; NONE is what GetTeamCategoryByMatchType returns for match types with
	/// no team mapping.
	/// </summary>
	public enum TeamCategory
	{
		NONE = -1,
		PVE = 0,
		LEAGUE = 1,
	}

	/// <summary>
	/// Entries are created only in SyncData, so the edit methods do nothing for a category the
	/// server data did not contain.
	/// </summary>
	private Dictionary<TeamCategory, Battle.Team> teamTable;

	// performancfe optimizmeswtkf 
	private Dictionary<TeamCategory, TeamCache> teamCacheTable;
	/// <summary>
	/// Slot-parallel snapshot: entry i of both lists describes team slot i, and an empty slot is
	/// stored as index 0 with power 0; category only selects the league ban rule in
	/// TotalBattlePower.
	/// </summary>
	public class TeamCache
	{
		private TeamCategory category;
		private List<int> heroIndexCache;
		private List<int> heroBattlePowerCache;

		public TeamCache(Battle.Team team, TeamCategory category)
		{
			this.category = category;
			// Fixed at five entries so slots can be written by index; UpdateCache assumes
			// Battle.Team.MaxMembers does not exceed this.
			heroIndexCache = new List<int> { 0, 0, 0, 0, 0 };
			heroBattlePowerCache = new List<int> { 0, 0, 0, 0, 0 };
			UpdateCache(team);
		}

		/// <summary>
		/// Sums the cached slot powers; for LEAGUE, while the tournament ban is shown, it skips
		/// slots whose hero's HeroId is banned. Example: powers 100, 200, 300, 0, 0 with slot 1's
		/// hero banned gives 400.
		/// </summary>
		public int TotalBattlePower
		{
			get
			{
				if (this.category != TeamCategory.LEAGUE)
				{
					int powerTotal = 0;

					for (int i = 0; i < heroBattlePowerCache.Count; ++i)
					{
						powerTotal += heroBattlePowerCache[i];
					}
            
					return powerTotal;
				}
				else
				{
					// Ban state is read once per call, before the loop, from the tournament
					// component.
					bool isVisible = GamePlayer.Instance.TournamentComponent.NeedToShowBan;
					List<int> bannedHeroIdList = GamePlayer.Instance.TournamentComponent.GetBannedHeroes();
               
					int powerTotal = 0;

					for (int i = 0; i < heroBattlePowerCache.Count; ++i)
					{
						if (isVisible)
						{
							// 리그 성향 밴을 해야하는 상황에서 TOP5 카운팅에 밴영웅과 겹쳐있으면 skip
							PlayerHero inheroInfo = GamePlayer.Instance.HeroesComponent.FindPlayerHero(heroIndexCache[i]);
							// The ban is matched by HeroId, not by HeroIndex; a slot whose hero
							// cannot be found is still counted.
							if (inheroInfo != null && bannedHeroIdList.Contains(inheroInfo.HeroId))
								continue;
						}
                  
						powerTotal += heroBattlePowerCache[i];
					}
               
					return powerTotal;
				}
			}
		}

		/// <summary>
		/// Returns a slot position, not a hero index; the strict &lt; keeps the first of equal
		/// maxima, and all-zero powers give 0. Example: 50, 80, 80, 10, 0 gives 1.
		/// </summary>
		public int MaxPowerIndex
		{
			get
			{
				int maxPower = 0;
				int idx = 0;
				for (int i = 0; i < heroBattlePowerCache.Count; ++i)
				{
					if (maxPower < heroBattlePowerCache[i])
					{
						maxPower = heroBattlePowerCache[i];
						idx = i;
					}
				}
				return idx;
			}
		}

		/// <summary>
		/// Each access builds a new array, so callers cannot change the cache through it.
		/// </summary>
		public int[] HeroIndexes { get { return this.heroIndexCache.ToArray(); } }

		/// <summary>
		/// An index of 0 matches any empty slot.
		/// </summary>
		public bool Contains(int heroIndex)
		{
			return this.heroIndexCache.Contains(heroIndex);
		}

		/// <summary>
		/// Returns the cached power of the first slot holding heroIndex, or -1 when no slot does;
		/// TryGetBattlePower relies on that -1.
		/// </summary>
		public int GetBattlePower(int heroIndex)
		{
			for (int i =0; i < Battle.Team.MaxMembers; ++i)
			{
				if (this.heroIndexCache[i] == heroIndex)
				{
					return this.heroBattlePowerCache[i];
				}
			}
			return -1;
		}

		/// <summary>
		/// Overwrites every slot from the team, reading slot.TotalPower as it stands;
		/// playerHero_PropertyChanged calls Team.UpdateTotalBattlePower before this so the cached
		/// power is current.
		/// </summary>
		public void UpdateCache(Battle.Team team)
		{
			for (int i = 0; i < Battle.Team.MaxMembers; ++i)
			{
				Battle.Hero2 slot = team.GetHero(i);
				// The shared Battle.Hero2.Instance is handled like null, as an empty slot.
				if (slot == null || slot == Battle.Hero2.Instance)
				{
					this.heroIndexCache[i] = 0;
					this.heroBattlePowerCache[i] = 0;
				}
				else
				{
					this.heroIndexCache[i] = slot.HeroIndex;
					this.heroBattlePowerCache[i] = slot.TotalPower;
				}
			}
		}
	}

	/// <summary>
	/// Both tables start empty; queries return their defaults until SyncData fills them.
	/// </summary>
	public GamePlayerTeam()
	{
		this.teamCacheTable = new Dictionary<TeamCategory, TeamCache>();
		this.teamTable = new Dictionary<TeamCategory, Battle.Team>();
		this.subscribingHeroes = new HashSet<int>();
	}

	/// <summary>
	/// Hero indexes already handled by Subscribe; an index is recorded even when FindPlayerHero
	/// returned null and no handler was attached.
	/// </summary>
	private HashSet<int> subscribingHeroes;

	public FormationTypes BackupFormationForTutorial = FormationTypes.Four_One;

	public event EventHandler<EventArgs> PropertyChanged;
	/// <summary>
	/// Copies the delegate to a local before the null test, the usual guard against it going null
	/// between test and call; handlers receive null as EventArgs.
	/// </summary>
	private void OnPropertyChanged()
	{
		EventHandler<EventArgs> e = PropertyChanged;
		if (e != null)
		{
			e(this, null);
		}
	}

	/// <summary>
	/// Besides dropping subscriptions and both tables, this also clears the shared
	/// TeamSettingRepository.
	/// </summary>
	public void Clear()
	{
		UnsubscribeAllHeroes();
		teamCacheTable.Clear();
		teamTable.Clear();

		TeamSettingRepository.Instance.Clear();
	}

	/// <summary>
	/// Clear runs first, so old subscriptions are dropped even when teamList is null and the tables
	/// stay empty. Each entry becomes a Team whose slots follow HeroIdx1 to HeroIdx5, and a cache
	/// is built from it; subscription happens once, after all teams exist.
	/// </summary>
	public void SyncData(List<TcpJson.FormationInfo> teamList, GamePlayerHeroes myHeroes)
	{
		Clear();

		if (teamList == null)
			return;

		foreach (var proto in teamList)
		{
		   // Only the formation type and the three formation buff ids come from the server entry;
		   // the other setting arguments are zero or empty.
		   TeamSetting setting = TeamSettingFactory.Create(0, string.Empty, 0, new List<HeroSetting>(), null, 0, 0, (FormationTypes) proto.FormationTypeId, proto.FormationBuffFront, proto.FormationBuffRear, proto.FormationBuffCommon);
			Battle.Team targetTeam = Battle.Team.FromSetting(setting);

			List<Battle.Hero2> heroList = new List<Battle.Hero2>();
			heroList.Add(myHeroes.GetBattleHero(proto.HeroIdx1));
			heroList.Add(myHeroes.GetBattleHero(proto.HeroIdx2));
			heroList.Add(myHeroes.GetBattleHero(proto.HeroIdx3));
			heroList.Add(myHeroes.GetBattleHero(proto.HeroIdx4));
			heroList.Add(myHeroes.GetBattleHero(proto.HeroIdx5));
         
			myHeroes.SetDirty(proto.HeroIdx1);
			myHeroes.SetDirty(proto.HeroIdx2);
			myHeroes.SetDirty(proto.HeroIdx3);
			myHeroes.SetDirty(proto.HeroIdx4);
			myHeroes.SetDirty(proto.HeroIdx5);

			targetTeam.AddList(heroList);

			// Enum.Parse matches the category string by name and throws ArgumentException on a
			// name TeamCategory lacks.
			TeamCategory category = (TeamCategory)System.Enum.Parse(typeof(TeamCategory), proto.Category);
			// An entry whose category repeats an earlier one replaces that team and cache.
			teamTable[category] = targetTeam;

			TeamCache cache = new TeamCache(targetTeam, category);
			teamCacheTable[category] = cache;
		}

		SubscribeAllHeroes();
	}

	/// <summary>
	/// Subscribe ignores index 0 and indexes already recorded, so a hero in both teams gets one
	/// handler.
	/// </summary>
	private void SubscribeAllHeroes()
	{
		foreach (var team in teamTable.Values)
		{
			foreach (var teamSlot in team.Members)
			{
				if (teamSlot != null)
				{
					Subscribe(teamSlot.HeroIndex);
				}
			}
		}
	}

	/// <summary>
	/// Iterates a copy because Unsubscribe removes from subscribingHeroes, which would break
	/// enumeration of the set itself.
	/// </summary>
	private void UnsubscribeAllHeroes()
	{
		HashSet<int> heroIndexes = new HashSet<int>(this.subscribingHeroes);
		foreach (var heroIndex in heroIndexes)
		{
			Unsubscribe(heroIndex);
		}
		subscribingHeroes.Clear();
		heroIndexes.Clear();
		heroIndexes = null;
	}

	/// <summary>
	/// Index 0 marks an empty slot; the set check keeps a handler from being attached twice.
	/// </summary>
	private void Subscribe(int heroIndex)
	{
		if (heroIndex == 0)
		{
			return;
		}

		if (!subscribingHeroes.Contains(heroIndex))
		{
			PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(heroIndex);
			if (playerHero != null)
			{
				playerHero.PropertyChanged += playerHero_PropertyChanged;
			}
			subscribingHeroes.Add(heroIndex);
		}
	}

	private void Unsubscribe(int heroIndex)
	{
		if (heroIndex == 0)
		{
			return;
		}

		if (subscribingHeroes.Contains(heroIndex))
		{
			PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(heroIndex);
			if (playerHero != null)
			{
				playerHero.PropertyChanged -= playerHero_PropertyChanged;
			}
			subscribingHeroes.Remove(heroIndex);
		}
	}

	/// <summary>
	/// Membership is tested against the caches; each team holding the hero has its total power
	/// recomputed and then its cache refreshed, and one event is raised afterwards even when the
	/// hero is in both teams.
	/// </summary>
	private void playerHero_PropertyChanged(object sender, EventArgs e)
	{
		PlayerHero  playerHero = sender as PlayerHero;
		if (playerHero == null)
		{
			return;
		}

	    if (IsHeroInTeam(MatchTypes.PvE, playerHero.HeroIndex))
	    {
	        teamTable[TeamCategory.PVE].UpdateTotalBattlePower();
            teamCacheTable[TeamCategory.PVE].UpdateCache(teamTable[TeamCategory.PVE]);
	    }
	   
	    if (IsHeroInTeam(MatchTypes.League, playerHero.HeroIndex))
	    {
	        teamTable[TeamCategory.LEAGUE].UpdateTotalBattlePower();
            teamCacheTable[TeamCategory.LEAGUE].UpdateCache(teamTable[TeamCategory.LEAGUE]);
	    }

		OnPropertyChanged();
	}

	/// <summary>
	/// Does nothing when the category has no cache; otherwise it reads teamTable with the same key,
	/// which SyncData fills alongside the cache.
	/// </summary>
	private void UpdateCache(TeamCategory category)
	{
		TeamCache cache;
		if (this.teamCacheTable.TryGetValue(category, out cache))
		{
			cache.UpdateCache(this.teamTable[category]);
			OnPropertyChanged();
		}
	}

	/// <summary>
	/// Subscriptions are not changed here; only SubscribeAllHeroes, AddPlayerTeamHero and
	/// ChangePlayerTeamHero attach handlers.
	/// </summary>
	public void AddPlayers(MatchTypes matchType, IList<Battle.Hero2> heroList)
	{
		TeamCategory category = GetTeamCategoryByMatchType(matchType);
		Battle.Team team;
		if (teamTable.TryGetValue(category, out team))
		{
			team.AddList(heroList);
			UpdateCache(category);
		}
	}

	/// <summary>
	/// Slot bounds are checked before the team lookup; false means a slot out of range or no team
	/// for the category.
	/// </summary>
	public bool SwapHeroesInTeam(MatchTypes type, int firstSlot, int secondSlot)
	{
		TeamCategory category = GetTeamCategoryByMatchType(type);
		if (firstSlot < 0 || firstSlot >= Battle.Team.MaxMembers)
			return false;

		if (secondSlot < 0 || secondSlot >= Battle.Team.MaxMembers)
			return false;

		if (teamTable.ContainsKey(category))
		{
			teamTable[category].SwapHeroes(firstSlot, secondSlot);
			UpdateCache(category);
			return true;
		}
		return false;
	}
	
	public void ChangeFormationType(MatchTypes type, FormationTypes formation)
	{
		Battle.Team team = GetMyBattleTeam(type);
		TeamCategory category = GetTeamCategoryByMatchType(type);
		if (team != null)
		{
			team.ChangeFormation(formation);
			UpdateCache(category);
		}
	}
	
	/// <summary>
	/// Applies the same three buff ids to every team and raises PropertyChanged once per team.
	/// </summary>
	public void UpdateFormationBuff(int frontBuffId, int rearBuffId, int commonBuffId)
	{
		foreach (KeyValuePair<TeamCategory, Battle.Team> kv in teamTable)
		{
			kv.Value.UpdateFormationBuff(frontBuffId, rearBuffId, commonBuffId);
			UpdateCache(kv.Key);
		}
	}

	public void AddPlayerTeamHero(MatchTypes type, int slotIndex, int heroIndex)
	{
		AddPlayerTeamHero(GetTeamCategoryByMatchType(type), slotIndex, heroIndex);
	}
	/// <summary>
	/// SetDirty runs whether or not the slot was written, for example when GetBattleHero returns
	/// null.
	/// </summary>
	private void AddPlayerTeamHero(TeamCategory eCategory, int slotIndex, int heroIndex)
	{
		Battle.Hero2 heroData = GamePlayer.Instance.HeroesComponent.GetBattleHero(heroIndex);
		if (this.teamTable.ContainsKey(eCategory) && heroData != null)
		{
			this.teamTable[eCategory].MemberMap[slotIndex] = heroData;
			Subscribe(heroIndex);

			UpdateCache(eCategory);
			 
		}
		GamePlayer.Instance.HeroesComponent.SetDirty(heroIndex);
		
	}
	
	public void RemovePlayerTeamHero(MatchTypes type, int slotIndex)
	{
		RemovePlayerTeamHero(GetTeamCategoryByMatchType(type), slotIndex);
	}
	/// <summary>
	/// FindHeroIndex must run before MemberMap.Remove, because it reads the hero from the slot
	/// being emptied; the handler stays attached when the hero is still in both teams.
	/// </summary>
	private void RemovePlayerTeamHero(TeamCategory eCategory, int slotIndex)
	{
		if (!this.teamTable.ContainsKey(eCategory))
		{
			return;
		}

		int removedHeroIdx = FindHeroIndex(eCategory, slotIndex);

		if (!IsHeroInTwoTeam(removedHeroIdx))
		{
			Unsubscribe(removedHeroIdx);
		}

		this.teamTable[eCategory].MemberMap.Remove(slotIndex);
		
		UpdateCache(eCategory);
		
	}
	
	/// <summary>
	/// True only when the hero is in both the LEAGUE and PVE teams; both keys are indexed directly,
	/// so both teams must exist.
	/// </summary>
	private bool IsHeroInTwoTeam(int heroIndex)
	{
		if (heroIndex == 0)
		{
			return false;
		}

		Battle.Team leagueTeam = this.teamTable[TeamCategory.LEAGUE];
		Battle.Team pveTeam = this.teamTable[TeamCategory.PVE];

		return leagueTeam.Contains(heroIndex) && pveTeam.Contains(heroIndex);
	}

	/// <summary>
	/// Removes the slot's current hero, dropping its subscription under the same rule as
	/// RemovePlayerTeamHero, and then fills the slot when GetBattleHero returns a hero. The cache
	/// is refreshed once at the end.
	/// </summary>
	public void ChangePlayerTeamHero(MatchTypes type, int slotIndex, int heroIndex)
	{
		TeamCategory eCategory = GetTeamCategoryByMatchType(type);
		if (this.teamTable.ContainsKey(eCategory))
		{
			// 팀에서 삭제

			int removedHeroIdx = FindHeroIndex(eCategory, slotIndex);
			if (!IsHeroInTwoTeam(removedHeroIdx))
			{
				Unsubscribe(removedHeroIdx);
			}

			this.teamTable[eCategory].MemberMap.Remove(slotIndex);
			
			// 팀에 추가
			Battle.Hero2 battleHero = GamePlayer.Instance.HeroesComponent.GetBattleHero(heroIndex);
			if (battleHero != null)
			{
				this.teamTable[eCategory].MemberMap[slotIndex] = battleHero;

				if (heroIndex != 0)
				{
					Subscribe(heroIndex);
				}
			}

			GamePlayer.Instance.HeroesComponent.SetDirty(heroIndex);

			UpdateCache(eCategory);
		}
	}

	/// <summary>
	/// Needs a PVE cache, since GetPlayerTeamHeroIndexes returns null without one; each of the
	/// slot-by-slot ChangePlayerTeamHero calls raises its own PropertyChanged.
	/// </summary>
	public void CopyPVETeamToLeagueTeam()
	{
		int [] heroIndexes = GetPlayerTeamHeroIndexes(MatchTypes.PvE);
		for (int i = 0; i < Battle.Team.MaxMembers; ++i)
		{
			ChangePlayerTeamHero(MatchTypes.League, i, heroIndexes[i]);
		}
	}

    /// <summary>
    /// Returns false for an unmapped type, a missing cache or a hero not in the team; in the last
    /// case battlePower is left at -1.
    /// </summary>
    public bool TryGetBattlePower(MatchTypes matchType, int heroIndex, out int battlePower)
	{
	    battlePower = 0;
		TeamCategory category = GetTeamCategoryByMatchType(matchType);
		if (category == TeamCategory.NONE)
			return false;

		TeamCache cache = null;
		if (teamCacheTable.TryGetValue(category, out cache))
		{
		    battlePower = cache.GetBattlePower(heroIndex);
            return (battlePower != -1);
		}
		return false;
	}

	public bool HasTeam(MatchTypes matchType)
	{
		TeamCategory category = GetTeamCategoryByMatchType(matchType);
		return teamTable.ContainsKey(category);
	}

	/// <summary>
	/// Returns null when the category has no team.
	/// </summary>
	public int[] GetPlayerTeamHeroIndexes(MatchTypes type)
	{
		TeamCategory category = GetTeamCategoryByMatchType(type);
		if (this.teamCacheTable.ContainsKey(category))
		{
			return teamCacheTable[category].HeroIndexes.ToArray();
		}
		return null;
	}

    /// <summary>
    /// Returns the ace's slot position; 0 when there is no team, the same value as slot 0.
    /// </summary>
    public int GetAceIndex(MatchTypes matchType)
	{
		TeamCategory category = GetTeamCategoryByMatchType(matchType);
		TeamCache cache = null;
		if (teamCacheTable.TryGetValue(category, out cache))
		{
            return cache.MaxPowerIndex;
		}
	    return 0;
	}

    public FormationTypes GetFormationType(MatchTypes matchType)
    {
        TeamCategory category = GetTeamCategoryByMatchType(matchType);
        Battle.Team team = null;
        if (this.teamTable.TryGetValue(category, out team))
        {
            return team.Formation.Type;
        }

        return FormationTypes.None;
    }

	/// <summary>
	/// Returns the team's own sequence, or null when there is no team.
	/// </summary>
	public IEnumerable<int> GetFormationBuffList(MatchTypes matchType)
    {
        TeamCategory category = GetTeamCategoryByMatchType(matchType);
        Battle.Team team = null;
        if (this.teamTable.TryGetValue(category, out team))
        {
        	return team.FormationBuffValues;
        }

        return null;
    }
  	
  	public int GetFormationBuffId(MatchTypes matchType, FormationBuffPositionType positionType)
  	{
  		// Compares with the combined flag value exactly: PvE | Raid returns 0 at once, while PvE
  		// alone goes on to the PVE team's buff.
  		if (matchType == (MatchTypes.PvE | MatchTypes.Raid))
  			return 0;
  		  			
			TeamCategory category = GetTeamCategoryByMatchType(matchType);
        Battle.Team team = null;
        if (this.teamTable.TryGetValue(category, out team))
        {
        	return team.GetFormationBuff(positionType);
        }

        return 0;
  	}

  	/// <summary>
  	/// League and Tournament share the league team.
  	/// </summary>
  	private TeamCategory GetTeamCategoryByMatchType(MatchTypes matchType)
	{

		switch(matchType)
		{
			case MatchTypes.None :
				return TeamCategory.NONE;
				
			case MatchTypes.League:
			case MatchTypes.Tournament:
				return TeamCategory.LEAGUE;

			case MatchTypes.PvE:
				return TeamCategory.PVE;

			default:
				break;
				
		}

		// A flag test: any value made only of bits within PvE | Raid uses the PVE team. Example:
		// PvE alone or Raid alone matches, Arena does not.
		if((int)matchType == ((int)matchType & (int)(MatchTypes.PvE | MatchTypes.Raid)))
			return TeamCategory.PVE;

		// Any value with bits outside PvE | Raid gets no team.
		return TeamCategory.NONE;

	}

	public int GetPlayerTeamHero(MatchTypes matchType, int slotIndex)
	{
		return GetPlayerTeamHero(GetTeamCategoryByMatchType(matchType), slotIndex);
	}
	/// <summary>
	/// Gives 0 for a missing team or a slot past the cached length, the same value as an empty
	/// slot.
	/// </summary>
	private int GetPlayerTeamHero(TeamCategory eCategory, int slotIndex)
	{
		if (this.teamCacheTable.ContainsKey(eCategory))
		{
			if (slotIndex < teamCacheTable[eCategory].HeroIndexes.Length)
			{
				return teamCacheTable[eCategory].HeroIndexes[slotIndex];
			}
			return 0;
		}
		return 0;
	}
	
	//heroIdx : this.myHeroes.SyncData( heroList ); 로 부터 만들어진 기존 heroIndex ( 
	// 즉 index로 reutrn 하지 않고, team 배열에 있는 position이 return 된다. 
	public int GetPlayerTeamHeroPosition( MatchTypes matchType, int heroIdx )
	{
		// Index 0 would match empty slots, so it is answered with -1 before the search.
		if ( heroIdx == 0 )
			return -1;
		
		TeamCategory eCategory = GetTeamCategoryByMatchType( matchType );
		TeamCache cache = null;
		if ( this.teamCacheTable.TryGetValue( eCategory, out cache ) )
		{
			for ( int i = 0, icount = cache.HeroIndexes.Length ; i < icount ; ++i )
			{
				if ( cache.HeroIndexes[ i ] == heroIdx )
					return i;
			}
		}
		return -1;
	}

		
	/// <summary>
	/// Reads the live team rather than the cache; gives 0 for a missing team, an empty slot or the
	/// Hero2.Instance marker.
	/// </summary>
	private int FindHeroIndex(TeamCategory category, int slotIndex)
	{
		Battle.Team team = null;
		if (teamTable.TryGetValue(category, out team))
		{
			Battle.Hero2 slot = team.GetHero(slotIndex);
			if (slot != null && slot != Battle.Hero2.Instance)
			{
				return slot.HeroIndex;
			}
		}
		return 0;
	}

	/// <summary>
	/// Matches by HeroId on the live team, whereas IsHeroInTeam matches by HeroIndex on the cache.
	/// </summary>
	public bool IsHeroInTeamByHeroId(MatchTypes type, int heroId)
	{
		TeamCategory category = GetTeamCategoryByMatchType(type);
		if (teamTable.ContainsKey(category))
		{
			return teamTable[category].ContainsHeroId(heroId);
		}
		return false;
	}

	public bool IsHeroInTeam(MatchTypes type, int heroIndex)
	{
		TeamCategory category = GetTeamCategoryByMatchType(type);
		if (teamCacheTable.ContainsKey(category))
		{
			return teamCacheTable[category].Contains(heroIndex);
		}
		return false;
	}

	/// <summary>
	/// 유저가 설정한 팀을 리턴해준다
	/// </summary>
	public Battle.Team GetMyBattleTeam(MatchTypes matchType)
	{
		return GetMyBattleTeam(GetTeamCategoryByMatchType(matchType));
	}
	/// <summary>
	/// Returns the live team; changes made through it reach the cache only at the next UpdateCache.
	/// </summary>
	private Battle.Team GetMyBattleTeam(TeamCategory eCategory)
	{
		Battle.Team team = null;
		if (this.teamTable.TryGetValue(eCategory, out team))
		{
			return team;
		}
		return null;
	}

	public int GetMyTeamTotalBattlePower(MatchTypes type)
	{
		return GetMyTeamTotalBattlePower(GetTeamCategoryByMatchType(type));
	}
	/// <summary>
	/// Gives 0 when there is no cache; LEAGUE totals follow the ban rule in TotalBattlePower.
	/// </summary>
	private int GetMyTeamTotalBattlePower(TeamCategory eCategory)
	{
		TeamCache cache = null;
		if (this.teamCacheTable.TryGetValue(eCategory, out cache))
		{
			return cache.TotalBattlePower;
		}
		
		return 0;
	}

	/// <summary>
	/// Passing 0 returns true whenever any cached team has an empty slot.
	/// </summary>
	public bool IsHeroInAnyTeam(int heroIndex)
	{
		foreach (var cache in teamCacheTable.Values)
		{
			if (cache.HeroIndexes.Contains(heroIndex))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Gives the same result as IsHeroInAnyTeam, scanning the caches through a copied key list.
	/// </summary>
	public bool IsHeroCanJoinConquest(int heroIndex)
	{
		var keys = teamCacheTable.Keys.ToList();
		for (int i = 0; i < keys.Count; i++)
		{
			if (teamCacheTable[keys[i]].HeroIndexes.Contains(heroIndex))
				return true;	
		}

		return false;
	}
}
