// The game server's stand-in, the tournament part: eight teams, the account's league team and the stand-in's own teams,
// in a bracket whose quarterfinals were played an hour ago (with the battle library) and whose semifinals start two hours from the
// first request; bans, strategy and replays of the account's matches, rewards taken once.
using System;
using System.Collections.Generic;
using System.Linq;
using Battle;
using Newtonsoft.Json.Linq;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;

namespace GameServer
{
	public partial class Account
	{
		const int TournamentSchedule = 200000, TournamentScheduleDetail = 200001, TournamentBan = 200002, TournamentTeamDetail = 200003;
		const int TournamentTeamStat = 200004, TournamentHeroList = 200005, TournamentReward = 200007, TournamentSetStrategy = 200010, TournamentSummary = 200011;
		const int TournamentBetting = 200008, TournamentBetList = 200009, BetLimit = 3;
		const int BanLimit = 2, BanChanges = 3;
		// the bracket: a match's number, level (1 quarterfinals, 2 semifinals, 3 final) and the match its winner goes to
		static readonly int[][] Bracket = { new[] { 301, 1, 201 }, new[] { 302, 1, 201 }, new[] { 303, 1, 202 }, new[] { 304, 1, 202 }, new[] { 201, 2, 101 }, new[] { 202, 2, 101 }, new[] { 101, 3, 0 } };

		/// <summary>The tournament of the account's league, made once: its players (idx 1 the account) and matches.</summary>
		JObject Tournament()
		{
			JObject tournament = (JObject)LeagueState["Tournament"];
			if (tournament != null || (int)LeagueState["TournamentNo"] == 0)
			{
				return tournament;
			}
			JArray teams = LeagueTeams();
			JArray players = new JArray();
			List<Dictionary<string, string>> starters = data.Rows("StarterTeamCsv");
			for (int idx = 1; idx <= 8; idx++)
			{
				// the league's teams, then the stand-in's starter teams again, two levels stronger
				JObject team = idx <= teams.Count ? (JObject)teams[idx - 1].DeepClone() : (JObject)teams[1 + (idx - 1 - teams.Count) % (teams.Count - 1)].DeepClone();
				if (idx > teams.Count)
				{
					team["TEAM_NAME"] = team["TEAM_NAME"] + ((idx - 1 - teams.Count) / (teams.Count - 1) == 0 ? " II" : " III");
					team["ACCOUNT_NO"] = 0;
					foreach (JObject hero in team["Heroes"])
					{
						hero["Level"] = (int)hero["Level"] + 2;
						hero["Idx"] = 100 * idx + (int)hero["Idx"] % 100;
					}
				}
				team["Idx"] = idx;
				team["BanHero"] = new JArray();
				team["BanCount"] = 0;
				team["TeamStance"] = (int)HeroOrder.Defensive;
				team["TargetHero"] = -1;
				team["StrategyCard"] = new JArray(0, 0);
				players.Add(team);
			}
			// the quarterfinals' start: an hour ago, or the seed's TournamentStartsIn seconds from now; the next rounds two hours apart
			long start = Now + ((long?)LeagueState["TournamentStartsIn"] ?? -3600);
			tournament = new JObject(new JProperty("Players", players), new JProperty("Start", new JArray(start, start + 10800, start + 18000)),
				new JProperty("Matches", new JArray(Bracket.Select(b => new JObject(new JProperty("MatchNo", b[0]), new JProperty("Level", b[1]), new JProperty("NextMatch", b[2]),
					new JProperty("Player", new JObject(new JProperty("1", b[1] == 1 ? 2 * (b[0] - 300) - 1 : 0), new JProperty("2", b[1] == 1 ? 2 * (b[0] - 300) : 0))),
					new JProperty("FinishedTime", 0), new JProperty("IsReward", false))))));
			LeagueState["Tournament"] = tournament;
			return tournament;
		}

		JObject TournamentPlayer(int idx)
		{
			return (JObject)Tournament()["Players"].FirstOrDefault(p => (int)p["Idx"] == idx);
		}

		JObject TournamentMatch(int matchNo)
		{
			return (JObject)Tournament()["Matches"].FirstOrDefault(m => (int)m["MatchNo"] == matchNo);
		}

