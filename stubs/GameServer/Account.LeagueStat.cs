// The game server's stand-in, the league statistics part: computed from the heroes' records of the league's played sets.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Account
	{
		const int StatLeague = 110000, StatHero = 110001, StatHeroDetail = 110002, StatSeason = 110004, StatLeagueCategory = 110006, StatTeam = 110003, StatLeagueTopReward = 110005, LeagueSchedule = 20005, LeagueCheckTeam = 20006;
		static readonly string[] StatCategories = { "kill", "attack", "defence", "survival", "heal", "skill" };
		static readonly string[] StatTops = { "KillTop", "AttackTop", "DefenceTop", "SurvivalTop", "HealTop", "SkillTop" };
		// the client's names of the categories (GamePlayerHistory.StatLeagueData.TopStatisticsTypes), in the same order
		static readonly string[] StatTypes = { "Kill", "Attack", "Defence", "Survive", "Heal", "Skill" };

		/// <summary>Each hero's records of the played sets (team, hero: the sums of its sets and how many it joined).</summary>
		List<JObject> HeroRecords()
		{
			PlayLeague();
			return ((JArray)LeagueState["Matches"] ?? new JArray()).SelectMany(m => m["Sets"]).Where(s => s["Heroes"] != null).SelectMany(s => s["Heroes"])
				.GroupBy(h => (int)h["team"] + "/" + (int)h["idx"])
				.Select(g => new JObject(new[] { new JProperty("team", g.First()["team"]), new JProperty("heroid", g.First()["heroid"]), new JProperty("idx", g.First()["idx"]),
					new JProperty("level", g.First()["level"]), new JProperty("join", g.Count()) }.Concat(StatCategories.Select(c => new JProperty(c, g.Sum(h => (long)h[c]))))))
				.ToList();
		}

		/// <summary>A team's played sets: its heroes' records in each.</summary>
		List<List<JToken>> TeamSets(int teamNo)
		{
			PlayLeague();
			return ((JArray)LeagueState["Matches"] ?? new JArray()).SelectMany(m => m["Sets"]).Where(s => s["Heroes"] != null)
				.Select(s => s["Heroes"].Where(h => (int)h["team"] == teamNo).ToList()).Where(h => h.Count > 0).ToList();
		}

		/// <summary>The strategy cards a team used in the played sets: by card, its uses and their share of the team's uses (percent).</summary>
		JObject CardStatistics(int teamNo)
		{
			List<int> used = ((JArray)LeagueState["Matches"] ?? new JArray()).SelectMany(m => m["Sets"]).Where(s => s["Cards"] != null && s["Cards"][teamNo.ToString()] != null)
				.SelectMany(s => s["Cards"][teamNo.ToString()].Select(c => (int)c)).ToList();
			return new JObject(used.GroupBy(c => c).OrderByDescending(g => g.Count()).Select(g => new JProperty(g.Key.ToString(),
				new JObject(new JProperty("Count", g.Count()), new JProperty("Ratio", 100 * g.Count() / used.Count)))));
		}

		/// <summary>The best heroes of the league in a category (their team's name, the hero, the value), at most count.</summary>
		JArray BestHeroes(List<JObject> records, int category, int count)
		{
			return new JArray(records.OrderByDescending(r => (long)r[StatCategories[category]]).Take(count).Select(r => new JObject(
				new JProperty("account", LeagueTeams().First(t => (int)t["TEAM_NO"] == (int)r["team"])["TEAM_NAME"]), new JProperty("heroid", r["heroid"]), new JProperty("value", r[StatCategories[category]]))));
		}

		/// <summary>StatLeague: the three best heroes of the league in each category; outside a league S=-1 (the client's "no league data").</summary>
		[Handles(StatLeague)]
		JObject LeagueStatistics(JObject request)
		{
			if ((int)LeagueState["LeagueInfo"]["LEAGUE_NO"] == 0)
			{
				return Error(-1, "not in a league");
			}
			List<JObject> records = HeroRecords();
			JObject reply = new JObject();
			for (int i = 0; i < StatCategories.Length; i++)
			{
				reply[StatTops[i]] = BestHeroes(records, i, 3);
			}
			reply["Top3Reward"] = new JObject(new JProperty("MyRank", new JObject()), new JProperty("ReceivedReward", List("StatRewardReceived")));
			return reply;
		}

		/// <summary>StatHero: the account's heroes' records of the league, by hero index.</summary>
		[Handles(StatHero)]
		JObject HeroStatistics(JObject request)
		{
			JObject heroes = new JObject();
			foreach (JObject r in HeroRecords().Where(r => (int)r["team"] == MyTeamNo))
			{
				heroes[r["idx"].ToString()] = new JObject(new JProperty("name", LeagueTeams()[0]["TEAM_NAME"]), new JProperty("HeroId", r["heroid"]), new JProperty("Level", r["level"]),
					new JProperty("join", r["join"]), StatCategories.Select(c => new JProperty(c, r[c])));
			}
			return new JObject(new JProperty("Hero", heroes));
		}

		/// <summary>StatTeam: the account's matches of the league (played, won, lost) and its heroes by the sets they joined.</summary>
		[Handles(StatTeam)]
		JObject TeamStatistics(JObject request)
		{
			// (an account outside a league has played none)
			JObject me = LeagueStanding(LeagueTeams(), (JArray)LeagueState["Matches"] ?? new JArray()).FirstOrDefault() ?? new JObject(new JProperty("MATCHWIN", 0), new JProperty("MATCHLOSE", 0), new JProperty("RANKING", 0));
			int won = (int)me["MATCHWIN"], lost = (int)me["MATCHLOSE"];
			return new JObject(new JProperty("FavorHero", new JArray(HeroRecords().Where(r => (int)r["team"] == MyTeamNo).OrderByDescending(r => (int)r["join"])
					.Select(r => new JObject(new JProperty("HeroId", r["heroid"]), new JProperty("Count", r["join"]))))),
				new JProperty("StrategyCard", CardStatistics(MyTeamNo)),
				new JProperty("History", new JObject(new JProperty("TotalSeason", 1), new JProperty("TotalMatch", won + lost), new JProperty("TotalMatchWin", won),
					new JProperty("TotalMatchLose", lost), new JProperty("WinningRate", won + lost > 0 ? 100 * won / (won + lost) : 0), new JProperty("AvgRanking", me["RANKING"]))));
		}

		/// <summary>LeagueSchedule {teamNo}: that team's matches (the account's against it, seen from it).</summary>
		[Handles(LeagueSchedule)]
		JObject TeamSchedule(JObject request)
		{
			int teamNo = (int?)request["teamNo"] ?? 0;
			if (!LeagueTeams().Any(t => (int)t["TEAM_NO"] == teamNo))
			{
				return Error(ErrorUnknownId, "no league team " + teamNo);
			}
			PlayLeague();
			return new JObject(new JProperty("Schedule", ScheduleOf(((JArray)LeagueState["Matches"]).Where(m => teamNo == MyTeamNo || (int)m["VS_TEAM_NO"] == teamNo), teamNo == MyTeamNo ? (int?)null : MyTeamNo)));
		}

		/// <summary>LeagueCheckTeam {teamNo}: that team's league record (rank, matches won and lost, its score: its heroes alive at the ends of
		/// its sets, as the battle library scores a team; its sets without a hero lost; its heroes' five-kill sets), its heroes' averages and
		/// most played, and its cards.</summary>
		[Handles(LeagueCheckTeam)]
		JObject CheckTeam(JObject request)
		{
			int teamNo = (int?)request["teamNo"] ?? 0;
			JObject record = LeagueStanding(LeagueTeams(), (JArray)LeagueState["Matches"] ?? new JArray()).FirstOrDefault(r => (int)r["TEAM_NO"] == teamNo);
			if (record == null)
			{
				return Error(ErrorUnknownId, "no league team " + teamNo);
			}
			List<JObject> heroes = HeroRecords().Where(r => (int)r["team"] == teamNo).ToList();
			int sets = Math.Max(1, heroes.Select(h => (int)h["join"]).DefaultIfEmpty(0).Max());
			List<List<JToken>> played = TeamSets(teamNo);
			return new JObject(new JProperty("History", new JObject(new JProperty("Ranking", record["RANKING"]), new JProperty("Score", heroes.Sum(h => (long)h["survival"])),
					new JProperty("TotalMatchWin", record["MATCHWIN"]), new JProperty("TotalMatchLose", record["MATCHLOSE"]),
					new JProperty("Perfect", played.Count(set => set.All(h => (int)h["survival"] == 1))), new JProperty("FiveKill", played.Sum(set => set.Count(h => (int)h["kill"] >= 5))),
					new JProperty("AvgKill", heroes.Sum(h => (long)h["kill"]) / sets), new JProperty("AvgAttack", heroes.Sum(h => (long)h["attack"]) / sets),
					new JProperty("AvgDefence", heroes.Sum(h => (long)h["defence"]) / sets), new JProperty("AvgHeal", heroes.Sum(h => (long)h["heal"]) / sets),
					new JProperty("AvgSpecialSkill", heroes.Sum(h => (long)h["skill"]) / sets))),
				new JProperty("FavorHero", new JArray(heroes.OrderByDescending(h => (int)h["join"]).Select(h => new JObject(new JProperty("HeroId", h["heroid"]), new JProperty("Count", h["join"]))))),
				new JProperty("StrategyCard", CardStatistics(teamNo)));
		}

		/// <summary>StatHeroDetail {heroIndex}: one of the account's heroes in the played sets: each set it joined or sat out, and its season's sums.</summary>
		[Handles(StatHeroDetail)]
		JObject HeroStatisticsDetail(JObject request)
		{
			JObject hero = Hero((int?)request["heroIndex"] ?? 0);
			if (hero == null)
			{
				return Error(ErrorUnknownId, "no hero " + request["heroIndex"]);
			}
			PlayLeague();
			JArray latest = new JArray();
			foreach (JObject match in (JArray)LeagueState["Matches"])
			{
				for (int s = 0; s < SetCount; s++)
				{
					JToken heroes = match["Sets"][s]["Heroes"];
					if (heroes != null)
					{
						latest.Add(new JObject(new JProperty("match", 1000 * (int)match["Day"] + 100 * (int)match["Hour"]), new JProperty("set", s + 1), new JProperty("team", MyTeamNo),
							new JProperty("join", heroes.Any(h => (int)h["team"] == MyTeamNo && (int)h["idx"] == (int)hero["Idx"]) ? 1 : 0)));
					}
				}
			}
			JObject record = HeroRecords().FirstOrDefault(r => (int)r["team"] == MyTeamNo && (int)r["idx"] == (int)hero["Idx"]);
			Dictionary<string, string> client = data.Find("HeroClientCSV", "HeroId", hero["HeroId"].ToString());
			// the season as the client reads it: its year, then its number (two digits)
			JObject season = new JObject(new JProperty("Season", ServerTime(Now).Year + ((int)LeagueState["SeasonId"]).ToString("00")), new JProperty("LeagueGrade", LeagueState["LeagueInfo"]["GRADE"]),
				new JProperty("TotalSet", latest.Count), new JProperty("Join", record != null ? record["join"] : 0),
				StatCategories.Where(c => c != "survival").Select(c => new JProperty(char.ToUpperInvariant(c[0]) + c.Substring(1), record != null ? record[c] : 0)));
			return new JObject(new JProperty("Hero", new JObject(new JProperty(hero["HeroId"].ToString(), new JObject(new JProperty("Name", client != null ? client["localname"] : string.Empty),
				new JProperty("Level", hero["Level"]), new JProperty("ThisSeason", season),
				new JProperty("LastSeason", new JObject(new JProperty("TotalSeason", 1), new JProperty("FirstJoinLeague", season["LeagueGrade"]), season.Properties().Where(p => p.Name != "Season" && p.Name != "LeagueGrade"))), new JProperty("LatestMatch", latest))))));
		}

		/// <summary>StatSeason: the account's season so far (by year, then season number): its league, rank, matches and heroes' sums.</summary>
		[Handles(StatSeason)]
		JObject SeasonStatistics(JObject request)
		{
			JObject me = LeagueStanding(LeagueTeams(), (JArray)LeagueState["Matches"] ?? new JArray()).FirstOrDefault(r => (int)r["TEAM_NO"] == MyTeamNo);
			if (me == null)
			{
				return new JObject(new JProperty("Season", new JObject()));
			}
			Dictionary<string, string> grade = LeagueGrade();
			List<JObject> heroes = HeroRecords().Where(r => (int)r["team"] == MyTeamNo).ToList();
			JObject season = new JObject(new JProperty("LeagueName", grade != null ? grade["league_name"] : string.Empty), new JProperty("LeagueGrade", LeagueState["LeagueInfo"]["GRADE"]),
				new JProperty("Ranking", me["RANKING"]), new JProperty("MatchJoin", (int)me["MATCHWIN"] + (int)me["MATCHLOSE"]), new JProperty("Win", me["MATCHWIN"]), new JProperty("Lose", me["MATCHLOSE"]),
				new JProperty("Kill", heroes.Sum(h => (long)h["kill"])), new JProperty("Attack", heroes.Sum(h => (long)h["attack"])), new JProperty("Defence", heroes.Sum(h => (long)h["defence"])),
				new JProperty("Heal", heroes.Sum(h => (long)h["heal"])), new JProperty("Skill", heroes.Sum(h => (long)h["skill"])));
			// the averages are a set's (the sets the team played)
			float sets = Math.Max(1, heroes.Select(h => (int)h["join"]).DefaultIfEmpty(0).Max());
			foreach (string sum in new[] { "Kill", "Attack", "Defence", "Heal", "Skill" })
			{
				season["Avg" + sum] = (long)season[sum] / sets;
			}
			// the grade's most valuable heroes (ChampBest, ChampLast: the account's hero with the most kills of each played set, how often;
			// the season's most often)
			var mvps = TeamSets(MyTeamNo).Select(s => (int)s.OrderByDescending(h => (long)h["kill"]).First()["idx"]).GroupBy(i => i).OrderByDescending(g => g.Count()).ToList();
			string gradeNo = LeagueState["LeagueInfo"]["GRADE"].ToString();
			return new JObject(new JProperty("Season", new JObject(new JProperty(ServerTime(Now).Year.ToString(), new JObject(new JProperty(LeagueState["SeasonId"].ToString(), season))))),
				new JProperty("ChampBest", new JObject(new JProperty(gradeNo, new JObject(mvps.Select(g => new JProperty(g.Key.ToString(), g.Count())))))),
				new JProperty("ChampLast", new JObject(new JProperty(gradeNo, new JObject(new JProperty(ServerTime(Now).Year.ToString(), new JObject(mvps.Take(1).Select(g => new JProperty(LeagueState["SeasonId"].ToString(), g.Key)))))))));
		}

		/// <summary>StatLeagueCategory {type, count}: the best heroes of the league in that category, at most count.</summary>
		[Handles(StatLeagueCategory)]
		JObject LeagueCategory(JObject request)
		{
			int category = Array.IndexOf(StatTypes, (string)request["type"]);
			if (category < 0)
			{
				return Error(ErrorUnknownId, "no statistics category " + request["type"]);
			}
			return new JObject(new JProperty(StatTops[category], BestHeroes(HeroRecords(), category, (int?)request["count"] ?? 0)));
		}

		/// <summary>StatLeagueTopReward {type}: once the season is over, the rewards of the category's top three places (type 1 kills ... 6
		/// skills) that the account's team holds (LeagueRewardCSV of its grade, that rank), taken once.</summary>
		[Handles(StatLeagueTopReward)]
		JObject TakeTopReward(JObject request)
		{
			int type = (int?)request["type"] ?? 0;
			if (type < 1 || type > StatCategories.Length)
			{
				return Error(ErrorUnknownId, "no statistics category " + type);
			}
			if (!SeasonOver)
			{
				return Error(ErrorLocked, "the season is not over");
			}
			if (List("StatRewardReceived").Any(t => (int)t == type))
			{
				return Error(ErrorAlreadyDone, "the category's reward is taken");
			}
			JArray best = BestHeroes(HeroRecords(), type - 1, 3), got = new JArray();
			for (int rank = 1; rank <= best.Count; rank++)
			{
				if ((string)best[rank - 1]["account"] != (string)LeagueTeams()[0]["TEAM_NAME"])
				{
					continue;
				}
				foreach (Dictionary<string, string> row in data.Rows("LeagueRewardCSV").Where(r => r["GradeId"] == LeagueState["LeagueInfo"]["GRADE"].ToString() && r["Type"] == type.ToString()
					&& r["RankMIN"] == rank.ToString() && r["RankMAX"] == rank.ToString()))
				{
					for (int item = 1; item <= 3; item++)
					{
						int kind = int.Parse(row["Item" + item + "_Kind"]);
						if (kind > 0)
						{
							got.Add(Give(kind, int.Parse(row["Item" + item + "_ObjectId"]), int.Parse(row["Item" + item + "_Amount"])));
						}
					}
				}
			}
			if (got.Count == 0)
			{
				return Error(ErrorNotComplete, "the account's team holds none of the category's top places");
			}
			List("StatRewardReceived").Add(type);
			return new JObject(new JProperty("RewardList", got));
		}
	}
}
