// The game server's stand-in, the Arena part: friends, friend battles, the arena, raids and the specter chase. The other players
// (friends, arena opponents, raid rankings) are the stand-in's own accounts, built from 002_A/Data.
using System;
using System.Collections.Generic;
using System.Linq;
using Battle;
using Newtonsoft.Json.Linq;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;

namespace GameServer
{
	public partial class Account
	{
		/// <summary>Social points the sender gets for each friend it sends them to (once a day a friend).</summary>
		const int SocialPointsPerFriend = 10, SocialPointMax = 900;

		/// <summary>The other players: one a StarterTeamCsv team, account 2000 + TeamId named after the team, rank 4 + TeamId,
		/// league grade TeamId, the team's heroes at level 5 * TeamId in their first SkinClientCSV skin; they keep their state (an arena score) in the account's state.</summary>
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
						Dictionary<string, string> skin = data.Find("SkinClientCSV", "HeroId", heroId.ToString());
						hero["Level"] = 5 * id;
						hero["SkinId"] = skin != null ? int.Parse(skin["SkinId"]) : 0;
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
		// ---- the arena: three teams of up to three heroes against an other player's three, a battle of three sets ----

		// the cool-down runs on the server's clock, which follows the game's when the player hosts it: longer than a match's three sets
		const int ArenaMedalsPerWin = 10, ArenaPointsPerWin = 20, ArenaCoolSeconds = 600;

		JObject Arena()
		{
			return (JObject)(state["Arena"] ?? (state["Arena"] = new JObject(new JProperty("ArenaPoint", 1000), new JProperty("Teams", new JArray()),
				new JProperty("StreakWin", 0), new JProperty("LastBattleTime", 0), new JProperty("BattleCoolTime", 0), new JProperty("History", new JArray()))));
		}

		/// <summary>A player's three arena teams as hero objects: the account's from its "Arena" Teams (hero Idx lists), an
		/// other player's its heroes two, two and one.</summary>
		List<List<JObject>> ArenaTeams(JObject other)
		{
			if (other == null)
			{
				return ((JArray)Arena()["Teams"]).Select(t => t.Select(i => Hero((int)i)).Where(h => h != null).ToList()).ToList();
			}
			List<JObject> heroes = other["Heroes"].Cast<JObject>().ToList();
			return new List<List<JObject>> { heroes.Take(2).ToList(), heroes.Skip(2).Take(2).ToList(), heroes.Skip(4).ToList() };
		}

		static JArray Slots(List<JObject> team)
		{
			return new JArray(team.Select((h, i) => new JObject(new JProperty("Slot", i + 1), new JProperty("HeroData", h), new JProperty("IsBlind", "N"))));
		}

		/// <summary>The arena rank of an account: 1 + the players with more arena points.</summary>
		int ArenaRank(int accountNo)
		{
			List<KeyValuePair<int, int>> points = Others().Select(o => new KeyValuePair<int, int>((int)o["AccountNo"], (int)o["ArenaPoint"])).ToList();
			points.Add(new KeyValuePair<int, int>((int)state["AccountNo"], (int)Arena()["ArenaPoint"]));
			int mine = points.First(p => p.Key == accountNo).Value;
			return 1 + points.Count(p => p.Value > mine);
		}

		/// <summary>An other player as an A.ArenaRankerInfo (an ArenaOpponentInfo with its rank and last connection).</summary>
		JObject ArenaOpponent(JObject other)
		{
			return new JObject(new JProperty("AccountNo", other["AccountNo"]), new JProperty("UserName", other["UserName"]),
				new JProperty("ArenaRank", ArenaRank((int)other["AccountNo"])), new JProperty("ThumbnailHeroId", other["ThumbnailHeroId"]),
				new JProperty("ProfileImageURL", string.Empty), new JProperty("Rank", other["Rank"]), new JProperty("LastConnect", other["LastConnect"]),
				new JProperty("ArenaTeamList", new JArray(ArenaTeams(other).Select(Slots))));
		}

