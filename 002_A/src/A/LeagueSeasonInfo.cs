/*
 * Holds season standing data, ranker entries and hero slot records, plus arena types in a second
 * namespace. HeroSlotInfo pairs a slot number with hero data and a dictionary of rune slots;
 * ArenaHEROLIST extends it with a blind flag whose string and bool forms are kept together by one
 * setter. ArenaInfo stores timestamps as ints and, each time one is set, converts it with
 * TimeService.UnixTimeStampToServerTime into a matching public DateTime field, so the DateTime is
 * only as current as the last int assignment.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Services;
using UnityEngine;

#pragma warning disable 413


namespace A
{
	public class LeagueSeasonInfo
	{
		#region Property
		private string season;
		private int leagueGrade;
		private int ranking;
		private int seasonMaxPower;

		public LeagueSeasonInfo()
		{
		}

		public string Season {
			get {
				return season;
			}
			set {
				season = value;
			}
		}

		public int LeagueGrade {
			get {
				return leagueGrade;
			}
			set {
				leagueGrade = value;
			}
		}

		public int Ranking {
			get {
				return ranking;
			}
			set {
				ranking = value;
			}
		}

		public int SeasonMaxPower {
			get {
				return seasonMaxPower;
			}
			set {
				seasonMaxPower = value;
			}
		}

		#endregion
	}

	public class RankerInfo
	{
		#region Property
		/// <summary>
		/// The ranker entry is keyed by an unsigned 64-bit value, unlike the int AccountNo on
		/// ArenaUserInfo.
		/// </summary>
		private ulong npsn;
		private string userName;
		private int rank;
		private int thumbnailHeroId;
		private int lastConnect;
		private string profileImageUrl;

		public RankerInfo()
		{
		}

		public ulong NPSN {
			get {
				return npsn;
			}
			set {
				npsn = value;
			}
		}

		public string UserName {
			get {
				return userName;
			}
			set {
				userName = value;
			}
		}

		public int Rank {
			get {
				return rank;
			}
			set {
				rank = value;
			}
		}

		public int ThumbnailHeroId {
			get {
				return thumbnailHeroId;
			}
			set {
				thumbnailHeroId = value;
			}
		}

		public int LastConnect {
			get {
				return lastConnect;
			}
			set {
				lastConnect = value;
			}
		}

		public string ProfileImageURL {
			get {
				return profileImageUrl;
			}
			set {
				profileImageUrl = value;
			}
		}

		#endregion
	}

	public class HeroSlotInfo
	{
		#region Property
		private int slot;
		private GameData.HeroData heroData;
		private Dictionary<int, A.RuneSlotInfo> runeData;

		public HeroSlotInfo()
		{
		}

		public int Slot {
			get {
				return slot;
			}
			set {
				slot = value;
			}
		}

		public GameData.HeroData HeroData {
			get {
				return heroData;
			}
			set {
				heroData = value;
			}
		}

		public Dictionary<int, A.RuneSlotInfo> RuneData {
			get {
				return runeData;
			}
			set {
				runeData = value;
			}
		}

		#endregion
	}
}

namespace Assets.GameClient.Script.Network.Handlers
{
	using HeroSlotInfo = A.HeroSlotInfo;

	public class ArenaHEROLIST : HeroSlotInfo
	{
		private string isBlind;

		public ArenaHEROLIST()
		{
		}

		public string IsBlind
		{
			get { return isBlind; }
			set
			{
				isBlind = value;
				// Only the exact string "Y" yields true; "y", "N" or null all yield false. The
				// link runs one way, so assigning IsSlotBlind directly leaves IsBlind unchanged.
				IsSlotBlind = (value == "Y");
			}
		}

		public bool IsSlotBlind { get; set; }
	}

	public class ArenaInfo
	{
		/// <summary>
		/// These public fields are written by the int setters below but can also be assigned
		/// directly; before any setter runs they hold default(DateTime).
		/// </summary>
		public DateTime BattleCoolDateTime;
		public DateTime LastBattleDateTime;
		public DateTime StreakCoolTimeDateTime;

		public ArenaInfo()
		{
		}

		public int ArenaRank { get; set; }

		public int ArenaMedal { get; set; }

		public int BattleCoolTime
		{
			get { return battleCoolTime; }
			set
			{
				battleCoolTime = value;
				BattleCoolDateTime = TimeService.UnixTimeStampToServerTime(value);
			}
		}

		/// <summary>
		/// Private auto-property used as the backing store; reading it does not touch the DateTime
		/// field.
		/// </summary>
		private int battleCoolTime { get; set; }

		public int LastBattleTime
		{
			get { return lastBattleTime; }
			set
			{
				lastBattleTime = value;
				LastBattleDateTime = TimeService.UnixTimeStampToServerTime(value);
			}
		}

		private int lastBattleTime { get; set; }

		public int StreakWin { get; set; }

		public int NextStreakWinMedal { get; set; }

		public int StreakCoolTime
		{
			get { return streakCoolTime; }
			set
			{
				streakCoolTime = value;
				StreakCoolTimeDateTime = TimeService.UnixTimeStampToServerTime(value);
			}
		}

		private int streakCoolTime { get; set; }
	}
}