		/// <summary>Plays each match whose level has started and whose players are known, once; its winner goes on to the next match.</summary>
		void PlayTournament()
		{
			JObject tournament = Tournament();
			foreach (JObject match in tournament["Matches"].Cast<JObject>().Where(m => (long)tournament["Start"][(int)m["Level"] - 1] <= Now && m["Setting"] == null))
			{
				if ((int)match["Player"]["1"] == 0 || (int)match["Player"]["2"] == 0)
				{
					continue;
				}
				LoadBattleData(data.DataDir);
				MatchSetting setting = new MatchSetting(MatchMetadata.CreateTournamentMetadata((int)LeagueState["SeasonId"], (int)LeagueState["TournamentNo"], (int)match["MatchNo"]),
					MatchTypes.Tournament, "Default", TournamentTeamSetting((int)match["Player"]["1"], (int)match["Player"]["2"]), TournamentTeamSetting((int)match["Player"]["2"], (int)match["Player"]["1"]));
				MatchResult result = new PlainBattle(setting).Run();
				result.MatchNo = (int)match["MatchNo"];
				match["Setting"] = Newtonsoft.Json.Linq.JToken.FromObject(setting);
				match["Summary"] = Newtonsoft.Json.Linq.JToken.FromObject(result);
				match["FinishedTime"] = (long)tournament["Start"][(int)match["Level"] - 1] + 300;
				match["Winner"] = result.WinnerTeamId;
				match["Stats"] = BattleStats(result, (int)match["Player"]["1"] == 1 ? result.LeftTeam : result.RightTeam, (int)match["Player"]["1"] == 1 ? result.RightTeam : result.LeftTeam);
				// a match of the account is rewarded once its replay is watched
				match["IsReward"] = (int)match["Player"]["1"] == 1 || (int)match["Player"]["2"] == 1;
				JObject next = TournamentMatch((int)match["NextMatch"]);
				if (next != null)
				{
					next["Player"][(int)match["MatchNo"] % 2 == 1 ? "1" : "2"] = result.WinnerTeamId;
				}
				else
				{
					tournament["Winner"] = result.WinnerTeamId;
					// the account's right bets are paid as its vote shows them (TournamentExpectCsv: the player's idx as its rank, VoteType 1 the winner, 2 the second)
					int[] placed = { result.WinnerTeamId, (int)match["Player"][(int)match["Player"]["1"] == result.WinnerTeamId ? "2" : "1"] };
					foreach (JToken bet in List("TournamentBets"))
					{
						for (int vote = 1; vote <= 2; vote++)
						{
							Dictionary<string, string> row = data.Rows("TournamentExpectCsv").FirstOrDefault(r => r["LeagueRank"] == placed[vote - 1].ToString()
								&& r["LeagueGrade"] == LeagueState["LeagueInfo"]["GRADE"].ToString() && r["VoteType"] == vote.ToString());
							if ((int)bet[vote - 1] == placed[vote - 1] && row != null)
							{
								Give(int.Parse(row["Reward_Kind"]), int.Parse(row["Reward_ObjectId"]), int.Parse(row["Reward_Amount"]));
							}
						}
					}
				}
			}
		}

		/// <summary>A player's team (its id the player's idx) without the heroes the opponent banned, with its strategy.</summary>
		TeamSetting TournamentTeamSetting(int idx, int opponentIdx)
		{
			JObject player = TournamentPlayer(idx);
			TeamSetting team = LeagueTeamSetting(player);
			team.TeamId = idx;
			foreach (int heroId in TournamentPlayer(opponentIdx)["BanHero"].Select(h => (int)h))
			{
				for (int slot = 0; slot < 5; slot++)
				{
					if (team.GetHeroSetting(slot) != null && team.GetHeroSetting(slot).HeroId == heroId)
					{
						team.RemoveHeroSetting(slot);
					}
				}
			}
			team.InitialOrder = (HeroOrder)(int)player["TeamStance"];
			team.InitialTarget = (int)player["TargetHero"];
			foreach (int card in player["StrategyCard"].Select(c => (int)c).Where(c => c > 0))
			{
				team.StrategyCards.Add(card);
			}
			return team;
		}