		/// <summary>The account's A.ArenaInfo.</summary>
		JObject ArenaInfo()
		{
			JObject arena = Arena();
			return new JObject(new JProperty("ArenaRank", ArenaRank((int)state["AccountNo"])), new JProperty("ArenaMedal", UserInfo["ArenaMedal"]),
				new JProperty("BattleCoolTime", arena["BattleCoolTime"]), new JProperty("LastBattleTime", arena["LastBattleTime"]),
				new JProperty("StreakWin", arena["StreakWin"]), new JProperty("NextStreakWinMedal", ArenaMedalsPerWin), new JProperty("StreakCoolTime", 0));
		}

		/// <summary>ArenaTeam: the account's arena info, its teams, the opponents to fight (the other players) and its
		/// ArenaWeeklyRewardCSV row (ranking type 1) for its rank.</summary>
		[Handles(150000)]
		JObject ArenaTeam(JObject request)
		{
			JObject reply = ArenaInfo();
			int rank = (int)reply["ArenaRank"];
			Dictionary<string, string> reward = data.Rows("ArenaWeeklyRewardCSV").FirstOrDefault(r => r["RankingType"] == "1" && int.Parse(r["RankingStart"]) <= rank && rank <= int.Parse(r["RankingEnd"]));
			reply["ArenaTeamList"] = new JArray(ArenaTeams(null).Select(Slots));
			reply["ArenaRecommendList"] = new JArray(Others().Select(o => ArenaOpponent((JObject)o)));
			reply["WeeklyRewardInfo"] = reward == null ? null : JObject.FromObject(reward.ToDictionary(c => c.Key, c => int.Parse(c.Value)));
			reply["DefenseInfo"] = null;
			return reply;
		}

		/// <summary>ArenaRecommend: the opponents to fight, the tickets and the cool-down.</summary>
		[Handles(150006)]
		JObject ArenaRecommend(JObject request)
		{
			return new JObject(new JProperty("BattleCoolTime", Arena()["BattleCoolTime"]), new JProperty("Ticket", UserInfo["ArenaTicket"]),
				new JProperty("TicketPerDay", Constant("ArenaDailyTicket")), new JProperty("ArenaRecommendList", new JArray(Others().Select(o => ArenaOpponent((JObject)o)))));
		}

		/// <summary>ArenaSetTeam {team1, team2, team3} ("12,7,0,0,0": hero Idx a slot, 0 for none): the account's own heroes,
		/// each in one team at most.</summary>
		[Handles(150001)]
		JObject ArenaSetTeam(JObject request)
		{
			List<List<int>> teams = Enumerable.Range(1, 3).Select(i => ((string)request["team" + i] ?? string.Empty).Split(',')
				.Select(x => { int idx; return int.TryParse(x.Trim(), out idx) ? idx : 0; }).Where(idx => idx != 0).ToList()).ToList();
			List<int> all = teams.SelectMany(t => t).ToList();
			if (all.Any(idx => Hero(idx) == null) || all.Distinct().Count() != all.Count)
			{
				return Error(ErrorUnknownId, "not the account's heroes, or one twice: " + string.Join(",", all));
			}
			Arena()["Teams"] = new JArray(teams.Select(t => new JArray(t)));
			return new JObject(new JProperty("ArenaTeamList", new JArray(ArenaTeams(null).Select(Slots))));
		}

		/// <summary>The account and the other players (those that pick keeps) by arena rank, as A.ArenaRankerInfo.</summary>
		JObject Ranking(Func<JObject, bool> pick)
		{
			JObject me = new JObject(new JProperty("AccountNo", state["AccountNo"]), new JProperty("Heroes", new JArray()), new JProperty("UserName", state["Nickname"]),
				new JProperty("ThumbnailHeroId", 0), new JProperty("Rank", UserInfo["Rank"]), new JProperty("LastConnect", state["LastLogin"]));
			List<JObject> list = Others().Cast<JObject>().Where(pick).Select(ArenaOpponent).ToList();
			JObject mine = ArenaOpponent(me);
			mine["ArenaTeamList"] = new JArray(ArenaTeams(null).Select(Slots));
			list.Add(mine);
			return new JObject(new JProperty("ArenaRank", mine["ArenaRank"]), new JProperty("ArenaRankingList", new JArray(list.OrderBy(o => (int)o["ArenaRank"]))));
		}

