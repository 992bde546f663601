/*
 * Holds the player's four research levels and derives from them the research table rows, the
 * energy reward timing and the daily rune piece change allowance. Sync always clears first, then
 * copies levels, used points, the next energy time and per-grade change counts from the server
 * info. The energy checks need CheckAvailableHours and CheckAvailableDuration to run first. Those
 * two fill AvailableHours and AvailableDuration from the energy table for the current level, and
 * the time calculations then read them. A DateTime of zero ticks serves as the invalid or unset
 * time throughout.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Services;
using VALMEBEX.GameLogic.Items;

public class GamePlayerResearchLab
{
    public int HeroExpResearchLevel { get; set; }
    public int EquipmentEnchantResearchLevel { get; set; }
    public int EnergyResearchLevel { get; set; }
    public int RuneResearchLevel { get; set; }

	/// <summary>
	/// hero starts at 1 and the rest follow, ending at max (5). CheckResearchLevelUp loops from
	/// hero up to but excluding max, so a new type must go before max.
	/// </summary>
	public enum ResearchType
	{
		none = 0,
		hero = 1,
		equip,
		energy,
		rune,

		max
	}

	public GamePlayerResearchLab()
	{
		Clear();
	}

	/// <summary>
	/// none, max or any other value gives -1.
	/// </summary>
	public int GetResearchLevel(ResearchType type)
	{
		switch(type)
		{
		case ResearchType.hero:
			return HeroExpResearchLevel;
		case ResearchType.equip:
			return EquipmentEnchantResearchLevel;
		case ResearchType.energy:
			return EnergyResearchLevel;
		case ResearchType.rune:
			return RuneResearchLevel;
		}

		return -1;
	}
	
	public int GetTotalResearchLevel()
	{
		return HeroExpResearchLevel + EquipmentEnchantResearchLevel + EnergyResearchLevel + RuneResearchLevel;
	}

	/// <summary>
	/// For example, 12 used points cost 12000.
	/// </summary>
	public int GetResetCost() 
	{
		return UsedResearchPoint * 1000;
	}

	public ResearchTable GetResearchTable(ResearchType type)
	{
		switch(type)
		{
		case ResearchType.hero:
			return Research_HeroSQLiteRepository.Instance.Find(HeroExpResearchLevel);
		case ResearchType.equip:
			return Research_EquipSQLiteRepository.Instance.Find(EquipmentEnchantResearchLevel);
		case ResearchType.energy:
			return Research_EnergySQLiteRepository.Instance.Find(EnergyResearchLevel);
		case ResearchType.rune:
			return RuneResearchTableRepository.Instance.Find(RuneResearchLevel);
		}
		
		return null;
	}

	/// <summary>
	/// Returns the row for level + 1, or null when no such row exists, which CanLevelUp treats as
	/// not upgradable.
	/// </summary>
	public ResearchTable GetNextLevelResearchTable(ResearchType type)
	{
		switch(type)
		{
		case ResearchType.hero:
			return Research_HeroSQLiteRepository.Instance.Find(HeroExpResearchLevel + 1);
		case ResearchType.equip:
			return Research_EquipSQLiteRepository.Instance.Find(EquipmentEnchantResearchLevel + 1);
		case ResearchType.energy:
			return Research_EnergySQLiteRepository.Instance.Find(EnergyResearchLevel + 1);
		case ResearchType.rune:
			return RuneResearchTableRepository.Instance.Find(RuneResearchLevel + 1);
		}
		
		return null;
	}

    public int UsedResearchPoint { get; set; }

    /// <summary>
    /// Server-supplied time from Sync; zero ticks means unset.
    /// </summary>
    DateTime NextEnergyReceiveTime { get; set; }
    /// <summary>
    /// Cache of the next slot found by CalculateNextEnergyTime. Sync resets it to
    /// InvalidEnergyReceiveTime, so it is recomputed once per sync.
    /// </summary>
    DateTime CalculatedNextEnergyReceiveTime { get; set; }
    public DateTime InvalidEnergyReceiveTime = new DateTime(0);

    /// <summary>
    /// Returns invalid when the energy table lacks hours or a duration, no time was synced, or no
    /// row exists. Returns the synced time while it is still in the future, and otherwise the
    /// cached next slot. CheckAvailableHours must run first here because CalculateNextEnergyTime
    /// reads AvailableHours.
    /// </summary>
    public DateTime GetNextEnergyReceiveTime()
	{
        if (CheckAvailableHours() == false || CheckAvailableDuration() == false)
        {
            return InvalidEnergyReceiveTime;
        }

        if (IsNextEnergyReceiveTimeValid() == false)
        {
            return InvalidEnergyReceiveTime;
        }

        if (GetResearchTable(ResearchType.energy) == null)
		{
			return InvalidEnergyReceiveTime;
		}

		if (GamePlayer.Instance.serverTime < NextEnergyReceiveTime)
		{
			return NextEnergyReceiveTime;
		}

		if (CalculatedNextEnergyReceiveTime == InvalidEnergyReceiveTime)
        {
			CalculateNextEnergyTime();
		}

        return CalculatedNextEnergyReceiveTime;
    }

    /// <summary>
    /// Picks the first hour, in list order, that is later than the current hour, dated today; if
    /// none is later, it takes the first hour tomorrow. For example, hours [6, 12, 18] give 18:00
    /// today at 13:40, and 06:00 the next day at 19:05.
    /// </summary>
    private void CalculateNextEnergyTime()
    {
        int currHour = GamePlayer.Instance.serverTime.Hour;
        for (int i = 0; i < AvailableHours.Count; i++)
		{
			if (AvailableHours[i] <= currHour)
			{
				continue;
			}

            CalculatedNextEnergyReceiveTime = new DateTime(GamePlayer.Instance.serverTime.Year, GamePlayer.Instance.serverTime.Month, GamePlayer.Instance.serverTime.Day
                , AvailableHours[i], 0, 0);

            return;
        }

        CalculatedNextEnergyReceiveTime = (new DateTime(GamePlayer.Instance.serverTime.Year, GamePlayer.Instance.serverTime.Month, GamePlayer.Instance.serverTime.Day,
            AvailableHours[0], 0, 0)).AddDays(1);
    }

    public bool IsNextEnergyReceiveTimeValid()
    {
        return NextEnergyReceiveTime != InvalidEnergyReceiveTime;
    }

    /// <summary>
    /// Filled as a side effect of CheckAvailableHours and CheckAvailableDuration, so they hold the
    /// values from the last check.
    /// </summary>
    List<int> AvailableHours;
    int AvailableDuration;

    public DateTime LastRunePieceChangeTime { get; set; }
    public Dictionary<RuneGrade, int> RunePieceChangeCount = new Dictionary<RuneGrade, int>();
    
    /// <summary>
    /// Returns int.MaxValue for a grade that was never synced, which makes CanChangeRunePiece
    /// false. Returns 0 once the last change date is before today's server date, which gives a
    /// daily reset without touching the stored counts.
    /// </summary>
    public int GetRunePieceChangeCount(RuneGrade grade)
    {
        if (RunePieceChangeCount.ContainsKey(grade) == false)
        {
            return int.MaxValue;
        }

        if (LastRunePieceChangeTime.Date < GamePlayer.Instance.serverTime.Date)
        {
            return 0;
        }

        return RunePieceChangeCount[grade];
    }

    /// <summary>
    /// Allowed when the rune research row's count for the grade exceeds the count used today. For
    /// example, an allowance of 3 passes with 2 used and fails with 3 used.
    /// </summary>
    public bool CanChangeRunePiece(RuneGrade grade)
    {
        RuneResearchTable researchTable = RuneResearchTableRepository.Instance.Find(RuneResearchLevel);
        if (researchTable == null)
        {
            return false;
        }

        if (researchTable.GradeChangeCount.ContainsKey(grade) == false)
        {
            return false;
        }

        return researchTable.GradeChangeCount[grade] > GetRunePieceChangeCount(grade);
    }

    /// <summary>
    /// int.MaxValue is returned when no row or grade entry exists.
    /// </summary>
    public int GetRuneChangeCost(RuneGrade grade)
    {
        RuneResearchTable researchTable = RuneResearchTableRepository.Instance.Find(RuneResearchLevel);
        if (researchTable == null)
        {
            return int.MaxValue;
        }

        if (researchTable.GradeCost.ContainsKey(grade) == false)
        {
            return int.MaxValue;
        }

        return researchTable.GradeCost[grade];
    }

    /// <summary>
    /// Levels reset to 1 rather than 0. UsedResearchPoint and CalculatedNextEnergyReceiveTime are
    /// not changed here.
    /// </summary>
    public void Clear()
    {
        HeroExpResearchLevel = 1;
		EquipmentEnchantResearchLevel = 1;
		EnergyResearchLevel = 1;
		RuneResearchLevel = 1;

		NextEnergyReceiveTime = new System.DateTime(0);

        RunePieceChangeCount.Clear();
        LastRunePieceChangeTime = new DateTime(0);
    }

	/// <summary>
	/// Clear runs first, so the Add calls below never meet existing grades, and a null info leaves
	/// the cleared defaults. Only grades 1 to 3 are stored, so other grades read as int.MaxValue.
	/// </summary>
	public void Sync(A.GrowthLevelInfo info)
	{
		Clear();

		if(info == null)
			return;

		HeroExpResearchLevel = info.HeroLevel;
		EquipmentEnchantResearchLevel = info.EquipLevel;
		EnergyResearchLevel = info.EnergyLevel;
		RuneResearchLevel = info.RuneLevel;

		UsedResearchPoint = info.UsedPoint;
        NextEnergyReceiveTime = TimeService.UnixTimeStampToServerTime(info.NextEnergyRewardTime);
		CalculatedNextEnergyReceiveTime = InvalidEnergyReceiveTime;

        RunePieceChangeCount.Add(RuneGrade.Grade01, info.Grade1ChangeCount);
        RunePieceChangeCount.Add(RuneGrade.Grade02, info.Grade2ChangeCount);
        RunePieceChangeCount.Add(RuneGrade.Grade03, info.Grade3ChangeCount);

        LastRunePieceChangeTime = TimeService.UnixTimeStampToServerTime(info.SlotChangeTime);
    }

	/// <summary>
	/// time first gets the next receive time and is replaced by the end of the open window when one
	/// is found. Receiving requires the energy row, valid hours and duration, and server time at or
	/// after NextEnergyReceiveTime. The current hour must also fall in [h, h + duration) for some
	/// listed hour h. For example, hours [12, 18] with duration 2 at 13:30 return true with time
	/// 14:00.
	/// </summary>
	public bool CanReceiveEnergy(out System.DateTime time)
	{
        time = GetNextEnergyReceiveTime();

        if (IsNextEnergyReceiveTimeValid() && GetResearchTable(GamePlayerResearchLab.ResearchType.energy) == null)
		{
			return false;
		}

        if(!CheckAvailableDuration() || !CheckAvailableHours())
        {
            return false;
        }

        if (GamePlayer.Instance.serverTime < NextEnergyReceiveTime)
        {
            return false;
        }

        int currHour = GamePlayer.Instance.serverTime.Hour;
		for (int i = 0; i < AvailableHours.Count; i++)
		{
			if (AvailableHours[i] <= currHour && AvailableHours[i] + AvailableDuration > currHour)
			{
				time = (new DateTime(GamePlayer.Instance.serverTime.Year, GamePlayer.Instance.serverTime.Month, GamePlayer.Instance.serverTime.Day
                    , AvailableHours[i], 0, 0)).AddHours(AvailableDuration);

				return true;
			}
		}

		return false;
	}
	/// <summary>
	/// Exits early when there are no research points, then returns true if any type from hero
	/// through rune can level up with points counted.
	/// </summary>
	public bool CheckResearchLevelUp()
	{
		if (GamePlayer.Instance.ResearchPoint < 1)
		{
			return false;
		}

		for (var i = ResearchType.hero; i < ResearchType.max; ++i)
		{
			if (CanLevelUp(i, true))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Reads the next row through GamePlayer.Instance.ResearchLabComponent, while the total level
	/// comes from this object. Account rank, research points (skipped when bConsiderEnoughPoint is
	/// false) and total research level must all meet the row.
	/// </summary>
	public bool CanLevelUp(ResearchType type, bool bConsiderEnoughPoint)
	{
		ResearchTable nextResearchTable = GamePlayer.Instance.ResearchLabComponent.GetNextLevelResearchTable(type);
		if (nextResearchTable == null)
		{
			return false;
		}

		bool bIsAccountLevelEnough = GamePlayer.Instance.PlayerRank >= nextResearchTable.AccountRank;
		bool bIsResearchPointEnough = !bConsiderEnoughPoint || GamePlayer.Instance.ResearchPoint >= nextResearchTable.UpgradePoint;
		bool bIsTotalLevelEnough = GetTotalResearchLevel() >= nextResearchTable.TotalResearchLevel;

		return bIsAccountLevelEnough && bIsResearchPointEnough && bIsTotalLevelEnough;
	}

    /// <summary>
    /// Returns false when the row is missing or the hour list is null or empty; on success
    /// AvailableHours refers to the table's list.
    /// </summary>
    bool CheckAvailableHours()
    {
        EnergyResearchTable researchTable;
        if (Research_EnergySQLiteRepository.Instance.TryGetValue(EnergyResearchLevel, out researchTable))
        {
            AvailableHours = researchTable.RewardTimeList;

            if (AvailableHours == null)
            {
                return false;
            }

            return AvailableHours.Count > 0;
        }

        return false;
    }

    /// <summary>
    /// Also stores the duration; zero counts as unavailable.
    /// </summary>
    bool CheckAvailableDuration()
    {
        EnergyResearchTable researchTable;
        if (Research_EnergySQLiteRepository.Instance.TryGetValue(EnergyResearchLevel, out researchTable))
        {
            AvailableDuration = researchTable.RewardDuration;
            return AvailableDuration != 0;
        }

        return false;
    }

	public string GetEnergyGetHours()
	{
		// Levels below 1 are read as level 1.
		int level = this.EnergyResearchLevel < 1 ? 1 : this.EnergyResearchLevel;

		return GetEnergyGetHours(level);
	}

	public string GetEnergyGetHours(int level)
	{
		EnergyResearchTable researchTable;
		if(Research_EnergySQLiteRepository.Instance.TryGetValue(level, out researchTable))
		{
			return GetEnergyGetHours(researchTable);
		}

		return string.Empty;
	}

	/// <summary>
	/// Appends text 11005 after every listed hour, joins them with slashes, and formats the result
	/// together with the hour count through text 23008. For example, hours [6, 18] give '6X/18X',
	/// where X is text 11005. The first hour is read without a check, so the list must be
	/// non-empty.
	/// </summary>
	public string GetEnergyGetHours(EnergyResearchTable table)
	{
		if(table == null)
			return string.Empty;

		string hourText = string.Format("{0}{1}", table.RewardTimeList[0], GameData.UITextRepository.Instance.GetText(11005));
		if(1 < table.RewardTimeList.Count)
		{
			for(int i = 1; i < table.RewardTimeList.Count; ++i)
			{
				hourText = string.Format("{0}/{1}{2}", hourText, table.RewardTimeList[i], GameData.UITextRepository.Instance.GetText(11005));
			}
		}

		return string.Format(GameData.UITextRepository.Instance.GetText(23008), hourText, table.RewardTimeList.Count);
	}

    /// <summary>
    /// Returns the bonus from the hero row for the current level, or 0 when no row exists. The
    /// conquest and enchant getters below follow the same pattern.
    /// </summary>
    public float GetAdditionalHeroExpForStageClear()
    {
        ResearchHeroTable researchTable;
        if(Research_HeroSQLiteRepository.Instance.TryGetValue(HeroExpResearchLevel, out researchTable))
        {
            return researchTable.ExploreBonusExp;
        }

        return 0.0f;
    }

    public float GetAdditionalHeroExpForConquest()
    {
        ResearchHeroTable researchTable;
        if (Research_HeroSQLiteRepository.Instance.TryGetValue(HeroExpResearchLevel, out researchTable))
        {
            return researchTable.ConquestBonusExp;
        }

        return 0.0f;
    }

    public float GetAdditionalEnchantExp()
    {
        ResearchEquipTable researchTable;
        if (Research_EquipSQLiteRepository.Instance.TryGetValue(EquipmentEnchantResearchLevel, out researchTable))
        {
            return researchTable.EnchantBonusExp;
        }

        return 0.0f;
    }
}