		/// <summary>The account's match not played yet, or null.</summary>
		JObject MyTournamentMatch()
		{
			PlayTournament();
			return (JObject)Tournament()["Matches"].FirstOrDefault(m => m["Setting"] == null && ((int)m["Player"]["1"] == 1 || (int)m["Player"]["2"] == 1));
		}

		static string ServerTimeText(long unix)
		{
			return ServerTime(unix).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>TournamentSchedule: the bracket (players, matches by level, each level's start) of the account's tournament.</summary>
		[Handles(TournamentSchedule)]
		JObject TournamentBracket(JObject request)
		{
			if (Tournament() == null)
			{
				return Error(-2, "no tournament");
			}
			PlayTournament();
			JObject tournament = Tournament();
			int level = 1 + tournament["Start"].Count(s => (long)s <= Now);
			// on the wire the levels count down, as the client reads them (GamePlayerTournament.RoundToLevel): 3 the quarterfinals, 1 the final
			return new JObject(new JProperty("TournamentNo", LeagueState["TournamentNo"]), new JProperty("BettingCount", List("TournamentBets").Count),
				new JProperty("Schedule", new JObject(new JProperty("CurrentLevel", 4 - Math.Min(level, 3)), new JProperty("Winner", tournament["Winner"] ?? 0),
					new JProperty("Create_time", ServerTimeText((long)tournament["Start"][0] - 86400)),
					new JProperty("PlayerInfo", new JObject(tournament["Players"].Select(p => new JProperty(p["Idx"].ToString(), new JObject(new JProperty("Idx", p["Idx"]),
						new JProperty("PlayerNo", (int)p["ACCOUNT_NO"] > 0 ? p["ACCOUNT_NO"] : p["Idx"]), new JProperty("IsNPC", (int)p["ACCOUNT_NO"] > 0 ? 0 : 1), new JProperty("TEAM_NAME", p["TEAM_NAME"]),
						new JProperty("PROFILE_IMAGE", new JObject(new JProperty("ProfileImageURL", string.Empty), new JProperty("ThumbnailHeroId", 0)))))))),
					new JProperty("Level", new JObject(tournament["Matches"].GroupBy(m => (int)m["Level"]).Select(g => new JProperty((4 - g.Key).ToString(), new JObject(g.Select(m =>
						new JProperty(m["MatchNo"].ToString(), new JObject(new JProperty("MatchNo", m["MatchNo"]), new JProperty("NextLevel", 3 - g.Key), new JProperty("NextMatch", m["NextMatch"]),
							new JProperty("Player", m["Player"]), new JProperty("FinishedTime", m["FinishedTime"]), new JProperty("IsReward", m["IsReward"]))))))))),
					new JProperty("StartTime", new JObject(tournament["Start"].Select((s, i) => new JProperty((3 - i).ToString(), ServerTimeText((long)s))))))));
		}

		JObject TournamentTeamPower(JObject player)
		{
			return new JObject(new JProperty("PLAYER_NO", (int)player["ACCOUNT_NO"] > 0 ? player["ACCOUNT_NO"] : player["Idx"]), new JProperty("TEAM_POWER", TeamPower(player)));
		}

		/// <summary>TournamentScheduleDetail: each player's team power.</summary>
		[Handles(TournamentScheduleDetail)]
		JObject TournamentPowers(JObject request)
		{
			return new JObject(new JProperty("TeamInfo", new JArray(Tournament().Value<JArray>("Players").Select(p => TournamentTeamPower((JObject)p)))));
		}

		/// <summary>TournamentTeamDetail: the account's and its next opponent's teams, bans and strategies.</summary>
		[Handles(TournamentTeamDetail)]
		JObject TournamentTeams(JObject request)
		{
			JObject match = MyTournamentMatch();
			if (match == null)
			{
				return Error(ErrorUnknownId, "no match to play in the tournament");
			}
			return new JObject(new JProperty("BanList", new JObject()), new JProperty("TeamDetail", new JArray(new[] { "1", "2" }.Select(side => TournamentPlayer((int)match["Player"][side])).Select(p =>
			{
				FormationTypes formation;
				List<JObject> heroes = LeagueHeroes(p, out formation);
				JObject detail = TournamentTeamPower(p);
				return new JObject(new JProperty("PlayerNo", detail["PLAYER_NO"]), new JProperty("TEAM_POWER", detail["TEAM_POWER"]), new JProperty("IsNPC", (int)p["ACCOUNT_NO"] > 0 ? 0 : 1),
					new JProperty("HeroList", new JArray(heroes.Select((h, slot) => h == null ? null : new JObject(new JProperty("Slot", slot + 1), new JProperty("HeroData", h))).Where(h => h != null))),
					new JProperty("BanHero", p["BanHero"]), new JProperty("BanCount", p["BanCount"]), new JProperty("TeamStance", p["TeamStance"]), new JProperty("TargetHero", p["TargetHero"]),
					new JProperty("StrategyCard", p["StrategyCard"]), new JProperty("FormationId", (int)formation), new JProperty("FormationBuffFront", 0), new JProperty("FormationBuffRear", 0), new JProperty("FormationBuffCommon", 0));
			}))));
		}

		JObject MyTournamentOpponent(JObject match)
		{
			return TournamentPlayer((int)match["Player"][(int)match["Player"]["1"] == 1 ? "2" : "1"]);
		}

		/// <summary>TournamentHeroList: the heroes the account's next opponent owns (which it may ban): its team's, and every other
		/// hero of HeroClientCSV at its team's first hero's level and grade.</summary>
		[Handles(TournamentHeroList)]
		JObject TournamentOpponentHeroes(JObject request)
		{
			JObject match = MyTournamentMatch();
			if (match == null)
			{
				return Error(ErrorUnknownId, "no match to play in the tournament");
			}
			return new JObject(new JProperty("HeroList", new JArray(OwnedHeroes(MyTournamentOpponent(match)))));
		}

		List<JObject> OwnedHeroes(JObject player)
		{
			FormationTypes formation;
			List<JObject> team = LeagueHeroes(player, out formation).Where(h => h != null).ToList();
			return team.Concat(data.Rows("HeroClientCSV").Where(r => !team.Any(h => h["HeroId"].ToString() == r["HeroId"])).Select((r, i) => new JObject(
				new JProperty("HeroId", int.Parse(r["HeroId"])), new JProperty("Idx", 900 + i), new JProperty("Grade", team[0]["Grade"]), new JProperty("Level", team[0]["Level"])))).ToList();
		}

		/// <summary>TournamentBan {tournamentNo, heroIds}: up to two different heroes the opponent owns, banned from the account's next
		/// match; the bans can be changed three times.</summary>
		[Handles(TournamentBan)]
		JObject BanTournamentHeroes(JObject request)
		{
			JObject match = MyTournamentMatch();
			List<int> heroIds = ((JArray)request["heroIds"] ?? new JArray()).Select(h => (int)h).ToList();
			if (match == null)
			{
				return Error(ErrorUnknownId, "no match to play in the tournament");
			}
			JObject me = TournamentPlayer(1);
			List<int> owned = OwnedHeroes(MyTournamentOpponent(match)).Select(h => (int)h["HeroId"]).ToList();
			if ((int)me["BanCount"] >= BanChanges || heroIds.Count > BanLimit || heroIds.Distinct().Count() != heroIds.Count || heroIds.Any(h => !owned.Contains(h)))
			{
				return Error(ErrorLocked, "bans: at most " + BanLimit + " different heroes the opponent owns, changed " + BanChanges + " times");
			}
			me["BanHero"] = new JArray(heroIds);
			me["BanCount"] = (int)me["BanCount"] + 1;
			return new JObject(new JProperty("BanCount", me["BanCount"]));
		}

		/// <summary>TournamentSetStrategy {card1Code, card1, card2Code, card2, targetHeroId, order}: the account's strategy for its next match.</summary>
		[Handles(TournamentSetStrategy)]
		JObject SetTournamentStrategy(JObject request)
		{
			JObject match = MyTournamentMatch();
			if (match == null)
			{
				return Error(ErrorUnknownId, "no match to play in the tournament");
			}
			JObject me = TournamentPlayer(1);
			for (int slot = 0; slot < 2; slot++)
			{
				int code = (int?)request["card" + (slot + 1) + "Code"] ?? 0;
				if (code != 0)
				{
					me["StrategyCard"][slot] = code == 1 ? (int?)request["card" + (slot + 1)] ?? 0 : 0;
				}
			}
			me["TargetHero"] = (int?)request["targetHeroId"] ?? -1;
			me["TeamStance"] = (int?)request["order"] ?? (int)HeroOrder.Defensive;
			return new JObject(new JProperty("TournamentNo", LeagueState["TournamentNo"]), new JProperty("MatchNo", match["MatchNo"]), new JProperty("TeamStance", me["TeamStance"]),
				new JProperty("TargetHero", me["TargetHero"]), new JProperty("Slot1", me["StrategyCard"][0]), new JProperty("Slot2", me["StrategyCard"][1]));
		}

		JObject PlayedTournamentMatch(int matchNo, out JObject error)
		{
			PlayTournament();
			JObject match = TournamentMatch(matchNo);
			error = match == null || match["Setting"] == null ? Error(ErrorUnknownId, "no played tournament match " + matchNo) : null;
			return error == null ? match : null;
		}

		/// <summary>TournamentReward {tournamentNo, matchNo}: the played match's MatchSetting, whose replay takes its reward (no envelope).</summary>
		[Handles(TournamentReward)]
		JObject ReplayTournamentMatch(JObject request)
		{
			JObject error;
			JObject match = PlayedTournamentMatch((int?)request["matchNo"] ?? 0, out error);
			if (match == null)
			{
				return error;
			}
			return Replay(match["Setting"]);
		}

		/// <summary>TournamentSummary {matchId}: the played match's battle summary, then (char 2) its reward, given once to the account's
		/// match: its gold as the client's result shows it (LeagueGradeCSV's reward_setwin or reward_setlose, and its bonus), the latest
		/// reward when watched in time after the match, and TournamentRewardCsv's reward of the rank the match decides for its loser (the
		/// final's winner: rank 1).</summary>
		[Handles(TournamentSummary)]
		JObject TournamentMatchSummary(JObject request)
		{
			JObject error;
			JObject match = PlayedTournamentMatch((int?)request["matchId"] ?? 0, out error);
			if (match == null)
			{
				return error;
			}
			JArray got = new JArray();
			bool won = (int)match["Winner"] == 1;
			JObject bonus = RewardBonus(won, (JObject)match["Stats"]);
			if ((bool)match["IsReward"])
			{
				match["IsReward"] = false;
				Dictionary<string, string> grade = LeagueGrade();
				got.Add(Give(2, 1, SetGold(grade, won, bonus)));
				if (Now <= (long)Tournament()["Start"][(int)match["Level"] - 1] + LatestRewardMinutes * 60)
				{
					got.Add(LatestReward(grade));
				}
				// a lost match ends the account's tournament at the rank its round gives (quarterfinal 8, semifinal 4, final 2)
				int rank = won ? ((int)match["Level"] == 3 ? 1 : 0) : 8 >> ((int)match["Level"] - 1);
				Dictionary<string, string> row = data.Rows("TournamentRewardCsv").Where(r => r["LeagueGrade"] == LeagueState["LeagueInfo"]["GRADE"].ToString() && int.Parse(r["Rank"]) >= rank)
					.OrderBy(r => int.Parse(r["Rank"])).FirstOrDefault();
				for (int i = 1; rank > 0 && row != null && i <= 3; i++)
				{
					if (int.Parse(row["Reward" + i + "_Kind"]) > 0)
					{
						got.Add(Give(int.Parse(row["Reward" + i + "_Kind"]), int.Parse(row["Reward" + i + "_ObjectId"]), int.Parse(row["Reward" + i + "_Amount"])));
					}
				}
			}
			JObject reply = new JObject(new JProperty("NewObjectList", got), new JProperty("TournamentRewardBonus", bonus));
			return new JObject(new JProperty("S", 0), new JProperty("LoginKey", LoginKey), new JProperty("Data", reply), new JProperty("UserInfo", UserInfo), new JProperty("Lead", match["Summary"]));
		}

		/// <summary>TournamentTeamStat {playerIdx}: that player's heroes' records in the league's played sets.</summary>
		[Handles(TournamentTeamStat)]
		JObject TournamentHeroStats(JObject request)
		{
			JObject player = TournamentPlayer((int?)request["playerIdx"] ?? 0);
			if (player == null)
			{
				return Error(ErrorUnknownId, "no tournament player " + request["playerIdx"]);
			}
			FormationTypes formation;
			List<JObject> records = HeroRecords();
			return new JObject(new JProperty("Team", new JObject(LeagueHeroes(player, out formation).Where(h => h != null).Select(h =>
			{
				JObject r = records.FirstOrDefault(x => (int)x["heroid"] == (int)h["HeroId"] && (int)x["team"] == (int)player["TEAM_NO"]);
				int join = r != null ? (int)r["join"] : 0;
				return new JProperty(h["HeroId"].ToString(), new JObject(new JProperty("HeroId", h["HeroId"]), new JProperty("TotalJoin", join),
					new JProperty("SurvivalRate", join > 0 ? 100f * (long)r["survival"] / join : 0f), new JProperty("AvgKill", join > 0 ? (float)(long)r["kill"] / join : 0f)));
			}))));
		}

		/// <summary>The players' bets: by player idx, how many bets took it as the winner (1) and as the second (2).</summary>
		JObject BetCounts()
		{
			return new JObject(Tournament()["Players"].Select(p => new JProperty(p["Idx"].ToString(), new JObject(new JProperty("1", List("TournamentBets").Count(b => (int)b[0] == (int)p["Idx"])),
				new JProperty("2", List("TournamentBets").Count(b => (int)b[1] == (int)p["Idx"]))))));
		}

		/// <summary>TournamentBetList {tournamentNo}: each player's team, league record and bets; the account's last bet; the winner and second.</summary>
		[Handles(TournamentBetList)]
		JObject TournamentBets(JObject request)
		{
			PlayTournament();
			JObject tournament = Tournament();
			JObject counts = BetCounts();
			List<JObject> standing = LeagueStanding(LeagueTeams(), (JArray)LeagueState["Matches"] ?? new JArray());
			JToken last = List("TournamentBets").LastOrDefault();
			JObject final = TournamentMatch(101);
			return new JObject(new JProperty("BettingList", new JObject(tournament["Players"].Select(p =>
				{
					JObject record = standing.FirstOrDefault(r => (int)r["TEAM_NO"] == (int)p["TEAM_NO"]);
					return new JProperty(p["Idx"].ToString(), new JObject(new JProperty("TeamName", p["TEAM_NAME"]), new JProperty("Score", 0),
						new JProperty("MatchWin", record != null ? record["MATCHWIN"] : 0), new JProperty("SetWin", 0), new JProperty("TeamPower", TournamentTeamPower((JObject)p)["TEAM_POWER"]),
						new JProperty("Betting", counts[p["Idx"].ToString()])));
				}))),
				new JProperty("BettingPlayer", last == null ? new JObject() : new JObject(new JProperty("1", last[0]), new JProperty("2", last[1]))),
				new JProperty("Winner", tournament["Winner"] ?? 0),
				new JProperty("SecondPlace", final["Winner"] != null ? final["Player"][(int)final["Player"]["1"] == (int)final["Winner"] ? "2" : "1"] : 0));
		}

		/// <summary>TournamentBetting {tournamentNo, bet1, bet2}: before the first match, a bet on two different players as the winner and
		/// the second; three bets a tournament.</summary>
		[Handles(TournamentBetting)]
		JObject BetOnTournament(JObject request)
		{
			JObject tournament = Tournament();
			int first = (int?)request["bet1"] ?? 0, second = (int?)request["bet2"] ?? 0;
			if (tournament == null || (long)tournament["Start"][0] <= Now)
			{
				return Error(ErrorLocked, "the tournament's betting has ended");
			}
			if (first == second || TournamentPlayer(first) == null || TournamentPlayer(second) == null)
			{
				return Error(ErrorUnknownId, "a bet takes two different players");
			}
			if (List("TournamentBets").Count >= BetLimit)
			{
				return Error(ErrorAlreadyDone, "no bets left");
			}
			List("TournamentBets").Add(new JArray(first, second));
			return new JObject(new JProperty("BettingList", BetCounts()), new JProperty("BettingCount", List("TournamentBets").Count),
				new JProperty("BettingPlayer", first), new JProperty("BettingPlayer2", second));
		}
	}
}