		/// <summary>ArenaRankingList: every player by arena rank, the account among them.</summary>
		[Handles(150002)]
		JObject ArenaRankingList(JObject request)
		{
			return Ranking(o => true);
		}

		/// <summary>ArenaRankingFriendList: the account and its friends by arena rank.</summary>
		[Handles(150003)]
		JObject ArenaRankingFriendList(JObject request)
		{
			return Ranking(o => Entry(List("FriendList"), (int)o["AccountNo"]) != null);
		}

		/// <summary>ArenaRankingMore {accountNos}: the players ranked after those; the lists above hold them all, so there are none.</summary>
		[Handles(150005)]
		JObject ArenaRankingMore(JObject request)
		{
			return new JObject(new JProperty("ArenaRankingList", null));
		}

		/// <summary>ArenaRankingInfo {accountNo}: an other player's arena teams.</summary>
		[Handles(150004)]
		JObject ArenaRankingInfo(JObject request)
		{
			JObject other = Other((int?)request["accountNo"] ?? 0);
			return other == null ? Error(ErrorUnknownId, "no player " + request["accountNo"]) : ArenaOpponent(other);
		}

		/// <summary>A set's match setting (the battle library's MatchSetting as JSON): the attacker's team on the left.</summary>
		static JObject ArenaSet(int set, int seed, int leftNo, string leftName, List<JObject> left, int rightNo, string rightName, List<JObject> right)
		{
			return new JObject(new JProperty("MatchType", "Arena"), new JProperty("BattleGroundName", "default"), new JProperty("RandomSeed", seed),
				new JProperty("LeftTeam", SetTeam(set, leftNo, leftName, left)), new JProperty("RightTeam", SetTeam(set, rightNo, rightName, right)));
		}

		static JObject SetTeam(int set, int accountNo, string name, List<JObject> heroes)
		{
			JObject squad = new JObject();
			for (int i = 0; i < heroes.Count; i++)
			{
				JObject h = heroes[i];
				squad[i.ToString()] = new JObject(new JProperty("HeroId", h["HeroId"]), new JProperty("HeroIndex", h["Idx"]), new JProperty("Grade", h["Grade"]),
					new JProperty("Level", h["Level"]), new JProperty("Skin", new JObject(new JProperty("Id", h["SkinId"]))), new JProperty("SkillLevelTable", new JObject(new JProperty("Active01", h["Skill1_Level"]),
						new JProperty("Active02", h["Skill2_Level"]), new JProperty("Ultimate", h["Skill3_Level"]))));
			}
			return new JObject(new JProperty("TeamId", set), new JProperty("AccountId", accountNo), new JProperty("TeamName", name), new JProperty("Formation", "None"),
				new JProperty("SquadWithFormationSlot", squad), new JProperty("StrategyCards", new JArray()));
		}

		/// <summary>Opens csvdb.db for the battle library's tables, unless the client in this process has it open.</summary>
		void OpenStore()
		{
			if (!SqliteStore.Instance.IsOpen)
			{
				SqliteStore.Instance.Open(data.DBPath);
			}
		}

		/// <summary>Plays a set with the battle library (its tables from csvdb.db).</summary>
		TeamSide PlaySet(JObject set)
		{
			OpenStore();
			MatchSetting setting = set.ToObject<MatchSetting>();
			MatchResult result = new PlainBattle(setting).Run();
			return result.Winner;
		}

