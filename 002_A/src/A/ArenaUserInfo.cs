/*
 * Holds arena player data as plain get/set state in three layers: a base with account, name, arena
 * rank, thumbnail hero and profile image, a subclass adding a list of hero lists, and a further
 * subclass adding a rank and a last-connect value. No setter checks or converts its input, and no
 * constructor fills a field, so reference fields start null until assigned.
 */
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 413


namespace A
{
	public class ArenaUserInfo
	{
		#region Property
		private int accountNo;
		private string userName;
		private int arenaRank;
		private int thumbnailHeroId;
		private string profileImageUrl;

		public ArenaUserInfo()
		{
		}

		public int AccountNo {
			get {
				return accountNo;
			}
			set {
				accountNo = value;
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

		public int ArenaRank {
			get {
				return arenaRank;
			}
			set {
				arenaRank = value;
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

	public class ArenaOpponentInfo : ArenaUserInfo
	{
		#region Property
		/// <summary>
		/// Each inner list holds ArenaHEROLIST entries, whose blind flag is derived when set; no
		/// list is created here, so readers should expect null.
		/// </summary>
		private List<List<Assets.GameClient.Script.Network.Handlers.ArenaHEROLIST>> arenaTeamList;

		public ArenaOpponentInfo()
		{
		}

		public List<List<Assets.GameClient.Script.Network.Handlers.ArenaHEROLIST>> ArenaTeamList {
			get {
				return arenaTeamList;
			}
			set {
				arenaTeamList = value;
			}
		}

		#endregion
	}

	public class ArenaRankerInfo : ArenaOpponentInfo
	{
		#region Property
		private int rank;
		private int lastConnect;

		public ArenaRankerInfo()
		{
		}

		/// <summary>
		/// Rank is stored apart from the inherited ArenaRank, and nothing here keeps the two equal.
		/// </summary>
		public int Rank {
			get {
				return rank;
			}
			set {
				rank = value;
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

		#endregion
	}
}
