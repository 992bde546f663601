/*
 * Holds the player's heroes in one dictionary keyed by hero index, while HeroId, the hero type, is
 * found by linear scans. SyncData rebuilds the table from the server's hero list plus any grade-up
 * progress. Later Sync and Add methods patch single heroes' experience, rune pieces and skins.
 * CreateHeroSetting combines a stored hero, its equipped items from the inventory component and
 * its runes into a HeroSetting. Query helpers use the level-up and grade-up CSV repositories to
 * compute experience ratios and to pick heroes ready to grade up or with the highest level.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using A;


using VALMEBEX.GameLogic.Items;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Character;

public class GamePlayerHeroes
{
	private Dictionary<int, PlayerHero> playerHeroTable = new Dictionary<int, PlayerHero>();

	#region properties
	public ICollection<int>	HeroIndexList
	{
		get { return playerHeroTable.Keys;	}
	}

	public ICollection<PlayerHero> PlayerHeroes
	{
		get { return playerHeroTable.Values; }
	}
	#endregion

    #region method
	public void Clear()
	{
		playerHeroTable.Clear();
	}	

	/// <summary>
	/// Returns the live dictionary, not a copy, so a caller that changes it changes this table.
	/// </summary>
	public Dictionary<int, PlayerHero> GetHeroes()
	{
		return playerHeroTable;
	}

	public IEnumerable<int> GetHeroIndexes()
	{
		return playerHeroTable.Keys;
	}

	public bool HasHero(int index)
	{
		return playerHeroTable.ContainsKey(index);
	}

    public PlayerHero FindPlayerHero(int heroIndex)
    {
        PlayerHero hero = null;
        TryGetPlayerHero(heroIndex, out hero);
        return hero;
    }
    
	public void SyncPlayerHeroExp(GameData.HeroData info)
	{
		if (info == null) return;

		PlayerHero hero;
		if (TryGetPlayerHero(info.Idx, out hero))
		{
			hero.LevelUp(info.Level, info.XP);
		}
	}

	public void SyncPlayerHeroExp(List<GameData.HeroData> infoList)
	{
		if (infoList == null) return;

		for (int i = 0; i < infoList.Count; ++i)
		{
			SyncPlayerHeroExp(infoList[i]);
		}
	}

	/// <summary>
	/// Returns the first hero with this HeroId in dictionary enumeration order, or null when none
	/// matches.
	/// </summary>
	public PlayerHero FindPlayerHeroFromId(int heroId)
	{
		foreach(KeyValuePair<int, PlayerHero> kv in playerHeroTable)
		{
			if (kv.Value.HeroId == heroId)
				return kv.Value;
		}

		return null;
	}

    /// <summary>
    /// Scans the same way as FindPlayerHeroFromId but returns the key instead. Returns -1 when no
    /// hero has that id.
    /// </summary>
    public int FindIdxFromId(int heroId)
    {
        foreach (KeyValuePair<int, PlayerHero> kv in playerHeroTable)
        {
            if (kv.Value.HeroId == heroId)
                return kv.Key;
        }

        return -1;
    }

	public bool IsHeroExist(int heroId)
	{
		foreach(PlayerHero playerHero in playerHeroTable.Values)
		{
			if (playerHero.HeroId == heroId)
				return true;
		}
		return false;
	}


	public bool TryGetPlayerHero(int heroIndex, out PlayerHero hero)
	{
		return playerHeroTable.TryGetValue(heroIndex, out hero);
	}

	public HeroSetting GetHeroSetting(int heroIndex)
	{
		PlayerHero playerHero;
		if (TryGetPlayerHero(heroIndex, out playerHero))
		{
			return CreateHeroSetting(playerHero);			
		}

		return null;
	}

	public Battle.Hero2 GetBattleHero(int heroIndex)
	{
		PlayerHero playerHero;
		if (TryGetPlayerHero(heroIndex, out playerHero))
		{
			return playerHero.BattleHero;
		}

		return null;		
	}

	public void SetDirty(int heroIndex)
	{
		PlayerHero playerHero;
		if (TryGetPlayerHero(heroIndex, out playerHero))
			playerHero.IsDirty = true;
	}

	public int GetHeroCount()
	{
		return playerHeroTable.Count;
	}

	public void RemoveHero(int heroIndex)
	{

		if(playerHeroTable.ContainsKey(heroIndex))
			playerHeroTable.Remove(heroIndex);
	}

	/// <summary>
	/// A hero with an index already in the table replaces the stored entry. If anything throws, the
	/// key is removed so no entry for it remains, and the exception goes to a popup instead of
	/// propagating.
	/// </summary>
	private void AddPlayerHero(PlayerHero playerHero)
	{
		if (playerHero == null)
			return;

		int key = playerHero.HeroIndex;
		
		try
		{
			if (playerHeroTable.ContainsKey(key))
				playerHeroTable.Remove(key);

			playerHeroTable.Add(key, playerHero);
		}
		catch(System.Exception ex)
		{
			RemoveHero(key);

			SceneManager.Instance.ShowExceptionPopup("AddPlayerHero", ex);
		}
	}

	/// <summary>
	/// Skill levels are read by position: entries 0, 1 and 2 go to the Active01, Active02 and
	/// Ultimate slots, so SkillLevels needs at least three entries.
	/// </summary>
	private HeroSetting CreateHeroSetting(PlayerHero playerHero)
	{
		HeroSetting setting = new HeroSetting();

		setting.HeroIndex = playerHero.HeroIndex;
		setting.HeroId	= playerHero.HeroId;
		setting.Level = playerHero.Level;
		setting.Grade = playerHero.Grade;
		setting.Condition = (HeroCondition)playerHero.ConditionStep;

		setting.SkillLevelTable.Add(SkillSlots.Active01, playerHero.SkillLevels[0]);
		setting.SkillLevelTable.Add(SkillSlots.Active02, playerHero.SkillLevels[1]);
		setting.SkillLevelTable.Add(SkillSlots.Ultimate, playerHero.SkillLevels[2]);

		setting.AttackModifier = 1.0f;
		
		// An item index of 0 means an empty slot. An index the inventory component cannot find is
		// left out of ItemTable.
		List<ItemSlot> itemSlots = new List<ItemSlot>() { ItemSlot.Weapon, ItemSlot.Helmet, ItemSlot.Armor, ItemSlot.Shoes, ItemSlot.Accessory };
		foreach(ItemSlot itemSlot in itemSlots)
		{
			int itemIndex = playerHero.FindItemIndex(itemSlot);
			if (itemIndex != 0)
			{
				PlayerEquipItem item = GamePlayer.Instance.InvenEquipComponent.Find(itemIndex);
				if (item != null)
				{
					setting.ItemTable[itemSlot] = new ItemSetting()
					{
						EnchantCount = item.EnchantCount,
						ItemId = item.ItemId,
						ItemIndex = itemIndex
					};
				}
			}
		}

		// Rune slots 1 through 9 are tried, and each filled slot number is cast directly to
		// RuneSlot.
		for (int i = 1; i < 10; ++i)
		{
			Battle.RuneStat rune = null;
			if (playerHero.TryGetRune(i, out rune))
				setting.RuneTable.Add((VALMEBEX.GameLogic.Items.RuneSlot)i, rune);
		}

		return setting;
	}

	public void SyncData(NetworkHandlerAuthSync.RootObject root)
	{
		// The table is cleared before the null checks, so a missing hero list leaves no heroes.
		// Grade-up progress is looked up by hero index and applied before the hero is stored.
		Clear();
        if (root == null || root.Data == null || root.Data.HeroList == null)
            return;

		foreach (var heroInfo in root.Data.HeroList)
		{
			PlayerHero playerHero = new PlayerHero(heroInfo);
			GameData.GradeUpInfo gradeUpInfo;
			if (root.Data.HeroGradeUpProgress != null && root.Data.HeroGradeUpProgress.TryGetValue(heroInfo.Idx, out gradeUpInfo))
			{
				playerHero.SyncGradeUp(gradeUpInfo);
			}
			AddPlayerHero(playerHero);
		}
	}
	
	[System.ObsoleteAttribute("HeroLogic을 새로 만들어야 하는 경우는 로그인/새로 영웅이 생겼을 때로만 제한한다")]
	public void CreateAndAdd(GameData.HeroData heroInfo)
	{
		if (heroInfo == null) return;

		// The new PlayerHero replaces any hero already stored under the same index.
		PlayerHero playerHero = new PlayerHero(heroInfo);
		AddPlayerHero(playerHero);
	}

	public bool TryGetPlayerEquippedItemIndex(int heroIndex, ItemSlot equipSlot, out int itemIndex)
	{
		
		PlayerHero playerHero = null;
		// The output is -1 when the hero is missing, and 0 when the hero exists but the slot is
		// empty. The method returns true only for an index other than 0.
		itemIndex = -1;
		if (playerHeroTable.TryGetValue(heroIndex, out playerHero))
		{
			itemIndex = playerHero.FindItemIndex(equipSlot);
            if (itemIndex != 0)
                return true;
		}
		return false;
	}

    public int GetHeroLevel(int heroIndex)
    {
        if (playerHeroTable.ContainsKey(heroIndex))
            return playerHeroTable[heroIndex].Level;

        return 0;
    }

    public bool IsHeroMaxLevel(int heroIndex)
    {
        if (playerHeroTable.ContainsKey(heroIndex))
        {
            var heroData = playerHeroTable[heroIndex];
            var maxLevel = HeroGradeUpCsvRepository.Instance.FindHeroMaxLevel(heroData.Grade);
            return heroData.Level >= maxLevel;
        }

        return false;
    }

    /// <summary>
    /// Scans the global GamePlayer's heroes component and returns the first hero index that meets
    /// four conditions: at its grade's max level, below grade 6, GradeUpStartTime not positive, and
    /// not on conquest. A checkCurrentGrade of 0 or less accepts any grade; otherwise only that
    /// grade qualifies. Returns -1 when no hero fits.
    /// </summary>
    public int FindHeroIdxCanGradeUp(int checkCurrentGrade = -1)
    {
        var heroList = GamePlayer.Instance.HeroesComponent.GetHeroes();
        foreach (var kvp in heroList)
        {
            if (IsHeroMaxLevel(kvp.Key))
            {
                if (kvp.Value.Grade < 6
                    && kvp.Value.GradeUpStartTime <= 0
                    && !GamePlayer.Instance.ConquestComponent.IsHeroOnConquest(kvp.Key))
                {
                    if (checkCurrentGrade <= 0 || kvp.Value.Grade == checkCurrentGrade)
                    {
                        return kvp.Key;
                    }
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Ties keep the first hero seen, because only a strictly higher level replaces it. For
    /// example, levels 30, 45, 45 give the index of the first 45. With includeMaxLevel false,
    /// heroes at their grade's cap are skipped. Returns -1 when nothing qualifies.
    /// </summary>
    public int FindHeroIdxHighestLevel(int checkCurrentGrade = -1, bool includeMaxLevel = true)
    {
        int maxLevel = -1;
        int heroIdx = -1;

        var heroList = GamePlayer.Instance.HeroesComponent.GetHeroes();
        foreach (var kvp in heroList)
        {
            if (!includeMaxLevel && IsHeroMaxLevel(kvp.Key))
                continue;

            if (checkCurrentGrade <= 0 || kvp.Value.Grade == checkCurrentGrade)
            {
                if (kvp.Value.Level > maxLevel)
                {
                    heroIdx = kvp.Key;
                    maxLevel = kvp.Value.Level;
                }
            }
        }

        return heroIdx;
    }

    public float GetExpRatio(int heroIndex)
    {
        if (playerHeroTable.ContainsKey(heroIndex))
        {
            var hero = playerHeroTable[heroIndex];

            return GetExpRatio(hero.HeroId, hero.Grade, hero.Level, hero.XP);
        }

        return 0;
    }

    public float GetExpRatio(GameData.HeroData info)
    {
        if (info == null)
            return 0;

        return GetExpRatio(info.HeroId, info.Grade, info.Level, info.XP);
    }

    /// <summary>
    /// Returns 1 at or above the grade's max level. Otherwise the result is xp over the experience
    /// needed for level+1; for example, 50 of 200 gives 0.25. When that requirement is 0, the
    /// result is 1 and no division happens.
    /// </summary>
    public float GetExpRatio(int heroId, int grade, int level, int xp)
    {
        var maxLevel = HeroGradeUpCsvRepository.Instance.FindHeroMaxLevel(grade);
        if (level >= maxLevel)
            return 1.0f;

        float ratio = 0.0f;
        if (GetHeroExpMax(heroId, grade, level + 1) == 0)
            ratio = 1.0f;
        else
            ratio = (float)xp / (float)GetHeroExpMax(heroId, grade, level + 1);

        return ratio;
    }

    private int GetHeroExpMax(int heroId, int grade, int level)
    {
        // The requirement is the level row's ExpForGrade entry at position grade. It is 0 when the
        // hero id or level row is not found, or when grade is past the end of that list.
        var data = HeroDataRepository.Instance.Find(heroId);
        var levelCSV = A.HeroLevelupRepository.Instance.Find(level);

        if (data != null && levelCSV != null
            && levelCSV.ExpForGrade.Count > grade)
        {
            return levelCSV.ExpForGrade[grade];
        }

        return 0;    
    }

    public int GetHeroRunePieceCount(int heroIdx, RuneType type, RuneGrade grade)
    {
        PlayerHero hero;
        if (TryGetPlayerHero(heroIdx, out hero))
            return hero.GetRunePieceCount((int)grade, (int)type);

        return 0;
    }

    public int GetHeroTotalRunePieceCount(int heroIdx)
    {
        PlayerHero hero;
        if (TryGetPlayerHero(heroIdx, out hero))
            return hero.GetTotalRunePieceCount();
        return 0;
    }

    public void SyncHeroRunePieceAll(Dictionary<int, Dictionary<int, int>> runePieceList)
    {
        // Every hero is marked synced. A hero with no entry in runePieceList gets null passed to
        // SyncRunePieces.
        foreach (var kv in playerHeroTable)
        {
            kv.Value.IsRunePiecesSynced = true;

            if (runePieceList.ContainsKey(kv.Key))
                kv.Value.SyncRunePieces(runePieceList[kv.Key]);
            else
                kv.Value.SyncRunePieces(null);
        }
    }

    public void SyncHeroRunePieces(
        int heroIdx, Dictionary<int, int> runePieceDict)
    {
        PlayerHero hero;
        if (TryGetPlayerHero(heroIdx, out hero))
            hero.SyncRunePieces(runePieceDict);
    }

	/// <summary>
	/// Marks unsynced heroes as synced without changing their rune pieces, so
	/// AnyHeroRunePieceNotSynced returns false afterwards.
	/// </summary>
	public void SyncHeroesRunePieceNull()
	{
		foreach (var kv in playerHeroTable)
		{
			if (!kv.Value.IsRunePiecesSynced)
				kv.Value.IsRunePiecesSynced = true;
		}
	}

	public bool AnyHeroRunePieceNotSynced()
    {
        return playerHeroTable.Values.Any(hero => !hero.IsRunePiecesSynced);
    }

    public void SyncHeroSkinList(int heroIndex, Dictionary<int, GameData.HeroSkin> dict)
    {
        if (playerHeroTable.ContainsKey(heroIndex))
        {
            playerHeroTable[heroIndex].SyncSkinList(dict);
        }
    }

    public void AddHeroSkin(int skinIdx, int skinId)
    {
        // The skin's CSV row supplies the hero id, and the skin goes to the first hero with that
        // id. Unknown skin ids and unowned heroes are ignored.
        var skinCsv = SkinClientRepository.Instance.Find(skinId);
        if (skinCsv != null)
        {
            var hero = FindPlayerHeroFromId(skinCsv.HeroId);
            if (hero != null)
            {
                hero.AddSkin(skinIdx, skinId, 0, 0, 0);    
            }
        }
    }

    public void AddHeroSkin(int heroIndex, GameData.HeroSkin info)
    {
        var hero = FindPlayerHero(heroIndex);
        if (hero != null)
        {
            hero.AddSkin(info);
        }
    }

    public void UpdateHeroSkin(int heroIndex, GameData.HeroSkin info)
    {
        var hero = FindPlayerHero(heroIndex);
        if (hero != null)
        {
            hero.UpdateSkin(info);
        }
    }

    public bool AnyHeroSkinNotSynced()
    {
        return playerHeroTable.Values.Any(hero => !hero.IsSkinSynced);
    }

    /// <summary>
    /// A hero counts as ready when CanStartGradeUp is true and its grade-up is not already
    /// processing.
    /// </summary>
    public bool AnyHeroReadyToPromote()
    {
        return playerHeroTable.Values.Any(hero => hero.CanStartGradeUp() && 
                                              hero.GradeUpState != GradeUpStates.GradeUpProcessing);
    }

    public bool AnyHeroFinishedPromotion()
    {
        return playerHeroTable.Values.Any(hero => hero.GradeUpState == GradeUpStates.GradeUpFinished);
    }

    public IEnumerable<int> GetOwnedHeroIds()
    {
        return playerHeroTable.Values.Select(hero => hero.HeroId);
    }

	/// <summary>
	/// Only heroes flagged dirty, for example through SetDirty, have their team-based options
	/// cleared.
	/// </summary>
	public void ClearDirtyHeroes()
	{
		foreach (var hero in playerHeroTable.Values)
		{
			if (hero.IsDirty)
				hero.ClearTeamBasedOptions();
		}
	}
    #endregion
}