		/// <summary>ArenaBattle {opponentAccountNo, team1..3}: spends an arena ticket (after the cool-down), plays the three
		/// sets until one side has won two, which wins the match: arena points, medals and a streak; the battle goes to the history.</summary>
		[Handles(150008)]
		JObject ArenaBattle(JObject request)
		{
			JObject other = Other((int?)request["opponentAccountNo"] ?? 0);
			JObject arena = Arena();
			if (other == null)
			{
				return Error(ErrorUnknownId, "no player " + request["opponentAccountNo"]);
			}
			if ((int)UserInfo["ArenaTicket"] < 1)
			{
				return Error(ErrorNotEnough, "no arena ticket");
			}
			if ((int)arena["BattleCoolTime"] > Now)
			{
				return Error(ErrorLocked, "the arena cool-down is not over");
			}
			UserInfo["ArenaTicket"] = (int)UserInfo["ArenaTicket"] - 1;
			int me = (int)state["AccountNo"], them = (int)other["AccountNo"], time = (int)Now, rankBefore = ArenaRank(me);
			JObject winners = new JObject(), replayTime = new JObject();
			JObject sets = PlaySets(((JArray)arena["History"]).Count * 10, me, (string)state["Nickname"], ArenaTeams(null), other, winners);
			foreach (JProperty set in sets.Properties())
			{
				replayTime[set.Name] = 0;
			}
			bool won = winners.Properties().Count(p => (int)p.Value == me) >= 2;
			arena["ArenaPoint"] = (int)arena["ArenaPoint"] + (won ? ArenaPointsPerWin : -ArenaPointsPerWin);
			other["ArenaPoint"] = (int)other["ArenaPoint"] + (won ? -ArenaPointsPerWin : ArenaPointsPerWin);
			arena["StreakWin"] = won ? (int)arena["StreakWin"] + 1 : 0;
			arena["LastBattleTime"] = time;
			arena["BattleCoolTime"] = time + ArenaCoolSeconds;
			JArray got = new JArray();
			if (won)
			{
				got.Add(Give(2, 7, ArenaMedalsPerWin));
			}
			JObject history = HistoryEntry(other, time, winners, sets, rankBefore - ArenaRank(me));
			((JArray)arena["History"]).Insert(0, history);
			JObject reply = ArenaInfo();
			reply["RewardArenaMedal"] = won ? ArenaMedalsPerWin : 0;
			reply["NewObjectList"] = got;
			reply["WinLose"] = history["WinLose"];
			reply["TargetAccountNo"] = them;
			reply["BattleWinner"] = winners;
			reply["BattleTime"] = time;
			reply["LevelUpDown"] = history["LevelUpDown"];
			reply["BattleNo"] = ((JArray)arena["History"]).Count;
			reply["ReplayTime"] = replayTime;
			return reply;
		}

		/// <summary>An arena battle's sets, best of three (played until one side has won two), the account's teams against the other
		/// player's (the attacker on the left); winners gets each set's winner (an account).</summary>
		JObject PlaySets(int seed, int myNo, string myName, List<List<JObject>> myTeams, JObject other, JObject winners, bool otherOnLeft = false)
		{
			int otherNo = (int)other["AccountNo"];
			List<List<JObject>> others = ArenaTeams(other);
			JObject sets = new JObject();
			for (int i = 1; i <= 3 && winners.Properties().Count(p => (int)p.Value == myNo) < 2 && winners.Properties().Count(p => (int)p.Value == otherNo) < 2; i++)
			{
				List<JObject> mine = i <= myTeams.Count ? myTeams[i - 1] : new List<JObject>();
				JObject set = otherOnLeft ? ArenaSet(i, seed + i, otherNo, (string)other["UserName"], others[i - 1], myNo, myName, mine)
					: ArenaSet(i, seed + i, myNo, myName, mine, otherNo, (string)other["UserName"], others[i - 1]);
				sets[i.ToString()] = set;
				winners[i.ToString()] = (PlaySet(set) == TeamSide.Left) != otherOnLeft ? myNo : otherNo;
			}
			return sets;
		}

