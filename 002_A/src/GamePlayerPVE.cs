/*
 * Keeps the player's PVE progress: stage records keyed by stage id and a list of area star-reward
 * entries. Sync methods fill this state from server responses, where bClear true replaces it and
 * false merges it. Queries combine the records with the stage and area repositories and the server
 * time on GamePlayer.Instance. They decide whether stages and areas are open, what resets and
 * exploration cost, and what a clear pays. A stage counts as cleared whenever it has a record.
 * Special areas open by date window, repeat schedule and open hours, and event-area rates from the
 * event component scale rewards and energy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class GamePlayerPVE
{
	/// <summary>
	/// Having a key here is the whole test for "cleared" in IsStageCleared, even if that record's
	/// ClearStar is 0.
	/// </summary>
	public Dictionary<int, StageRecord> cStageRecords = new Dictionary<int, StageRecord>();
	/// <summary>
	/// Entries are appended without matching existing ones, so GotAreaReward answers from the first
	/// entry with the same area and star value.
	/// </summary>
	public List<GameData.AreaStar> cAreaRewards = new List<GameData.AreaStar>();
	public bool ShowSpecialFirst;
	public int LoseCount;
	public GamePlayerPVE()
	{
	}

	public int RepeatCount
	{
		get;
		set;
	}

	/// <summary>
	/// Only the two collections are emptied; ShowSpecialFirst, LoseCount and RepeatCount keep their
	/// values.
	/// </summary>
	public void Clear()
	{
		this.cStageRecords.Clear();
		this.cAreaRewards.Clear();
	}

	/// <summary>
	/// Stage records are synced before area rewards, both with the same bClear.
	/// </summary>
	public void SyncData(NetworkHandlerAuthGameInfo.RootObject root, bool bClear)
	{
		this.SyncStageRecord(root.Data.PVERecord, bClear);
		this.SyncAreaRewards(root.Data.PVEAreaReward, bClear);
	}

	/// <summary>
	/// A stored record with at least as many stars is kept, and only its PlayCount is updated.
	/// Otherwise a new copy replaces it, so later changes to the argument do not reach the map. For
	/// example, stored 3 stars and incoming 2 updates PlayCount only, while stored 1 and incoming 3
	/// installs the copy.
	/// </summary>
	public void SyncStageRecord(int stageId, StageRecord record)
	{
		if (this.cStageRecords.ContainsKey(stageId) && this.cStageRecords[stageId].ClearStar >= record.ClearStar)
		{
			this.cStageRecords[stageId].PlayCount = record.PlayCount;
			return;
		}
		if (this.cStageRecords.ContainsKey(stageId))
		{
			this.cStageRecords.Remove(stageId);
		}
		StageRecord stageRecord = new StageRecord();
		stageRecord.StageId = record.StageId;
		stageRecord.PlayCount = record.PlayCount;
		stageRecord.ClearTime = record.ClearTime;
		// PlayDate is the current server time, not the incoming record's date.
		stageRecord.PlayDate = (float)GamePlayer.Instance.serverTime.ToOADate();
		stageRecord.ResetCount = record.ResetCount;
		stageRecord.ResetDate = record.ResetDate;
		stageRecord.AliveHero = record.AliveHero;
		stageRecord.ClearStar = record.ClearStar;
		// The key is the stageId argument, while the stored StageId comes from the record.
		this.cStageRecords.Add(stageId, stageRecord);
	}

	/// <summary>
	/// Unlike the single-record overload, this one overwrites by StageId without comparing stars.
	/// It stores the list's objects themselves rather than copies.
	/// </summary>
	public void SyncStageRecord(IList<StageRecord> pveRecordList, bool bClear)
	{
		// Clearing runs before the null check, so a null list with bClear true still leaves the
		// map empty.
		if (bClear)
		{
			this.cStageRecords.Clear();
		}
		if (pveRecordList == null)
		{
			return;
		}
		using (IEnumerator<StageRecord> enumerator = pveRecordList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				StageRecord current = enumerator.Current;
				if (this.cStageRecords.ContainsKey(current.StageId))
				{
					this.cStageRecords[current.StageId] = current;
				}
				else
				{
					this.cStageRecords.Add(current.StageId, current);
				}
			}
		}
	}

	/// <summary>
	/// With bClear false, every entry is added alongside those already held, including ones that
	/// match existing entries.
	/// </summary>
	public void SyncAreaRewards(IList<GameData.AreaStar> areaRewardList, bool bClear)
	{
		if (bClear)
		{
			this.cAreaRewards.Clear();
		}
		if (areaRewardList == null)
		{
			return;
		}
		for (int i = 0; i < areaRewardList.Count; i++)
		{
			this.cAreaRewards.Add(areaRewardList[i]);
		}
	}

	public void SyncData(NetworkHandlerPVEList.RootObject root, bool bClear)
	{
		this.SyncStageRecord(root, bClear);
		this.SyncAreaRewards(root, bClear);
	}

	/// <summary>
	/// It tolerates a null root, Data or PVERecord at any level, but clears first when asked.
	/// </summary>
	public void SyncStageRecord(NetworkHandlerPVEList.RootObject root, bool bClear)
	{
		if (bClear)
		{
			this.cStageRecords.Clear();
		}
		if (root == null || root.Data == null || root.Data.PVERecord == null)
		{
			return;
		}
		foreach (StageRecord current in root.Data.PVERecord)
		{
			if (this.cStageRecords.ContainsKey(current.StageId))
			{
				this.cStageRecords[current.StageId] = current;
			}
			else
			{
				this.cStageRecords.Add(current.StageId, current);
			}
		}
	}

	/// <summary>
	/// It follows the same clear-then-null-check order as SyncStageRecord.
	/// </summary>
	public void SyncAreaRewards(NetworkHandlerPVEList.RootObject root, bool bClear)
	{
		if (bClear)
		{
			this.cAreaRewards.Clear();
		}
		if (root == null || root.Data == null || root.Data.PVEAreaReward == null)
		{
			return;
		}
		for (int i = 0; i < root.Data.PVEAreaReward.Count; i++)
		{
			this.cAreaRewards.Add(root.Data.PVEAreaReward[i]);
		}
	}

	public bool IsStageCleared(int idStage)
	{
		return this.cStageRecords.ContainsKey(idStage);
	}

	/// <summary>
	/// A stage with no record yields 0.
	/// </summary>
	public int GetStageClearStar(int idStage)
	{
		if (this.IsStageCleared(idStage))
		{
			return this.cStageRecords[idStage].ClearStar;
		}
		return 0;
	}

	/// <summary>
	/// It walks every stage id in the stage table rather than the records, so stages without a
	/// record add 0. Stages whose area is not normal are skipped.
	/// </summary>
	public int GetAllClearStarCount()
	{
		int num = 0;
		foreach (int key in PVEStageCSVRepository.Instance.Ids)
		{
			PVEStageTable pVEStageTable = PVEStageCSVRepository.Instance.Find(key);
			if (pVEStageTable != null)
			{
				PVEAreaTable pVEAreaTable = GameData.PVEAreaRepository.Instance.Find(pVEStageTable.idArea);
				if (pVEAreaTable != null && pVEAreaTable.isNormalArea)
				{
					num += this.GetStageClearStar(key);
				}
			}
		}
		return num;
	}

	/// <summary>
	/// The idStage argument only matters in that an unknown stage gives 0. Otherwise this sums
	/// stars of all recorded stages in any normal area, across all areas. For example, area 1 stage
	/// at 3 stars and area 2 stage at 2 stars gives 5.
	/// </summary>
	public int GetClearStarCountByAreaForNormal(int idStage)
	{
		int num = 0;
		PVEStageTable pVEStageTable = PVEStageCSVRepository.Instance.Find(idStage);
		foreach (int current in this.cStageRecords.Keys)
		{
			PVEStageTable pVEStageTable2 = PVEStageCSVRepository.Instance.Find(current);
			if (pVEStageTable != null && pVEStageTable2 != null)
			{
				PVEAreaTable pVEAreaTable = GameData.PVEAreaRepository.Instance.Find(pVEStageTable2.idArea);
				if (pVEAreaTable != null && pVEAreaTable.isNormalArea)
				{
					num += this.GetStageClearStar(current);
					continue;
				}
				continue;
			}
			continue;
		}
		return num;
	}

	/// <summary>
	/// An unknown stage is closed, and a stage with idPrevStage -1 is always open. Otherwise the
	/// previous stage needs a record, and if openConditionStar is 1 or more, the normal-area star
	/// total must reach it. For example, a total of 8 against a requirement of 10 stays closed.
	/// </summary>
	public bool IsStageOpened(int idStage)
	{
		PVEStageTable pVEStageTable = PVEStageCSVRepository.Instance.Find(idStage);
		if (pVEStageTable != null)
		{
			if (pVEStageTable.idPrevStage == -1)
			{
				return true;
			}
			if (this.IsStageCleared(pVEStageTable.idPrevStage))
			{
				if (pVEStageTable.openConditionStar < 1)
				{
					return true;
				}
				int clearStarCountByAreaForNormal = this.GetClearStarCountByAreaForNormal(idStage);
				return clearStarCountByAreaForNormal >= pVEStageTable.openConditionStar;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// maxPlayCount 0 or less means unlimited. For example, a maximum of 3 with PlayCount 3 gives
	/// false, and a missing record counts as 0 plays.
	/// </summary>
	public bool DoesStagePlayCountRemain(int idStage)
	{
		PVEStageTable pVEStageTable = PVEStageCSVRepository.Instance.Find(idStage);
		if (pVEStageTable != null)
		{
			if (pVEStageTable.maxPlayCount > 0)
			{
				int num = 0;
				if (this.cStageRecords.ContainsKey(idStage))
				{
					num = this.cStageRecords[idStage].PlayCount;
				}
				return pVEStageTable.maxPlayCount - num > 0;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// The cost grows linearly with resets: resetcost 50, addcost 10 and ResetCount 2 give 70. It
	/// returns 0 for an unknown, unlimited or free stage, or one with no record.
	/// </summary>
	public int GetResetCost(int idStage)
	{
		PVEStageTable pVEStageTable = PVEStageCSVRepository.Instance.Find(idStage);
		if (pVEStageTable != null && pVEStageTable.maxPlayCount > 0 && pVEStageTable.resetcost > 0 && this.cStageRecords.ContainsKey(idStage))
		{
			return pVEStageTable.resetcost + this.cStageRecords[idStage].ResetCount * pVEStageTable.addcost;
		}
		return 0;
	}

	public bool IsNormalAreaOpened(int idArea)
	{
		PVEAreaTable pVEAreaTable;
		if (!GameData.PVEAreaRepository.Instance.TryGetValue(idArea, out pVEAreaTable))
		{
			return false;
		}
		if (!pVEAreaTable.isNormalArea)
		{
			return false;
		}
		List<int> categorizedIDFromPVEStageTableGroupByArea = PVEStageCSVRepository.Instance.GetStageIds(idArea);
		// This is a copy, so stages can be removed from it while the original list is being
		// iterated.
		List<int> list = new List<int>(categorizedIDFromPVEStageTableGroupByArea.ToArray());
		// An area with no stages is never open.
		if (categorizedIDFromPVEStageTableGroupByArea.Count < 1)
		{
			return false;
		}
		foreach (int current in categorizedIDFromPVEStageTableGroupByArea)
		{
			PVEStageTable pVEStageTable = PVEStageCSVRepository.Instance.Find(current);
			if (pVEStageTable != null)
			{
				// Stages chained from another stage of the same area, or with no predecessor, drop
				// out. What remains are the stages entered from a previous stage in another area.
				if (categorizedIDFromPVEStageTableGroupByArea.Contains(pVEStageTable.idPrevStage) || pVEStageTable.idPrevStage == -1)
				{
				    list.Remove(current);
				}
			}
		}
		// This counts the remaining entry stages whose previous stage has a record and whose star
		// requirement is met by the global normal-area total.
		int num = 0;
		using (List<int>.Enumerator enumerator2 = list.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				int current2 = enumerator2.Current;
				int clearStarCountByAreaForNormal = this.GetClearStarCountByAreaForNormal(current2);
				PVEStageTable pVEStageTable2 = PVEStageCSVRepository.Instance.Find(current2);
				// A stage missing from the table is not counted, which keeps the area closed.
				if (pVEStageTable2 == null)
				{
				}
				else if (pVEStageTable2.idPrevStage == -1)
				{
					if (clearStarCountByAreaForNormal >= pVEStageTable2.openConditionStar)
					{
						num++;
					}
				}
				else if (this.cStageRecords.ContainsKey(pVEStageTable2.idPrevStage) && clearStarCountByAreaForNormal >= pVEStageTable2.openConditionStar)
				{
					num++;
				}
			}
		}
		// The area opens only when every remaining entry stage passes. If all stages dropped out,
		// both counts are 0 and the area is open.
		return list.Count == num;
	}

	/// <summary>
	/// The match is a substring test on the enum name against the whole constant string, not a
	/// lookup in a parsed list.
	/// </summary>
	public bool IsSpecialAreaTypeForbidden(AreaType type)
	{
		string text = GameConstantSQLiteRepository.Instance.GetString("ForbiddenSpecial");
		return !string.IsNullOrEmpty(text) && text.Contains(type.ToString());
	}

	/// <summary>
	/// An unknown area id is not open.
	/// </summary>
	public bool IsSpecialAreaOpened(int idArea)
	{
		PVEAreaTable pVEAreaTable = GameData.PVEAreaRepository.Instance.Find(idArea);
		return pVEAreaTable != null && this.IsSpecialAreaOpened(pVEAreaTable);
	}

	/// <summary>
	/// Special areas open by schedule alone; no stage progress is checked.
	/// </summary>
	public bool IsSpecialAreaOpened(PVEAreaTable table)
	{
		return this.CheckSpecialAreaTime(table);
	}

	/// <summary>
	/// When the area table has no such id, the result is whether the event component finds an event
	/// dungeon for it. The schedule is not checked for that dungeon.
	/// </summary>
	private bool CheckSpecialAreaTime(int idArea)
	{
		PVEAreaTable pVEAreaTable;
		if (!GameData.PVEAreaRepository.Instance.TryGetValue(idArea, out pVEAreaTable))
		{
			return GamePlayer.Instance.EventComponent.TryGetEventDungeon(idArea, true, out pVEAreaTable);
		}
		return this.CheckSpecialAreaTime(pVEAreaTable);
	}

	/// <summary>
	/// The openStart..openEnd window applies only when the area type says so. For the month and
	/// week repeat types, today must be a listed day before hours are checked. Any repeat type
	/// other than the three handled gives false.
	/// </summary>
	private bool CheckSpecialAreaTime(PVEAreaTable table)
	{
		if (table.CheckAreaOpenEndByAreaType() && (GamePlayer.Instance.serverTime < table.openStart || GamePlayer.Instance.serverTime > table.openEnd))
		{
			return false;
		}
		if (table.repeatType == PVEAreaTable.eRepeatType.EveryMonth)
		{
			for (int i = 0; i < table.repeatValues.Count; i++)
			{
				if (table.repeatValues[i] == GamePlayer.Instance.serverTime.Day)
				{
					return this.CheckSpecialAreaOpenHour(table);
				}
			}
			return false;
		}
		if (table.repeatType == PVEAreaTable.eRepeatType.EveryWeek)
		{
			for (int i = 0; i < table.repeatValues.Count; i++)
			{
				// DayOfWeek is compared as an int, with Sunday 0 through Saturday 6.
				if (table.repeatValues[i] == (int)GamePlayer.Instance.serverTime.DayOfWeek)
				{
					return this.CheckSpecialAreaOpenHour(table);
				}
			}
			return false;
		}
		return table.repeatType == PVEAreaTable.eRepeatType.EveryDay && this.CheckSpecialAreaOpenHour(table);
	}

	/// <summary>
	/// keepTime 0 means open for the whole day. Otherwise the hour must fall in some [openTime,
	/// openTime+keepTime) slot: with openTimes {12,18} and keepTime 2, hour 13 is open and 14 is
	/// not. Only Hour is compared, so a slot reaching past 24 does not carry into the next morning.
	/// </summary>
	public bool CheckSpecialAreaOpenHour(PVEAreaTable table)
	{
		if (table == null)
		{
			return false;
		}
		if (table.keepTime == 0)
		{
			return true;
		}
		for (int i = 0; i < table.openTimes.Count; i++)
		{
			if (GamePlayer.Instance.serverTime.Hour >= table.openTimes[i])
			{
				if (GamePlayer.Instance.serverTime.Hour < table.openTimes[i] + table.keepTime)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// With keepTime 0 it shows an end date, which task's end time overrides, and nothing when that
	/// end is 365 or more days away. An open area shows the time left in its current slot. A closed
	/// area shows the next opening, built per repeat type from UI texts. The paths with keepTime
	/// above 0 index openTimes[0], so they need a non-empty list.
	/// </summary>
	public string GetSpecialAreaTimeString(bool bIsOpened, PVEAreaTable table, EventTask task)
	{
		string result = string.Empty;
		if (table.keepTime == 0)
		{
			DateTime openEnd = table.openEnd;
			if (task != null)
			{
				openEnd = task.EndServerTime;
			}
			if ((openEnd - GamePlayer.Instance.serverTime).TotalDays < 365.0)
			{
				result = string.Format("{0}월 {1}일({2})까지", openEnd.Month, openEnd.Day, GameDataUtility.GetWeekDayString(openEnd.DayOfWeek));
			}
			return result;
		}
		if (bIsOpened)
		{
			int num = 0;
			// This picks the first slot not yet over; if none qualifies, slot 0 is used. For
			// example, openTimes {12,18}, keepTime 2 at 19:30 skips slot 0 (12+2-19 < 0), takes
			// slot 1, ends at 20:00 and leaves 30 minutes.
			for (int i = 0; i < table.openTimes.Count; i++)
			{
				if (table.openTimes[i] + table.keepTime - GamePlayer.Instance.serverTime.Hour > 0)
				{
					num = i;
					break;
				}
			}
			DateTime t = new DateTime(GamePlayer.Instance.serverTime.Year, GamePlayer.Instance.serverTime.Month, GamePlayer.Instance.serverTime.Day, table.openTimes[num], 0, 0);
			t = t.AddHours((double)table.keepTime);
			TimeSpan timeSpan = t - GamePlayer.Instance.serverTime;
			result = GameDataUtility.GetLeftTimeString(timeSpan, true, false, true);
		}
		else
		{
			if (table.repeatType == PVEAreaTable.eRepeatType.EveryMonth)
			{
				int num2 = 0;
				for (int j = 0; j < table.repeatValues.Count; j++)
				{
					int daysInMonth = CultureInfo.CurrentCulture.Calendar.GetDaysInMonth(GamePlayer.Instance.serverTime.Year, GamePlayer.Instance.serverTime.Month);
					// Repeat days that do not exist this month, such as 31 in a 30-day month, are
					// skipped.
					if (daysInMonth >= table.repeatValues[j])
					{
						DateTime dateTime = new DateTime(GamePlayer.Instance.serverTime.Year, GamePlayer.Instance.serverTime.Month, table.repeatValues[j]);
						TimeSpan timeSpan2 = dateTime - GamePlayer.Instance.serverTime;
						// The candidate date is midnight, and TimeSpan.Days truncates toward zero.
						// So today gives 0, not -1, and then counts only if some open hour is
						// still ahead, while yesterday gives -1 and moves to next month.
						if (timeSpan2.Days < 0)
						{
							dateTime = dateTime.AddMonths(1);
							timeSpan2 = dateTime - GamePlayer.Instance.serverTime;
						}
						else if (timeSpan2.Days == 0 && 
							table.openTimes.FindIndex(delegate(int x)
							{
								return x > GamePlayer.Instance.serverTime.Hour;
							}) == -1)
						{
							dateTime = dateTime.AddMonths(1);
							timeSpan2 = dateTime - GamePlayer.Instance.serverTime;
						}
						// If the current best day does not exist this month, the candidate takes
						// its place before comparing.
						if (daysInMonth < table.repeatValues[num2])
						{
							num2 = j;
						}
						DateTime dateTime2 = new DateTime(GamePlayer.Instance.serverTime.Year, GamePlayer.Instance.serverTime.Month, table.repeatValues[num2]);
						TimeSpan timeSpan3 = dateTime2 - GamePlayer.Instance.serverTime;
						if (timeSpan3.Days < 0)
						{
							dateTime2 = dateTime2.AddMonths(1);
							timeSpan3 = dateTime2 - GamePlayer.Instance.serverTime;
						}
						else if (timeSpan3.Days == 0 && 
							table.openTimes.FindIndex(delegate(int x)
							{
								return x > GamePlayer.Instance.serverTime.Hour;
							}) == -1)
						{
							dateTime2 = dateTime2.AddMonths(1);
							timeSpan3 = dateTime2 - GamePlayer.Instance.serverTime;
						}
						// The sooner of candidate and current best wins, and a tie goes to the
						// candidate j.
						num2 = ((!(timeSpan2 > timeSpan3)) ? j : num2);
					}
				}
				// The hour starts at the first open time. On the chosen day, it is replaced only
				// by a later open hour that is also below that first value.
				int num3 = table.openTimes[0];
				if (GamePlayer.Instance.serverTime.Day == table.repeatValues[num2])
				{
					for (int k = 0; k < table.openTimes.Count; k++)
					{
						if (GamePlayer.Instance.serverTime.Hour < table.openTimes[k] && num3 > table.openTimes[k])
						{
							num3 = table.openTimes[k];
							break;
						}
					}
				}
				// The text is the chosen day plus UI text 11004, then the hour plus 11005,
				// followed by 11003.
				result = string.Format("{0} {1}" + GameData.UITextRepository.Instance.GetText(11003), 
					table.repeatValues[num2].ToString() + GameData.UITextRepository.Instance.GetText(11004), 
					(((!(table.keepTime == 0)) ? num3 : 0)).ToString() + GameData.UITextRepository.Instance.GetText(11005));
			}
			else if (table.repeatType == PVEAreaTable.eRepeatType.EveryWeek)
			{
				int num4 = 0;
				bool flag = false;
				for (int l = 0; l < table.repeatValues.Count; l++)
				{
					// This takes the first listed weekday later than today. If today is listed
					// with an open hour still ahead, flag is set and the search stops with num4
					// unchanged.
					if ((int)GamePlayer.Instance.serverTime.DayOfWeek < table.repeatValues[l])
					{
						num4 = l;
						break;
					}
					if ((int)GamePlayer.Instance.serverTime.DayOfWeek == table.repeatValues[l])
					{
						for (int m = 0; m < table.openTimes.Count; m++)
						{
							if (GamePlayer.Instance.serverTime.Hour < table.openTimes[m])
							{
								flag = true;
								break;
							}
						}
						if (flag)
						{
							break;
						}
					}
				}
				// The first open time is used unless today still has a later slot, in which case
				// that slot's hour is used.
				int num5 = table.openTimes[0];
				if (flag)
				{
					for (int n = 0; n < table.openTimes.Count; n++)
					{
						if (GamePlayer.Instance.serverTime.Hour < table.openTimes[n])
						{
							num5 = table.openTimes[n];
							break;
						}
					}
				}
				DateTime t2 = new DateTime(GamePlayer.Instance.serverTime.Year, GamePlayer.Instance.serverTime.Month, GamePlayer.Instance.serverTime.Day);
				// When no later weekday exists, num4 stays 0 and this date lands earlier in the
				// current week. Only its weekday name is printed, so the name is still the right
				// one. For example, Friday (5) with repeat days {1,3} steps back 4 days to Monday.
				t2 = t2.AddDays((double)(table.repeatValues[num4] - (int)GamePlayer.Instance.serverTime.DayOfWeek));
				// Weekday names use the ko-KR culture regardless of the device culture.
				result = string.Format("{0} {1}" + GameData.UITextRepository.Instance.GetText(11005) + GameData.UITextRepository.Instance.GetText(11003), 
					(!flag) ? t2.ToString("dddd", CultureInfo.GetCultureInfo("ko-KR")) : GamePlayer.Instance.serverTime.ToString("dddd", CultureInfo.GetCultureInfo("ko-KR")), 
					num5.ToString());
			}
			else if (table.repeatType == PVEAreaTable.eRepeatType.EveryDay)
			{
				// This takes the first open hour later than now. If none remains today, it falls
				// back to the first listed hour and prefixes UI text 11006.
				int num6 = table.openTimes[0];
				for (int num7 = 0; num7 < table.openTimes.Count; num7++)
				{
					if (GamePlayer.Instance.serverTime.Hour < table.openTimes[num7])
					{
						num6 = table.openTimes[num7];
						break;
					}
				}
				result = string.Format("{0}{1}" + GameData.UITextRepository.Instance.GetText(11005) + GameData.UITextRepository.Instance.GetText(11003), 
					(num6 > GamePlayer.Instance.serverTime.Hour) ? string.Empty : GameData.UITextRepository.Instance.GetText(11006), 
					num6.ToString());
			}
		}
		return result;
	}

	public bool IsAnySpecialAreaOpened()
	{
		// It builds id and table pairs for every area in the repository.
		List<KeyValuePair<int, PVEAreaTable>> areaTableListByType = GameData.PVEAreaRepository.Instance.Ids.Select(id => new KeyValuePair<int, PVEAreaTable>(id, GameData.PVEAreaRepository.Instance.Find(id))).ToList();
		if (areaTableListByType != null && areaTableListByType.Count > 0)
		{
			for (int i = 0; i < areaTableListByType.Count; i++)
			{
				// Only Jewel-type areas are checked here; when none is open, the event component
				// decides.
				if (areaTableListByType[i].Value.areaType == AreaType.Jewel)
				{
					if (this.IsSpecialAreaOpened(areaTableListByType[i].Value))
					{
						return true;
					}
				}
			}
		}
		return GamePlayer.Instance.EventComponent.IsAnyEventDungeonOpened(AreaType.None);
	}

	/// <summary>
	/// Each stage is worth 3 stars, so 5 stages give maxCount 15. Stages without a record add
	/// nothing to clearCount.
	/// </summary>
	public void GetAreaStars(int idArea, out int clearCount, out int maxCount)
	{
		clearCount = 0;
		maxCount = 0;
		List<int> categorizedIDFromPVEStageTableGroupByArea = PVEStageCSVRepository.Instance.GetStageIds(idArea);
		maxCount = categorizedIDFromPVEStageTableGroupByArea.Count * 3;
		foreach (int current in categorizedIDFromPVEStageTableGroupByArea)
		{
			if (this.cStageRecords.ContainsKey(current))
			{
				clearCount += this.cStageRecords[current].ClearStar;
			}
		}
	}

	/// <summary>
	/// This is true when the area's star total has reached some threshold whose reward is not
	/// marked received. For example, 12 stars with thresholds {5,10,15} and only 5 received is true
	/// because of 10.
	/// </summary>
	public bool HasAreaRewardToReceive(int areaId)
	{
		PVEAreaTable pVEAreaTable = GameData.PVEAreaRepository.Instance.Find(areaId);
		if (pVEAreaTable == null)
		{
			return false;
		}
		int num;
		int num2;
		this.GetAreaStars(areaId, out num, out num2);
		for (int i = 0; i < pVEAreaTable.rewardStars.Count; i++)
		{
			if (num >= pVEAreaTable.rewardStars[i])
			{
				if (!this.GotAreaReward(pVEAreaTable, pVEAreaTable.rewardStars[i]))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Without a matching entry, a reward counts as not received.
	/// </summary>
	public bool GotAreaReward(PVEAreaTable table, int stars)
	{
		if (table == null)
		{
			return false;
		}
		for (int i = 0; i < this.cAreaRewards.Count; i++)
		{
			GameData.AreaStar areaReward = this.cAreaRewards[i];
			if (areaReward.AreaId == table.AreaId)
			{
				if (areaReward.Star == stars)
				{
					// Only the exact value "Y" means received.
					return areaReward.isReceivedReward == "Y";
				}
			}
		}
		return false;
	}

	/// <summary>
	/// A null table counts as hidden. The openStart and openEnd instants themselves still count as
	/// visible.
	/// </summary>
	public bool IsAreaBlind(PVEAreaTable table)
	{
		return table == null || table.isBlind || GamePlayer.Instance.serverTime < table.openStart || GamePlayer.Instance.serverTime > table.openEnd;
	}

	public bool IsAreaBlind(int idArea)
	{
		PVEAreaTable pVEAreaTable = GameData.PVEAreaRepository.Instance.Find(idArea);
		return this.IsAreaBlind(pVEAreaTable);
	}

	/// <summary>
	/// Only limited stages that have a record are reset; ClearStar is kept, so the stage stays
	/// cleared.
	/// </summary>
	public void ResetStageCounts(int idStage)
	{
		PVEStageTable pVEStageTable = PVEStageCSVRepository.Instance.Find(idStage);
		if (pVEStageTable != null && pVEStageTable.maxPlayCount > 0 && this.cStageRecords.ContainsKey(idStage))
		{
			this.cStageRecords[idStage].PlayCount = 0;
			this.cStageRecords[idStage].ResetCount = 0;
		}
	}

	/// <summary>
	/// It resets every stage id in the table locally and sends nothing to the server.
	/// </summary>
	public void OnDayChanged()
	{
		foreach (int idStage in PVEStageCSVRepository.Instance.Ids)
		{
			this.ResetStageCounts(idStage);
		}
	}

	/// <summary>
	/// Each event running now on the area adds its own full reward, not a share of one. Two events with
	/// rate 1.5 on 100 gold give 300, and an event with rate 0 or less still adds the base 100.
	/// </summary>
	public int GetStageClearRewardGold(PVEStageTable stageTable)
	{
		if (stageTable == null)
		{
			return 0;
		}
		int num = 0;
		IEnumerable<KeyValuePair<int, ExploreAreaEvent>> eventOnArea = GamePlayer.Instance.EventComponent.GetEventOnAreaNow(stageTable.idArea);
		// Count enumerates the events once here and the foreach enumerates them again.
		if (Enumerable.Count<KeyValuePair<int, ExploreAreaEvent>>(eventOnArea) > 0)
		{
			foreach (KeyValuePair<int, ExploreAreaEvent> current in eventOnArea)
			{
				// Each event's share rounds up: a rate of 1.25 on 101 gold gives CeilToInt(126.25)
				// = 127.
				num += ((current.Value.GoldUpRate <= 0f) ? stageTable.clear_gold : Mathf.CeilToInt((float)stageTable.clear_gold * current.Value.GoldUpRate));
			}
		}
		else
		{
			num = stageTable.clear_gold;
		}
		return num;
	}

	/// <summary>
	/// Town experience follows the same per-event additive rule as gold: one event with rate 2 on
	/// 40 gives 80.
	/// </summary>
	public int GetStageClearRewardTownExp(PVEStageTable stageTable)
	{
		if (stageTable == null)
		{
			return 0;
		}
		int num = 0;
		IEnumerable<KeyValuePair<int, ExploreAreaEvent>> eventOnArea = GamePlayer.Instance.EventComponent.GetEventOnAreaNow(stageTable.idArea);
		if (Enumerable.Count<KeyValuePair<int, ExploreAreaEvent>>(eventOnArea) > 0)
		{
			foreach (KeyValuePair<int, ExploreAreaEvent> current in eventOnArea)
			{
				num += ((current.Value.TownXPUpRate <= 0f) ? stageTable.clear_exp : Mathf.CeilToInt((float)stageTable.clear_exp * current.Value.TownXPUpRate));
			}
		}
		else
		{
			num += stageTable.clear_exp;
		}
		return num;
	}

	/// <summary>
	/// The research-lab bonus applies after the event sum and rounds up. For example, 100 base with
	/// an event at 1.5 gives 150, then a bonus of 0.15 adds CeilToInt(22.5) = 23 for 173.
	/// </summary>
	public int GetStageClearRewardHeroExp(PVEStageTable stageTable)
	{
		if (stageTable == null)
		{
			return 0;
		}
		int num = 0;
		IEnumerable<KeyValuePair<int, ExploreAreaEvent>> eventOnArea = GamePlayer.Instance.EventComponent.GetEventOnAreaNow(stageTable.idArea);
		if (Enumerable.Count<KeyValuePair<int, ExploreAreaEvent>>(eventOnArea) > 0)
		{
			foreach (KeyValuePair<int, ExploreAreaEvent> current in eventOnArea)
			{
				num += ((current.Value.HeroXPUpRate <= 0f) ? stageTable.clear_hero_exp : Mathf.CeilToInt((float)stageTable.clear_hero_exp * current.Value.HeroXPUpRate));
			}
		}
		else
		{
			num += stageTable.clear_hero_exp;
		}
		float additionalHeroExpForStageClear = GamePlayer.Instance.ResearchLabComponent.GetAdditionalHeroExpForStageClear();
		if (additionalHeroExpForStageClear > 0f)
		{
			num += Mathf.CeilToInt((float)num * additionalHeroExpForStageClear);
		}
		return num;
	}

	/// <summary>
	/// This returns the highest stage id among recorded normal-area stages, so it depends on id
	/// order rather than play order; it returns 0 when none is recorded.
	/// </summary>
	public int GetLastClearedStageId()
	{
		int num = 0;
		foreach (KeyValuePair<int, StageRecord> current in this.cStageRecords)
		{
			PVEStageTable pVEStageTable = PVEStageCSVRepository.Instance.Find(current.Value.StageId);
			if (pVEStageTable != null)
			{
				PVEAreaTable pVEAreaTable = GameData.PVEAreaRepository.Instance.Find(pVEStageTable.idArea);
				if (pVEAreaTable != null && pVEAreaTable.isNormalArea)
				{
					if (current.Value.StageId > num)
					{
						num = current.Value.StageId;
					}
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Only areas marked normal are checked, and the first area with a pending reward ends the
	/// search.
	/// </summary>
	public bool HasNormalAreaRewardToReceive()
	{
		IEnumerable<PVEAreaTable> values = GameData.PVEAreaRepository.Instance.Tables;
		foreach (PVEAreaTable current in values)
		{
			if (current.isNormalArea)
			{
				if (this.HasAreaRewardToReceive(current))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// This follows the same threshold rule as the id overload, but takes the table directly.
	/// </summary>
	public bool HasAreaRewardToReceive(PVEAreaTable table)
	{
		if (table == null)
		{
			return false;
		}
		int num;
		int num2;
		this.GetAreaStars(table.AreaId, out num, out num2);
		foreach (int current in table.rewardStars)
		{
			if (num >= current)
			{
				if (!this.GotAreaReward(table, current))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// An unknown id passes a null table, which yields -1.
	/// </summary>
	public int GetExploreConsumeEnergy(int stageId)
	{
		PVEStageTable pVEStageTable = PVEStageCSVRepository.Instance.Find(stageId);
		return this.GetExploreConsumeEnergy(pVEStageTable);
	}

	/// <summary>
	/// The rates of events running now are summed and multiplied into the base cost, then
	/// truncated. Energy 10 with rates 0.5 and 0.3 costs 8. If no matching event is running now,
	/// the base cost stands.
	/// </summary>
	public int GetExploreConsumeEnergy(PVEStageTable stageTable)
	{
		if (stageTable != null)
		{
			// Events with no positive EnergyDownRate are left out before counting.
			IEnumerable<KeyValuePair<int, ExploreAreaEvent>> source = from pair in GamePlayer.Instance.EventComponent.GetEventOnAreaNow(stageTable.idArea)
			where pair.Value.EnergyDownRate > 0f
			select pair;
			if (Enumerable.Count<KeyValuePair<int, ExploreAreaEvent>>(source) > 0)
			{
				float num = 0f;
				using (IEnumerator<KeyValuePair<int, ExploreAreaEvent>> enumerator = source.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<int, ExploreAreaEvent> current = enumerator.Current;
						// Events are filtered again by IsEventOnNow. If every listed event fails
						// it, the sum stays 0 and the cost comes out 0 rather than the base cost.
						if (GamePlayer.Instance.EventComponent.IsEventOnNow(current.Key))
						{
							num += current.Value.EnergyDownRate;
						}
					}
				}
				// The summed rate is a multiplier, not a discount, so a single rate of 0.5 on 10
				// costs 5, and rates summing above 1 raise the cost.
				return (int)((float)stageTable.consume_energy * num);
			}
			return stageTable.consume_energy;
		}
		// -1 marks a null stage table, distinct from any real cost.
		return -1;
	}
}
