/*
 * Caches the player's conquest entries keyed by index, derives their times and success rates from
 * server data and the conquest table, and picks heroes for them. SyncConquestInfo replaces the
 * whole cache, while UpdateConquestInfoOnSend, ConquestFinish and RemoveConquest change single
 * entries. HeroesInConquest is a flattened list of the hero indices found in the entries. The
 * sync, send-update and remove paths rebuild it, and the hero-availability checks read it. Success
 * ratios compare summed hero power with the table's enemy power. A separate list of friend indices
 * counts as valid only on the server day it was set.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using A;

public class GamePlayerConquest {

	/// <summary>
	/// Null until the first sync and after Clear; readers treat null as holding no heroes.
	/// </summary>
	IEnumerable<int> HeroesInConquest = null;
	Dictionary<int, ConquestInfo> ConquestDictionary = new Dictionary<int, ConquestInfo>();
	/// <summary>
	/// The team-to-enemy power ratio is scaled by this, so a team twice as strong as the enemy
	/// reaches the maximum success of 1.
	/// </summary>
	float ToWinPercentConstant = 0.5f;
	/// <summary>
	/// Lower and upper clamp bounds for a computed success ratio.
	/// </summary>
	float MinSuccessRatio = 0.05f;
	float MaxSuccessRatio = 1f;
	/// <summary>
	/// Power multiplier for heroes whose type is listed in the conquest table's WeakHeroes.
	/// </summary>
	public static float WeaknessAdvantageRatio = 2.5f;

	/// <summary>
	/// Server time of the last SetAvailableFriendList call. Clear resets it to the Unix epoch, so
	/// TryGetFriendList refuses the list until it is set again.
	/// </summary>
	DateTime LastFriendUpdate;
	List<int> AvailableFriendList = new List<int>();

	public void Clear() {
		HeroesInConquest = null;
		ConquestDictionary.Clear();
		AvailableFriendList.Clear();
		LastFriendUpdate = TimeService.UnixEpoch;
	}

	/// <summary>
	/// Clear runs first, so a null list leaves the cache empty. Null raw entries are skipped. Each
	/// Idx must appear once, because Dictionary.Add throws on a repeated key.
	/// </summary>
	public void SyncConquestInfo(List<A.ConquestInfo> list) {
		Clear();
		if (list == null) return;

		for (int i = 0; i < list.Count; i++) {
			ConquestInfo info = ConvertRawToInfo(list[i]);
			if (list[i] != null && info != null) {
				ConquestDictionary.Add(list[i].Idx, info);
			}
		}
		HeroesInConquest = GetHeroIdxOnConquest();
	}

	/// <summary>
	/// Only an entry already in the cache is updated; an unknown Idx or null raw data changes
	/// nothing but the hero-list rebuild. IsRun and IsStarted are forced true whatever the raw
	/// IsRun text says.
	/// </summary>
	public void UpdateConquestInfoOnSend(A.ConquestInfo rawInfo) {
		ConquestInfo updateInfo = ConvertRawToInfo(rawInfo);
		if (updateInfo != null) {
			if (ConquestDictionary.ContainsKey(rawInfo.Idx)) {
				ConquestDictionary[rawInfo.Idx].IsRun = true;
				ConquestDictionary[rawInfo.Idx].IsStarted = true;
				ConquestDictionary[rawInfo.Idx].SuccessRate = updateInfo.SuccessRate;
				ConquestDictionary[rawInfo.Idx].StartTime = updateInfo.StartTime;
				ConquestDictionary[rawInfo.Idx].EndTime = updateInfo.EndTime;
				ConquestDictionary[rawInfo.Idx].Heroes = updateInfo.Heroes;
				ConquestDictionary[rawInfo.Idx].InviteCount = updateInfo.InviteCount;
			}
		}
		HeroesInConquest = GetHeroIdxOnConquest();
	}

	/// <summary>
	/// Flags arrive as text compared with "Y", and the success rate arrives as a percentage, e.g.
	/// 75 becomes 0.75. A missing Result means neither success nor reward received. An entry counts
	/// as started when it is running or has a result.
	/// </summary>
	ConquestInfo ConvertRawToInfo(A.ConquestInfo rawInfo) {
		if (rawInfo == null) return null;
		ConquestInfo info = new ConquestInfo();
		info.ConquestId = rawInfo.ConquestId;
		info.InviteCount = rawInfo.InviteCount;
		info.IsRun = (rawInfo.IsRun == "Y");
		info.StartTime = TimeService.UnixTimeStampToServerTime(rawInfo.StartTime);
		info.EndTime = GetEndTime(info.StartTime, rawInfo.ConquestId, rawInfo.InviteCount);
		info.CreateTime = TimeService.UnixTimeStampToServerTime(rawInfo.CreateTime);
		info.OpenEndTime = GetOpenEndTime(info.CreateTime, rawInfo.ConquestId);
		info.SuccessRate = rawInfo.SuccessRate / 100f;
		info.Heroes = rawInfo.Hero;
		info.IsSuccess = (rawInfo.Result == null) ? false : (rawInfo.Result.IsSuccess == "Y");
		info.IsReceivedReward = (rawInfo.Result == null) ? false : (rawInfo.Result.IsReceivedReward == "Y");
		info.IsStarted = info.IsRun || rawInfo.Result != null;

		return info;
	}

	/// <summary>
	/// Normal reopen adds OpenTimeInMinute to the creation time. Daily counts from midnight of the
	/// creation date, so a conquest created at 15:30 with 1440 minutes closes at the next midnight.
	/// With no table row or another reopen type, the creation time itself is returned.
	/// </summary>
	DateTime GetOpenEndTime(DateTime createTime, int conquestId) {
		DateTime endTime = createTime;

		ConquestTable table;
		if (Assets.GameClient.Script.Data.DataRepository.ConquestRepository.Instance.TryGetValue(conquestId, out table)) {
			switch (table.ReopenType) {
			case ConquestReopenType.Normal:
				endTime = endTime.AddMinutes(table.OpenTimeInMinute);
				break;
			case ConquestReopenType.Daily:
				endTime = new DateTime(createTime.Year, createTime.Month, createTime.Day);
				endTime = endTime.AddMinutes(table.OpenTimeInMinute);
				break;
			}
		}

		return endTime;
	}
	/// <summary>
	/// The end is the start plus the play time in minutes, minus one hour per invite. A 480-minute
	/// conquest started at 12:00 with 2 invites ends at 18:00. Without a table row the end equals
	/// the start.
	/// </summary>
	DateTime GetEndTime(DateTime startTime, int conquestId, int inviteCount) {
		DateTime endTime = startTime;

		ConquestTable table;
		if(Assets.GameClient.Script.Data.DataRepository.ConquestRepository.Instance.TryGetValue(conquestId, out table)) {
			endTime = endTime.AddMinutes(table.PlayTime);
			endTime = endTime.AddHours(-inviteCount);
		}

		return endTime;
	}

	/// <summary>
	/// Concatenates the hero lists of all entries; a hero index that appears in two entries appears
	/// twice.
	/// </summary>
	IEnumerable<int> GetHeroIdxOnConquest() {
		List<int> conquestIdx = ConquestDictionary.Keys.ToList();
		List<int> heroIdx = new List<int>();

		for (int i = 0; i < conquestIdx.Count; i++) {
			if(ConquestDictionary[conquestIdx[i]].Heroes != null) {
				for (int j = 0; j < ConquestDictionary[conquestIdx[i]].Heroes.Count; j++) {
					heroIdx.Add(ConquestDictionary[conquestIdx[i]].Heroes[j]);
				}
			}
		}

		return heroIdx;
	}

	public bool IsHeroOnConquest(int heroIndex) {
		if (HeroesInConquest == null) return false;
		if (HeroesInConquest.Count() < 1) return false;
		return HeroesInConquest.Contains(heroIndex);
	}

	public bool IsAnyConquestCompleted() {
		foreach (ConquestInfo info in ConquestDictionary.Values) {
			if (info.IsEnded()) return true;
		}
		return false;
	}

	public bool IsAnyConquestToSend() {
		foreach (ConquestInfo info in ConquestDictionary.Values) {
			if (info.IsStarted == false) return true;
		}
		return false;
	}

	public ConquestInfo GetConquestInfo(int conquestIdx) {
		if (ConquestDictionary.ContainsKey(conquestIdx)) {
			return ConquestDictionary[conquestIdx];
		}

		return null;
	}

	public List<KeyValuePair<int, ConquestInfo>> GetConquestList(bool bPowerAscending) {
		var candidates = ConquestDictionary.ToList();
		return SortConquestList(candidates, bPowerAscending);
	}

	/// <summary>
	/// Only running entries whose end is still in the future count. Returns false with a default
	/// DateTime when none qualify; otherwise gives the earliest such end.
	/// </summary>
	public bool GetNearestFinishTime(out DateTime nearestTime) {
		nearestTime = new DateTime();
		bool bFound = false;

		foreach (var pair in ConquestDictionary) {
			if (pair.Value.IsRun && pair.Value.EndTime > GamePlayer.Instance.serverTime) {
				if (bFound == false || pair.Value.EndTime < nearestTime) {
					DebugTools.Log("conquest time = " + pair.Value.EndTime.ToString());
					bFound = true;
					nearestTime = pair.Value.EndTime;
				}
			}
		}

		return bFound;
	}
		
	public bool TryGetValue(int conquestIdx, out ConquestInfo info) {
		return ConquestDictionary.TryGetValue(conquestIdx, out info);
	}

	public ConquestInfo Find(int conquestIdx) {
		ConquestInfo info;
		TryGetValue(conquestIdx, out info);
		return info;
	}

	/// <summary>
	/// Stops the entry and moves its end to the current server time. The hero list is not rebuilt
	/// here, so its heroes stay counted until RemoveConquest or the next sync.
	/// </summary>
	public void ConquestFinish(int conquestIdx) {
		ConquestInfo info;
		if(TryGetValue(conquestIdx, out info)) {
			info.IsRun = false;
			info.EndTime = GamePlayer.Instance.serverTime;
		}
	}


	#region Conquest Power Calculation

	public float CalculateConquestSuccessRatio(int conquestId, List<int> heroIndexList) {
		ConquestTable table;
		if(Assets.GameClient.Script.Data.DataRepository.ConquestRepository.Instance.TryGetValue(conquestId, out table)) {
			return CalculateConquestSuccessRatio(table, heroIndexList);
		} else return 0f;
	}
	/// <summary>
	/// A missing table or a null or empty hero list yields 0 rather than the 0.05 floor; otherwise
	/// the listed heroes' battle powers are summed.
	/// </summary>
	public float CalculateConquestSuccessRatio(ConquestTable conquestTable, List<int> heroIndexList) {
		if (conquestTable == null) return 0f;
		if (heroIndexList == null) return 0f;
		if (heroIndexList.Count < 1) return 0f;

		float teamBattlePower = 0f;
		for (int i = 0; i < heroIndexList.Count; i++) {
			teamBattlePower += GetHeroConquestBattlePower(heroIndexList[i], conquestTable);
		}

		return CalculateConquestSuccessRatio(conquestTable.EnemyBattlepower, teamBattlePower);
	}
	/// <summary>
	/// Example: team 300 against enemy 400 gives 300/400×0.5 = 0.375. Team 10 gives 0.0125, which
	/// is raised to 0.05; team 2000 gives 2.5, which is capped at 1. Enemy power below 1 is treated
	/// as 1, so zero never divides.
	/// </summary>
	public float CalculateConquestSuccessRatio(float EnemyBattlePower, float teamBattlePower) {
		return Math.Min(Math.Max(teamBattlePower / Math.Max(1, EnemyBattlePower) * ToWinPercentConstant, MinSuccessRatio), MaxSuccessRatio);
	}

	#endregion

	#region Hero Available List For Conquest
	public List<int> GetConquestJoinableHeroIndexList() {
		ICollection<int> heroIndexList = GamePlayer.Instance.HeroesComponent.HeroIndexList;
		List<int> conquestAvailableHeroList = new List<int>();

		foreach (int heroIndex in heroIndexList) {
			if (CanHeroJoinConquest(heroIndex)) {
				conquestAvailableHeroList.Add(heroIndex);
			} else continue;
		}

		return conquestAvailableHeroList;
	}

	/// <summary>
	/// A hero is refused when TeamComponent.IsHeroCanJoinConquest returns true for it, or when it
	/// is already in HeroesInConquest.
	/// </summary>
	public bool CanHeroJoinConquest(int heroIndex) {
		// 파견중인가?
		if (GamePlayer.Instance.TeamComponent.IsHeroCanJoinConquest(heroIndex)) {
			return false;
		}

		// 원정중인가?
		if (HeroesInConquest != null && HeroesInConquest.Contains(heroIndex)) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// An entry counts while it is started and IsEnded still reports false.
	/// </summary>
	public bool IsAnyConquestPlaying() {
		return ConquestDictionary.Where(x => (x.Value.IsStarted && x.Value.IsEnded() == false)).Count() > 0;
	}

	public void RemoveConquest(int conquestIdx) {
		ConquestDictionary.Remove(conquestIdx);
		HeroesInConquest = GetHeroIdxOnConquest();
	}

	/// <summary>
	/// Returns null when the table is null or no hero is free; otherwise returns a list of up to
	/// MaxHeroCount heroes.
	/// </summary>
	public List<int> GetAutoConquestHeroList(ConquestTable conquestTable) {
		if (conquestTable == null) return null;

		List<int> conquestAvailableHeroList = GetConquestJoinableHeroIndexList();
		if (conquestAvailableHeroList == null || conquestAvailableHeroList.Count < 1) return null;

		// The team power that reaches the ratio of 1 before clamping: with the 0.5 constant, twice
		// the enemy power.
		float targetPower = conquestTable.EnemyBattlepower / ToWinPercentConstant;

		var availableHeroBattlePowerList = new List<KeyValuePair<int, float>>();
		for (int i = 0; i < conquestAvailableHeroList.Count; i++) {
			int heroIndex = conquestAvailableHeroList[i];
			float battlePower = GetHeroConquestBattlePower(conquestAvailableHeroList[i], conquestTable);
			availableHeroBattlePowerList.Add(new KeyValuePair<int, float>(heroIndex, battlePower));
		}


		availableHeroBattlePowerList = SortHeroListByBattlePower(availableHeroBattlePowerList);


		List<int> heroIdxForConquest = new List<int>();
		float TeamBattlePower = 0;
		// Each round either closes the gap with one hero and stops, or adds the strongest
		// remaining hero. Example: enemy 500 gives target 1000, with powers 700, 400, 350, 100 and
		// MaxHeroCount 3. Round one needs 1000; 700 falls short, so it is taken. Round two needs
		// 300; 400 covers it, so the weakest hero that still covers it, 350, is taken and the loop
		// ends.
		for (int i = 0; i < conquestTable.MaxHeroCount; i++) {
			float requiredPower = targetPower - TeamBattlePower;
			if (requiredPower <= 0) break;

			var max = availableHeroBattlePowerList.FirstOrDefault();
			// FirstOrDefault yields the default pair on an empty list, and comparing with that
			// pair detects the empty case.
			if (max.Equals(default(KeyValuePair<int, float>)) == false) {
				var firstValue = availableHeroBattlePowerList.First();
				if (firstValue.Value >= requiredPower) {
					// In the descending list, the last pair that meets the need is the weakest
					// sufficient hero, which keeps stronger heroes free.
					var justPick = availableHeroBattlePowerList.Last(pair => pair.Value >= requiredPower);
					heroIdxForConquest.Add(justPick.Key);
					availableHeroBattlePowerList.Remove(justPick);
					break;
				}
			}

			var heroInfo = availableHeroBattlePowerList.FirstOrDefault();
			if (heroInfo.Equals(default(KeyValuePair<int, float>)) == false) {
				heroIdxForConquest.Add(heroInfo.Key);
				TeamBattlePower += heroInfo.Value;
				availableHeroBattlePowerList.Remove(heroInfo);
			}
		}

		return heroIdxForConquest;
	}

	/// <summary>
	/// Example: TotalPower 400, a grade ratio of 1.2 and a type in WeakHeroes give 400 × 2.5 × 1.2
	/// = 1200. A hero that GetBattleHero does not return contributes 0.
	/// </summary>
	float GetHeroConquestBattlePower(int heroIndex, ConquestTable conquestTable) {
		Battle.Hero2 battleHero = GamePlayer.Instance.HeroesComponent.GetBattleHero(heroIndex);
		if(battleHero != null) {
			Battle.Hero2 net = battleHero;
			if(net != null) {
				var t = HeroGradeTable.Instance.GetConquestPowerRatio(battleHero.Grade);
				if (conquestTable.WeakHeroes.Contains(battleHero.HeroType)) {
					return net.TotalPower * GamePlayerConquest.WeaknessAdvantageRatio * t;
				} else {
					return net.TotalPower * t;
				}
			}
		}
		return 0f;
	}

	#endregion

	#region Sorting

	List<KeyValuePair<int, float>> SortHeroListByBattlePower(List<KeyValuePair<int, float>> prevList) {
		prevList.Sort(delegate (KeyValuePair<int, float> first, KeyValuePair<int, float> next) {
			return CompareHeroBattlePower(first, next);
		});
		return prevList;
	}

	/// <summary>
	/// The arguments are reversed, so sorting with this is descending by power.
	/// </summary>
	int CompareHeroBattlePower(KeyValuePair<int, float> first, KeyValuePair<int, float> next) {
		return next.Value.CompareTo(first.Value);
	}

	/// <summary>
	/// Entries ready to receive sort before entries that are not.
	/// </summary>
	int CompareIsReadyToReceive(KeyValuePair<int, ConquestInfo> first, KeyValuePair<int, ConquestInfo> next) {
		bool bFirstIsReady = first.Value.IsReadyToReceive();
		bool bNextIsReady = next.Value.IsReadyToReceive();
		if (bFirstIsReady == bNextIsReady) return 0;
		else if (bFirstIsReady == false) return 1;
		else return -1;
	}

	/// <summary>
	/// Entries with no table row sort before entries with one, whichever direction is chosen,
	/// because only the power comparison is multiplied by the direction.
	/// </summary>
	int CompareEnemyBattlePower(KeyValuePair<int, ConquestInfo> first, KeyValuePair<int, ConquestInfo> next, bool bPowerAscending) {
		ConquestTable firstTable = Assets.GameClient.Script.Data.DataRepository.ConquestRepository.Instance.Find(first.Value.ConquestId);
		ConquestTable nextTable = Assets.GameClient.Script.Data.DataRepository.ConquestRepository.Instance.Find(next.Value.ConquestId);
		if (firstTable == null && nextTable == null) return 0;
		else if (firstTable == null) return -1;
		else if (nextTable == null) return 1;
		else {
			int compResult = firstTable.EnemyBattlepower.CompareTo(nextTable.EnemyBattlepower);
			int reverse = (bPowerAscending) ? 1 : -1; // 1 = 낮은 순으로 정렬, -1 = 높은 순으로 정렬

			return compResult * reverse;
		}
	}

	/// <summary>
	/// Entries that are not running sort before running ones.
	/// </summary>
	int CompareIsConquesting(KeyValuePair<int, ConquestInfo> first, KeyValuePair<int, ConquestInfo> next) {
		if (first.Value.IsRun == next.Value.IsRun) return 0;
		else if (first.Value.IsRun == true) return 1;
		else return -1;
	}

	/// <summary>
	/// Sorts in place and returns the same list: ready-to-receive first, then not-running before
	/// running, then by enemy power. List.Sort is unstable, so ties may come out in any order.
	/// </summary>
	List<KeyValuePair<int, ConquestInfo>> SortConquestList(List<KeyValuePair<int, ConquestInfo>> candidates, bool bPowerAscending) {
		candidates.Sort(delegate (KeyValuePair<int, ConquestInfo> first, KeyValuePair<int, ConquestInfo> next) {
			int ret = CompareIsReadyToReceive(first, next);
			if (ret != 0) return ret; // 수령 가능

			ret = CompareIsConquesting(first, next);
			if (ret != 0) return ret; // 원정 중임

			return CompareEnemyBattlePower(first, next, bPowerAscending); // 적 전투력
		});

		return candidates;
	}
	#endregion


	/// <summary>
	/// Sorts the caller's list in place by friend rank, then by league grade, and keeps that same
	/// instance, so later changes the caller makes show here too. A null list empties the cache
	/// instead. Either way the update time is stamped.
	/// </summary>
	public void SetAvailableFriendList(List<int> friendList) {
		if (friendList != null) {
			friendList.Sort((int first, int second) => {
				FriendInfo firstFriend, secondFriend;
				GamePlayer.Instance.FriendComponent.TryGetMyFriendInfo(first, out firstFriend);
				GamePlayer.Instance.FriendComponent.TryGetMyFriendInfo(second, out secondFriend);

				int rankResult = SortingService.CompareFriendRank(firstFriend, secondFriend);
				if (rankResult != 0) return rankResult;
				return SortingService.CompareFriendLeagueGrade(firstFriend, secondFriend);
			});

			AvailableFriendList = friendList;
		}
		else {
			AvailableFriendList.Clear();
		}

		LastFriendUpdate = GamePlayer.Instance.serverTime;
	}

	/// <summary>
	/// The cached list is served only on the server date it was set; on a later date, or after
	/// Clear, this gives false and a null list.
	/// </summary>
	public bool TryGetFriendList(out List<int> friendList) {
		if(LastFriendUpdate.Date != GamePlayer.Instance.serverTime.Date) {
			friendList = null;
			return false;
		}

		friendList = AvailableFriendList;
		return true;
	}

	public void RemoveAvailableFriends(List<int> list) {
		foreach (int index in list) {
			AvailableFriendList.Remove(index);
		}
	}
}