		/// <summary>The account's history entry (an ArenaBattleHistory, with its sets) of a battle against an other player.</summary>
		JObject HistoryEntry(JObject other, int time, JObject winners, JObject sets, int levelUpDown)
		{
			int them = (int)other["AccountNo"];
			bool won = winners.Properties().Count(p => (int)p.Value == (int)state["AccountNo"]) >= 2;
			return new JObject(new JProperty("UserName", other["UserName"]), new JProperty("WinLose", won ? "W" : "L"),
				new JProperty("LevelUpDown", levelUpDown), new JProperty("AccountNo", them), new JProperty("IsFriend", Entry(List("FriendList"), them) != null),
				new JProperty("BattleTime", time), new JProperty("BattleWinner", winners), new JProperty("ThumbnailHeroId", other["ThumbnailHeroId"]),
				new JProperty("ProfileImageURL", string.Empty), new JProperty("Rank", other["Rank"]), new JProperty("LastConnect", other["LastConnect"]),
				new JProperty("ArenaTeamList", new JArray(ArenaTeams(other).Select(Slots))), new JProperty("Sets", sets));
		}

		/// <summary>ArenaReplay {accountNo, battleTime, setNo}: that set's match setting, as the reply itself.</summary>
		[Handles(150009)]
		JObject ArenaReplay(JObject request)
		{
			JToken history = Arena()["History"].FirstOrDefault(h => (int)h["AccountNo"] == ((int?)request["accountNo"] ?? 0) && (int)h["BattleTime"] == ((int?)request["battleTime"] ?? 0));
			JObject set = history == null ? null : (JObject)history["Sets"][((int?)request["setNo"] ?? 0).ToString()];
			if (set == null)
			{
				return Error(ErrorUnknownId, "no such arena battle or set");
			}
			JObject reply = (JObject)set.DeepClone();
			reply["S"] = 0;
			return reply;
		}

		/// <summary>ArenaHistory: the account's arena battles, the last first. A seed's defense ({AccountNo, BattleTime, Defense}: an
		/// other player attacked the account's teams) is played when it is first listed, the other player on the left.</summary>
		[Handles(150007)]
		JObject ArenaHistory(JObject request)
		{
			JArray history = (JArray)Arena()["History"];
			for (int i = 0; i < history.Count; i++)
			{
				if ((bool?)history[i]["Defense"] == true && history[i]["Sets"] == null)
				{
					JObject other = Other((int)history[i]["AccountNo"]), winners = new JObject();
					int time = (int)history[i]["BattleTime"];
					history[i] = HistoryEntry(other, time, winners, PlaySets(time, (int)state["AccountNo"], (string)state["Nickname"], ArenaTeams(null), other, winners, true), 0);
				}
			}
			return new JObject(new JProperty("ArenaHistoryList", new JArray(Arena()["History"].Select(h => new JObject(((JObject)h).Properties().Where(p => p.Name != "Sets"))))));
		}
		// ---- raids: the account's raid groups ("RaidList", group key to RaidGroupInfo), each boss battle a RaidNo ----

		/// <summary>The raid battle of that RaidNo and its group.</summary>
		JObject RaidBattle(int raidNo, out JObject group)
		{
			foreach (JProperty g in ((JObject)state["RaidList"]).Properties())
			{
				JObject battle = (JObject)g.Value["List"].FirstOrDefault(b => (int)b["RaidNo"] == raidNo);
				if (battle != null)
				{
					group = (JObject)g.Value;
					return battle;
				}
			}
			group = null;
			return null;
		}

		/// <summary>The raid's ranking by damage: the account and the other players of its league (their damage is stored on the
		/// battle as OtherDamage, by account; none at first).</summary>
		JArray RaidRanking(JObject battle)
		{
			JObject others = (JObject)(battle["OtherDamage"] ?? new JObject());
			List<JObject> list = Others().Select(o => new JObject(new JProperty("AccountNo", o["AccountNo"]), new JProperty("UserName", o["UserName"]),
				new JProperty("Damage", (long?)others[o["AccountNo"].ToString()] ?? 0L))).ToList();
			list.Add(new JObject(new JProperty("AccountNo", state["AccountNo"]), new JProperty("UserName", state["Nickname"]), new JProperty("Damage", battle["MyDamage"])));
			long max = Math.Max(1, (long)battle["MaxBossHP"]);
			list = list.OrderByDescending(r => (long)r["Damage"]).ToList();
			for (int i = 0; i < list.Count; i++)
			{
				list[i]["Ranking"] = i + 1;
				list[i]["Rate"] = (float)(long)list[i]["Damage"] / max;
			}
			return new JArray(list);
		}

