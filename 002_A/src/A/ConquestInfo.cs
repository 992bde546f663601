/*
 * Groups data records for conquest runs, their results and rewards, team match-ups, and a raid
 * start time. ConquestInfo can point to a ConquestResult, TeamMatchInfo pairs two TeamInfo objects
 * that each list HeroSlotInfo entries, and LeagueRaidInfo derives a DateTime from its stored
 * timestamp. Yes/no-style values such as IsRun, IsSuccess, IsReceivedReward and Success are kept
 * as strings and nothing here turns them into booleans, so callers compare the text themselves.
 * Times are plain ints, and no constructor creates the lists.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Services;
using UnityEngine;



namespace A
{
	public class ConquestInfo
	{
		#region Property
		private int idx;
		private int conquestId;
		private int inviteCount;
		private string isRun;
		private int playTime;
		private int startTime;
		private int createTime;
		private int successRate;
		/// <summary>
		/// Exposed through the singular-named Hero property; the getter returns this same list, so
		/// a caller that modifies it changes this object's state.
		/// </summary>
		private List<int> heroes;
		private ConquestResult result;

		public ConquestInfo()
		{
		}

		public int Idx {
			get {
				return idx;
			}
			set {
				idx = value;
			}
		}

		public int ConquestId {
			get {
				return conquestId;
			}
			set {
				conquestId = value;
			}
		}

		public int InviteCount {
			get {
				return inviteCount;
			}
			set {
				inviteCount = value;
			}
		}

		public string IsRun {
			get {
				return isRun;
			}
			set {
				isRun = value;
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

		public int StartTime {
			get {
				return startTime;
			}
			set {
				startTime = value;
			}
		}

		public int CreateTime {
			get {
				return createTime;
			}
			set {
				createTime = value;
			}
		}

		public int SuccessRate {
			get {
				return successRate;
			}
			set {
				successRate = value;
			}
		}

		public List<int> Hero {
			get {
				return heroes;
			}
			set {
				heroes = value;
			}
		}

		public ConquestResult Result {
			get {
				return result;
			}
			set {
				result = value;
			}
		}

		#endregion
	}

	public class ConquestResult
	{
		#region Property
		private string isSuccess;
		private string isReceivedReward;

		public ConquestResult()
		{
		}

		public string IsSuccess {
			get {
				return isSuccess;
			}
			set {
				isSuccess = value;
			}
		}

		public string IsReceivedReward {
			get {
				return isReceivedReward;
			}
			set {
				isReceivedReward = value;
			}
		}

		#endregion
	}

	public class ConquestRewardResult
	{
		#region Property
		private int idx;
		private string success;
		private List<CommonObjectInfo> reward;
		private List<GameData.HeroData> rewardHeroXp;

		public ConquestRewardResult()
		{
		}

		public int Idx {
			get {
				return idx;
			}
			set {
				idx = value;
			}
		}

		public string Success {
			get {
				return success;
			}
			set {
				success = value;
			}
		}

		public List<CommonObjectInfo> Reward {
			get {
				return reward;
			}
			set {
				reward = value;
			}
		}

		public List<GameData.HeroData> RewardHeroXP {
			get {
				return rewardHeroXp;
			}
			set {
				rewardHeroXp = value;
			}
		}

		#endregion
	}

	public class TeamMatchInfo
	{
		#region Property
		private TeamInfo userTeam;
		private TeamInfo npcTeam;

		public TeamMatchInfo()
		{
		}

		public TeamInfo UserTeam {
			get {
				return userTeam;
			}
			set {
				userTeam = value;
			}
		}

		public TeamInfo NPCTeam {
			get {
				return npcTeam;
			}
			set {
				npcTeam = value;
			}
		}

		#endregion
	}

	public class TeamInfo
	{
		/// <summary>
		/// TeamInfo carries both an account number and an NPC number, so one type serves both sides
		/// of a TeamMatchInfo; nothing here requires that only one of them is set.
		/// </summary>
		private int accountNo;
		private int npcNo;
		private int formationId;
		/// <summary>
		/// The three formation buff values are stored independently of FormationId; this class
		/// neither looks them up nor checks them against it.
		/// </summary>
		private int formationBuffFront;
		private int formationBuffRear;
		private int formationBuffCommon;
		private List<HeroSlotInfo> heroList;

		public TeamInfo()
		{
		}

		public int ACCOUNT_NO {
			get {
				return accountNo;
			}
			set {
				accountNo = value;
			}
		}

		public int NPC_NO {
			get {
				return npcNo;
			}
			set {
				npcNo = value;
			}
		}

		public int FormationId {
			get {
				return formationId;
			}
			set {
				formationId = value;
			}
		}

		public int FormationBuffFront {
			get {
				return formationBuffFront;
			}
			set {
				formationBuffFront = value;
			}
		}

		public int FormationBuffRear {
			get {
				return formationBuffRear;
			}
			set {
				formationBuffRear = value;
			}
		}

		public int FormationBuffCommon {
			get {
				return formationBuffCommon;
			}
			set {
				formationBuffCommon = value;
			}
		}

		public List<HeroSlotInfo> HERO_LIST {
			get {
				return heroList;
			}
			set {
				heroList = value;
			}
		}
	}
}

namespace Assets.GameClient.Script.Network.Handlers
{
	public class LeagueRaidInfo
	{
		public LeagueRaidInfo()
		{
		}

		public int RaidId { get; set; }

		public int StartTime { get; set; }

		/// <summary>
		/// Recomputed on every read by passing StartTime to TimeService.UnixTimeStampToLocalTime,
		/// so it follows any later change to StartTime with no caching; a StartTime of zero is
		/// passed on like any other value.
		/// </summary>
		public DateTime StartDateTime
		{
			get { return TimeService.UnixTimeStampToLocalTime(StartTime); }
		}
	}
}
