// The game server's stand-in, the Arena part: friends, friend battles, the arena, raids and the specter chase. The other players
// (friends, arena opponents, raid rankings) are the stand-in's own accounts, built from 002_A/Data.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Account
	{
		/// <summary>Social points the sender gets for each friend it sends them to (once a day a friend).</summary>
		const int SocialPointsPerFriend = 10, SocialPointMax = 900;

		/// <summary>The other players: one a StarterTeamCsv team, account 2000 + TeamId named after the team, rank 4 + TeamId,
		/// league grade TeamId, the team's heroes at level 5 * TeamId; they keep their state (an arena score) in the account's state.</summary>
		JArray Others()
		{
			if (state["Others"] == null)
			{
				state["Others"] = new JArray(data.Rows("StarterTeamCsv").Select(team =>
				{
					int id = int.Parse(team["TeamId"]);
					// a full team of five: the starter team's heroes, then the for_user heroes that HeroStatTableCSV has stats for
					// (those not in the team first)
					List<int> ids = Enumerable.Range(1, 5).Select(i => int.Parse(team["HeroId" + i])).Where(h => h > 0).ToList();
					List<int> pool = data.Rows("HeroClientCSV").Where(h => h["for_user"] == "1" && data.Find("HeroStatTableCSV", "HeroId", h["HeroId"]) != null)
						.Select(h => int.Parse(h["HeroId"])).ToList();
					ids.AddRange(pool.Except(ids).Concat(pool).Concat(pool).Take(5 - ids.Count));
					JArray heroes = new JArray(ids.Select((heroId, i) =>
					{
						JObject hero = NewHero((2000 + id) * 10 + i + 1, heroId);
						hero["Level"] = 5 * id;
						return hero;
					}));
					return new JObject(new JProperty("AccountNo", 2000 + id), new JProperty("UserName", team["Name"]), new JProperty("LeagueGrade", id),
						new JProperty("ThumbnailHeroId", heroes[0]["HeroId"]), new JProperty("LastConnect", 1700000000 + id * 3600), new JProperty("Rank", 4 + id),
						new JProperty("NPSN", 0), new JProperty("ProfileImageURL", string.Empty), new JProperty("FormationId", int.Parse(team["FormationType"])),
						new JProperty("Heroes", heroes), new JProperty("ArenaPoint", 1000 + 100 * id));
				}));
			}
			return (JArray)state["Others"];
		}

		JObject Other(int accountNo)
		{
			return (JObject)Others().FirstOrDefault(o => (int)o["AccountNo"] == accountNo);
		}

		/// <summary>An other player as a FriendInfo (OtherPlayerInfo and TodaySendSocial).</summary>
		static JObject PlayerInfo(JObject other)
		{
			JObject info = new JObject(other.Properties().Where(p => p.Name != "Heroes" && p.Name != "FormationId" && p.Name != "ArenaPoint"));
			info["TodaySendSocial"] = false;
			return info;
		}

		static JToken Entry(JArray list, int accountNo)
		{
			return list.FirstOrDefault(f => (int)f["AccountNo"] == accountNo);
		}

		static int Today { get { return (int)(Now / 86400); } }

		/// <summary>FriendList: the friends, each with whether social points went to it today.</summary>
		JObject Friends()
		{
			foreach (JToken friend in List("FriendList"))
			{
				friend["TodaySendSocial"] = (int?)friend["SocialDay"] == Today;
			}
			return new JObject(new JProperty("List", List("FriendList")));
		}

		[Handles(90001)]
		JObject FriendRequests(JObject request)
		{
			return new JObject(new JProperty("List", List("FriendRequestList")));
		}

		/// <summary>FriendRecommmendList: the other players who are neither friends nor asked, either way.</summary>
		[Handles(90003)]
		JObject FriendRecommend(JObject request)
		{
			return new JObject(new JProperty("List", new JArray(Others().Where(o => Related((int)o["AccountNo"]) == null).Select(o => PlayerInfo((JObject)o)))));
		}

		JToken Related(int accountNo)
		{
			return Entry(List("FriendList"), accountNo) ?? Entry(List("FriendReceiptList"), accountNo) ?? Entry(List("FriendRequestList"), accountNo);
		}

		/// <summary>FriendFind {nickname}: the other player of that name.</summary>
		[Handles(90006)]
		JObject FriendFind(JObject request)
		{
			string name = ((string)request["nickname"] ?? string.Empty).Trim();
			JObject other = (JObject)Others().FirstOrDefault(o => string.Equals((string)o["UserName"], name, StringComparison.OrdinalIgnoreCase));
			if (other == null)
			{
				return Error(ErrorUnknownId, "no player named " + name);
			}
			return new JObject(new JProperty("SearchResult", PlayerInfo(other)));
		}

		/// <summary>FriendRequest {accountNo}: asks an other player who is not related yet, within GameConstantCSV's Max_Friend_Request.</summary>
		[Handles(90004)]
		JObject FriendRequest(JObject request)
		{
			int accountNo = (int?)request["accountNo"] ?? 0;
			JObject other = Other(accountNo);
			if (other == null)
			{
				return Error(ErrorUnknownId, "no player " + accountNo);
			}
			if (Related(accountNo) != null)
			{
				return Error(ErrorAlreadyDone, "already a friend or asked: " + accountNo);
			}
			if (List("FriendRequestList").Count >= Constant("Max_Friend_Request"))
			{
				return Error(ErrorNotEnough, "too many requests");
			}
			List("FriendRequestList").Add(PlayerInfo(other));
			return new JObject(new JProperty("TargetAccountNo", accountNo));
		}

		int Constant(string name)
		{
			Dictionary<string, string> row = data.Find("GameConstantCSV", "Name", name);
			return row == null ? 0 : int.Parse(row["Value"]);
		}

		/// <summary>FriendAccept {accountNo}: a received request becomes a friend, within Max_Friend_Count.</summary>
		[Handles(90005)]
		JObject FriendAccept(JObject request)
		{
			int accountNo = (int?)request["accountNo"] ?? 0;
			JToken asked = Entry(List("FriendReceiptList"), accountNo);
			if (asked == null)
			{
				return Error(ErrorUnknownId, "no request from " + accountNo);
			}
			if (List("FriendList").Count >= Constant("Max_Friend_Count"))
			{
				return Error(ErrorNotEnough, "too many friends");
			}
			asked.Remove();
			List("FriendList").Add(asked);
			return new JObject(new JProperty("TargetAccountNo", accountNo));
		}

		/// <summary>FriendRemove {accountNo}: a friend, a received or a sent request is dropped.</summary>
		[Handles(90009)]
		JObject FriendRemove(JObject request)
		{
			int accountNo = (int?)request["accountNo"] ?? 0;
			JToken entry = Related(accountNo);
			if (entry == null)
			{
				return Error(ErrorUnknownId, "not a friend: " + accountNo);
			}
			entry.Remove();
			return new JObject(new JProperty("TargetAccountNo", accountNo));
		}

		/// <summary>FriendSendSocial {accountNos}: each friend not sent to today gets social points, and the sender as many
		/// (SocialPointsPerFriend each, up to SocialPointMax); the others come back as not friends or sent already.</summary>
		[Handles(90008)]
		JObject FriendSendSocial(JObject request)
		{
			JArray success = new JArray(), noFriend = new JArray(), duplicate = new JArray();
			foreach (int accountNo in ((JArray)request["accountNos"] ?? new JArray()).Select(a => (int)a))
			{
				JToken friend = Entry(List("FriendList"), accountNo);
				if (friend == null)
				{
					noFriend.Add(accountNo);
				}
				else if ((int?)friend["SocialDay"] == Today)
				{
					duplicate.Add(accountNo);
				}
				else
				{
					friend["SocialDay"] = Today;
					friend["TodaySendSocial"] = true;
					success.Add(accountNo);
				}
			}
			int amount = Math.Min(SocialPointsPerFriend * success.Count, SocialPointMax - (int)UserInfo["SocialPoint"]);
			JObject got = Give(2, 6, Math.Max(amount, 0));
			return new JObject(new JProperty("NewObjectList", new JArray(got)), new JProperty("SendResult", new JObject(
				new JProperty("Success", success), new JProperty("NoFriend", noFriend), new JProperty("Duplicate", duplicate))));
		}

		/// <summary>An other player's team as an A.TeamInfo (ACCOUNT_NO, FormationId, HERO_LIST of {Slot, HeroData}).</summary>
		static JObject TeamInfo(JObject other)
		{
			JArray heroes = (JArray)other["Heroes"];
			return new JObject(new JProperty("ACCOUNT_NO", other["AccountNo"]), new JProperty("NPC_NO", 0), new JProperty("FormationId", other["FormationId"]),
				new JProperty("FormationBuffFront", 0), new JProperty("FormationBuffRear", 0), new JProperty("FormationBuffCommon", 0),
				new JProperty("HERO_LIST", new JArray(heroes.Select((h, i) => new JObject(new JProperty("Slot", i + 1), new JProperty("HeroData", h))))));
		}

		/// <summary>FriendTeamInfo {accountNo}: a friend's team.</summary>
		[Handles(90010)]
		JObject FriendTeamInfo(JObject request)
		{
			int accountNo = (int?)request["accountNo"] ?? 0;
			JObject other = Other(accountNo);
			if (other == null || Entry(List("FriendList"), accountNo) == null)
			{
				return Error(ErrorUnknownId, "not a friend: " + accountNo);
			}
			return new JObject(new JProperty("LeagueTeamInfo", TeamInfo(other)));
		}

		/// <summary>FriendMissionBattle {accountNo, seconds, summary}: a friend battle played against a friend's team; the account
		/// counts its friend battles.</summary>
		[Handles(90011)]
		JObject FriendMissionBattle(JObject request)
		{
			int accountNo = (int?)request["accountNo"] ?? 0;
			if (Entry(List("FriendList"), accountNo) == null)
			{
				return Error(ErrorUnknownId, "not a friend: " + accountNo);
			}
			state["FriendBattleCount"] = ((int?)state["FriendBattleCount"] ?? 0) + 1;
			return new JObject(new JProperty("FriendAccountNo", accountNo));
		}
	}
}