		/// <summary>RaidInfo {raidNo}: the raid's group and ranking.</summary>
		[Handles(100001)]
		JObject RaidInfo(JObject request)
		{
			JObject group;
			JObject battle = RaidBattle((int?)request["raidNo"] ?? 0, out group);
			if (battle == null)
			{
				return Error(ErrorUnknownId, "no raid " + request["raidNo"]);
			}
			return new JObject(new JProperty("RaidNo", battle["RaidNo"]), new JProperty("GroupInfo", group), new JProperty("GroupRanking", RaidRanking(battle)));
		}

		/// <summary>RaidStatus {raidNo}: a raid under way, its boss alive and a battle left to the account: the boss's hit points.</summary>
		[Handles(100003)]
		JObject RaidStatus(JObject request)
		{
			JObject group;
			JObject battle = RaidBattle((int?)request["raidNo"] ?? 0, out group);
			if (battle == null)
			{
				return Error(ErrorUnknownId, "no raid " + request["raidNo"]);
			}
			if ((long)battle["NowBossHP"] <= 0 || (int)battle["EndTime"] < Now || (int)battle["BattleCount"] < 1)
			{
				return Error(ErrorLocked, "raid " + battle["RaidNo"] + " is over or has no battle left");
			}
			return new JObject(new JProperty("NowBossHP", battle["NowBossHP"]));
		}

		/// <summary>RaidBattle {raidNo, damage}: a battle of the raid is spent and its damage recorded (the account's rank in the
		/// group follows); the boss falls at 0.</summary>
		[Handles(100002)]
		JObject RaidBattleResult(JObject request)
		{
			JObject group;
			JObject battle = RaidBattle((int?)request["raidNo"] ?? 0, out group);
			long damage = Math.Max(0L, (long?)request["damage"] ?? 0L);
			if (battle == null)
			{
				return Error(ErrorUnknownId, "no raid " + request["raidNo"]);
			}
			if ((int)battle["BattleCount"] < 1)
			{
				return Error(ErrorNotEnough, "no raid battle left");
			}
			battle["BattleCount"] = (int)battle["BattleCount"] - 1;
			battle["ChargeUpTime"] = Now;
			battle["IsBattleJoin"] = 1;
			// no more damage than the boss has left
			damage = Math.Min(damage, (long)battle["NowBossHP"]);
			battle["MyDamage"] = (long)battle["MyDamage"] + damage;
			battle["NowBossHP"] = Math.Max(0L, (long)battle["NowBossHP"] - damage);
			if ((long)battle["NowBossHP"] == 0)
			{
				battle["IsBossKill"] = "Y";
				group["IsGroupBossKill"] = "Y";
				group["IsGroupRaidEnded"] = "Y";
			}
			group["GroupMyRanking"] = RaidRanking(battle).First(r => (int)r["AccountNo"] == (int)state["AccountNo"])["Ranking"];
			return new JObject(new JProperty("RaidNo", battle["RaidNo"]), new JProperty("BattleCount", battle["BattleCount"]), new JProperty("ChargeUpTime", battle["ChargeUpTime"]),
				new JProperty("MyDamage", battle["MyDamage"]), new JProperty("NowBossHP", battle["NowBossHP"]));
		}
		/// <summary>RaidReward {raidNo, rewardState}: 0, the reward of a fallen boss (RaidRewardCSV RewardType 0, the boss's
		/// Kind/ObjectId/Amount), once; 1, the group's reward for the account's share of the damage (RewardType 1, the row whose
		/// range holds it), once.</summary>
		[Handles(100004)]
		JObject RaidReward(JObject request)
		{
			JObject group;
			JObject battle = RaidBattle((int?)request["raidNo"] ?? 0, out group);
			bool rank = ((int?)request["rewardState"] ?? 0) == 1;
			if (battle == null)
			{
				return Error(ErrorUnknownId, "no raid " + request["raidNo"]);
			}
			if (rank ? (int)group["GroupIsReward"] != 0 : (int)battle["IsReward"] != 0)
			{
				return Error(ErrorAlreadyDone, "raid reward already received");
			}
			float rate = (float)(long)battle["MyDamage"] / Math.Max(1L, (long)battle["MaxBossHP"]);
			Dictionary<string, string> row = data.Rows("RaidRewardCSV").FirstOrDefault(r => r["RaidGroupId"] == group["GroupRaidId"].ToString() && r["RewardType"] == (rank ? "1" : "0")
				&& (!rank || float.Parse(r["RangeMin"], System.Globalization.CultureInfo.InvariantCulture) <= rate && rate <= float.Parse(r["RangeMax"], System.Globalization.CultureInfo.InvariantCulture)));
			if (row == null || (rank ? (long)battle["MyDamage"] == 0 : (string)battle["IsBossKill"] != "Y"))
			{
				return Error(ErrorNotComplete, "no raid reward yet");
			}
			IEnumerable<int> slots = rank ? Enumerable.Range(1, 6) : new[] { (int)battle["BossNum"] };
			JArray items = new JArray(slots.Where(i => row["Kind" + i] != "0").Select(i => new JObject(new JProperty("Kind", int.Parse(row["Kind" + i])),
				new JProperty("ObjectId", int.Parse(row["ObjectId" + i])), new JProperty("Amount", int.Parse(row["Amount" + i])))));
			JArray got = new JArray(items.Select(i => Give((int)i["Kind"], (int)i["ObjectId"], (int)i["Amount"])));
			if (rank)
			{
				group["GroupIsReward"] = 1;
			}
			else
			{
				battle["IsReward"] = 1;
			}
			return new JObject(new JProperty("RaidNo", battle["RaidNo"]), new JProperty("NewObjectList", got),
				new JProperty("RewardInfo", new JObject(new JProperty(rank ? "Rate" : "Clear", items))));
		}
		// ---- the specter chase: SpecterChaseCSV's stages in order against the enemy group of the account's chase ----

