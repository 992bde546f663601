/*
 * Describes a league reward slot by day, hour and set index, its gold amount, a received flag kept
 * as a string, and an optional bonus breakdown. LeagueRewardBonusInfo stores battle statistics
 * alongside gold rates and a bonus total but performs no arithmetic: GoldSumRate and
 * BonusGoldTotal hold whatever was assigned, not sums computed from GoldRateInfo.
 */
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 413


namespace A
{
	public class LeagueRewardInfo
	{
		#region Property
		private int day;
		private int hour;
		/// <summary>
		/// Exposed as Set; the same day, hour and set trio appears in LeagueScheduleInfo, but the
		/// two classes share no base type.
		/// </summary>
		private int setIndex;
		private int rewardGold;

		private string receivedReward;
		private LeagueRewardBonusInfo leagueRewardBonus;

		public LeagueRewardInfo()
		{
		}

		public int Day {
			get {
				return day;
			}
			set {
				day = value;
			}
		}

		public int Hour {
			get {
				return hour;
			}
			set {
				hour = value;
			}
		}

		public int Set {
			get {
				return setIndex;
			}
			set {
				setIndex = value;
			}
		}

		public int RewardGold {
			get {
				return rewardGold;
			}
			set {
				rewardGold = value;
			}
		}

		/// <summary>
		/// Lowercase property over a string flag; nothing here converts it to a bool.
		/// </summary>
		public string isReceivedReward {
			get {
				return receivedReward;
			}
			set {
				receivedReward = value;
			}
		}

		public LeagueRewardBonusInfo LeagueRewardBonus {
			get {
				return leagueRewardBonus;
			}
			set {
				leagueRewardBonus = value;
			}
		}

		#endregion
	}

	public class LeagueRewardBonusInfo
	{
		#region Property
		private int result;
		private int playTime;
		private int liveHero;
		private int rivalLiveHero;
		private int killHero;
		private int heroMaxKill;

		private int useCard;
		private int useCount;

		/// <summary>
		/// TeamPower is kept as a string while the other counts are ints.
		/// </summary>
		private string teamPower;
		private float goldSumRate;
		/// <summary>
		/// Maps int keys to float rates; the dictionary is not created here and the getter returns
		/// it directly, so an unassigned value reads as null.
		/// </summary>
		private Dictionary<int, float> goldRateInfo;

		private int bonusGoldTotal;

		public LeagueRewardBonusInfo()
		{
		}

		public int Result {
			get {
				return result;
			}
			set {
				result = value;
			}
		}

		public int PlayTime {
			get {
				return playTime;
			}
			set {
				playTime = value;
			}
		}

		public int LiveHero {
			get {
				return liveHero;
			}
			set {
				liveHero = value;
			}
		}

		public int RivalLiveHero {
			get {
				return rivalLiveHero;
			}
			set {
				rivalLiveHero = value;
			}
		}

		public int KillHero {
			get {
				return killHero;
			}
			set {
				killHero = value;
			}
		}

		public int HeroMaxKill {
			get {
				return heroMaxKill;
			}
			set {
				heroMaxKill = value;
			}
		}

		public int UseCard {
			get {
				return useCard;
			}
			set {
				useCard = value;
			}
		}

		public int UseCount {
			get {
				return useCount;
			}
			set {
				useCount = value;
			}
		}

		public string TeamPower {
			get {
				return teamPower;
			}
			set {
				teamPower = value;
			}
		}

		public float GoldSumRate {
			get {
				return goldSumRate;
			}
			set {
				goldSumRate = value;
			}
		}

		public Dictionary<int, float> GoldRateInfo {
			get {
				return goldRateInfo;
			}
			set {
				goldRateInfo = value;
			}
		}

		public int BonusGoldTotal {
			get {
				return bonusGoldTotal;
			}
			set {
				bonusGoldTotal = value;
			}
		}

		#endregion
	}
}