		JObject Chase()
		{
			return (JObject)(state["SpecterChase"] ?? (state["SpecterChase"] = new JObject(new JProperty("EnemyGroupId", 1), new JProperty("ClearList", new JArray()))));
		}

		Dictionary<string, string> ChaseStage(int stage)
		{
			return data.Files.Any(f => f.NAME == "SpecterChaseCSV.csv") ? GameData.ReadCsv(data.Files.First(f => f.NAME == "SpecterChaseCSV.csv").DATA).FirstOrDefault(r => r["StageId"] == stage.ToString()) : null;
		}

		/// <summary>SpecterChaseList: the cleared stages, the enemy group and the reset tickets; a continued battle that was left
		/// unfinished (neither cleared nor given up) leads the reply, char 2 before it, so the client asks to go on with it.</summary>
		[Handles(220000)]
		JObject SpecterChaseList(JObject request)
		{
			JObject chase = Chase();
			JObject reply = new JObject(new JProperty("ClearList", chase["ClearList"]), new JProperty("SpecterInit", 0), new JProperty("EnemyGroupId", chase["EnemyGroupId"]),
				new JProperty("SpecterResetTicket", UserInfo["SpecterResetTicket"]));
			if (chase["Continued"] != null)
			{
				reply["Lead"] = chase["Continued"];
			}
			return reply;
		}

		/// <summary>SpecterChaseClear {stage, heroIndexes}: the next stage (its previous one cleared) is cleared by those heroes.</summary>
		[Handles(220002)]
		JObject SpecterChaseClear(JObject request)
		{
			int stage = (int?)request["stage"] ?? 0;
			Dictionary<string, string> row = ChaseStage(stage);
			JArray cleared = (JArray)Chase()["ClearList"];
			if (row == null)
			{
				return Error(ErrorUnknownId, "no chase stage " + stage);
			}
			if (row["prev_stage_id"] != "0" && !cleared.Any(c => c["StageId"].ToString() == row["prev_stage_id"]))
			{
				return Error(ErrorLocked, "chase stage " + stage + " is locked");
			}
			JObject info = (JObject)cleared.FirstOrDefault(c => (int)c["StageId"] == stage);
			if (info == null)
			{
				info = new JObject(new JProperty("StageId", stage), new JProperty("IsReward", "N"));
				cleared.Add(info);
			}
			info["ClearDate"] = Now;
			Chase().Remove("Continued");
			info["JoinHero"] = new JArray(((JArray)request["heroIndexes"] ?? new JArray()).Select(h => (int)h));
			return new JObject(new JProperty("ClearInfo", info));
		}

		/// <summary>SpecterChaseReward {stage}: a cleared stage's clear items, once.</summary>
		[Handles(220003)]
		JObject SpecterChaseReward(JObject request)
		{
			int stage = (int?)request["stage"] ?? 0;
			JObject info = (JObject)((JArray)Chase()["ClearList"]).FirstOrDefault(c => (int)c["StageId"] == stage);
			Dictionary<string, string> row = ChaseStage(stage);
			if (info == null || row == null)
			{
				return Error(ErrorNotComplete, "chase stage " + stage + " is not cleared");
			}
			if ((string)info["IsReward"] == "Y")
			{
				return Error(ErrorAlreadyDone, "chase stage " + stage + " reward already received");
			}
			info["IsReward"] = "Y";
			JArray got = new JArray(new[] { "01", "02", "03" }.Where(n => row["clear_kind_" + n] != "0")
				.Select(n => Give(int.Parse(row["clear_kind_" + n]), int.Parse(row["clear_item_" + n]), int.Parse(row["clear_item_count_" + n]))));
			return new JObject(new JProperty("NewObjectList", got), new JProperty("StageId", stage));
		}

		/// <summary>SpecterChaseReset: a reset ticket starts the chase again (nothing cleared).</summary>
		[Handles(220001)]
		JObject SpecterChaseReset(JObject request)
		{
			if ((int)UserInfo["SpecterResetTicket"] < 1)
			{
				return Error(ErrorNotEnough, "no specter reset ticket");
			}
			UserInfo["SpecterResetTicket"] = (int)UserInfo["SpecterResetTicket"] - 1;
			JObject chase = Chase();
			JArray reset = new JArray(((JArray)chase["ClearList"]).Select(c => c["StageId"]));
			chase["ClearList"] = new JArray();
			return new JObject(new JProperty("ResetList", reset), new JProperty("EnemyGroupId", chase["EnemyGroupId"]), new JProperty("SpecterResetTicket", UserInfo["SpecterResetTicket"]));
		}

		/// <summary>SpecterChaseRebirth {stage, setting}: a lost stage goes on for the stage's ContinueCostCurrencyAmount of its currency;
		/// its battle's setting is kept until the stage is cleared or given up.</summary>
		[Handles(220004)]
		JObject SpecterChaseRebirth(JObject request)
		{
			int stage = (int?)request["stage"] ?? 0;
			Dictionary<string, string> row = ChaseStage(stage);
			string field;
			if (row == null || !Currencies.TryGetValue(int.Parse(row["ContinueCostCurrencyType"]), out field))
			{
				return Error(ErrorUnknownId, "no chase stage " + stage);
			}
			int cost = int.Parse(row["ContinueCostCurrencyAmount"]);
			if ((int)UserInfo[field] < cost)
			{
				return Error(ErrorNotEnough, "not enough " + field);
			}
			UserInfo[field] = (int)UserInfo[field] - cost;
			Chase()["Continued"] = request["setting"];
			return new JObject(new JProperty("RebirthStage", stage));
		}

		/// <summary>SpecterChaseRebirthCancel: the lost stage is given up (it stays not cleared, its continued battle dropped).</summary>
		[Handles(220005)]
		JObject SpecterChaseRebirthCancel(JObject request)
		{
			Chase().Remove("Continued");
			return new JObject();
		}
	}
}
