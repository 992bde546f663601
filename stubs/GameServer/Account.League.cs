// The game server's stand-in, the league part: the account's league against the stand-in's own teams (StarterTeamCsv's
// teams, named from it), its schedule around the time the league was first asked for, and its sets played with the battle library
// (the MatchSetting that the client replays), so that the winners it reports are the ones the client computes again.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Battle;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;

namespace GameServer
{
	public partial class Account
	{
		const int LeagueSetSummary = 20001, LeagueTeamInfo = 20002, LeagueReplay = 20003, LeagueSetStrategy = 20008, LeagueBonusInfo = 20009, LeagueStartJoin = 20010;
		const int SetCount = 3, SetMinutes = 5, TimeZoneHours = 9, LatestRewardMinutes = 120;
		static readonly object battleData = new object();
		static bool battleDataLoaded;

		JObject LeagueState { get { return (JObject)state["League"]; } }
		/// <summary>A seed's league whose season is over (SeasonOver): its matches were all played, and the league is answered with its
		/// last standing instead of a schedule.</summary>
		bool SeasonOver { get { return (bool?)LeagueState["SeasonOver"] ?? false; } }
		int MyTeamNo { get { return (int)LeagueState["MyTeamNo"]; } }

		/// <summary>The server's clock as the client reads set times (GlobalConstants.TimeZoneOffsetHour).</summary>
		static DateTime ServerTime(long unix)
		{
			return DateTimeOffset.FromUnixTimeSeconds(unix).UtcDateTime.AddHours(TimeZoneHours);
		}

		/// <summary>The game day of a time (days since 1970 on the server's clock): the days that once-a-day rules count.</summary>
		static int ServerDay(long unix)
		{
			return (int)(ServerTime(unix).Date - DateTime.UnixEpoch).TotalDays;
		}

		/// <summary>Today's game day.</summary>
		static int Today { get { return ServerDay(Now); } }

		/// <summary>The account's team and the stand-in's teams of its league, made once the account has a league.</summary>
		JArray LeagueTeams()
		{
			JArray teams = (JArray)LeagueState["Teams"];
			if (teams != null || (int)LeagueState["LeagueInfo"]["LEAGUE_NO"] == 0)
			{
				return teams ?? new JArray();
			}
			teams = new JArray(new JObject(new JProperty("TEAM_NO", MyTeamNo), new JProperty("TEAM_NAME", state["Nickname"]),
				new JProperty("ACCOUNT_NO", state["AccountNo"]), new JProperty("NPC_NO", 0)));
			int level = 3 * (int)LeagueState["LeagueInfo"]["GRADE"];
			foreach (Dictionary<string, string> row in data.Rows("StarterTeamCsv"))
			{
				JArray heroes = new JArray(Enumerable.Range(1, 5).Select(i => int.Parse(row["HeroId" + i])).Where(id => id > 0)
					.Select((id, i) => new JObject(new JProperty("HeroId", id), new JProperty("Idx", 100 * teams.Count + i + 1), new JProperty("Grade", 5), new JProperty("Level", level))));
				// the second of them (the next opponent) stands for another player's team (an account of the league), the others for NPC teams
				bool player = teams.Count == 2;
				teams.Add(new JObject(new JProperty("TEAM_NO", MyTeamNo + teams.Count), new JProperty("TEAM_NAME", row["Name"]), new JProperty("ACCOUNT_NO", player ? (int)state["AccountNo"] + teams.Count : 0),
					new JProperty("NPC_NO", player ? 0 : int.Parse(row["TeamId"])), new JProperty("FormationTypeId", int.Parse(row["FormationType"])), new JProperty("Heroes", heroes)));
			}
			LeagueState["Teams"] = teams;
			LeagueState["Matches"] = LeagueMatches(teams);
			return teams;
		}

		/// <summary>One match against each other team: the first already played (an hour ago), the next ones later today (server time); in a
		/// season that is over, all of them played, an hour apart, the last an hour ago.</summary>
		JArray LeagueMatches(JArray teams)
		{
			JArray matches = new JArray();
			DateTime now = ServerTime(Now);
			long midnight = Now + (long)(now.Date.AddDays(1) - now).TotalSeconds;
			for (int i = 1; i < teams.Count && i <= 3; i++)
			{
				// later matches stay within today while they can, and start a minute or more from now
				long start = SeasonOver ? Now - 3600 * (4 - i) : i == 1 ? Now - 3600 : Math.Max(Now + 60 * (i - 1), Math.Min(Now + 1800 + 3600 * (i - 2), midnight - (SetCount * SetMinutes + 1) * 60 * (4 - i)));
				int day = (int)ServerTime(start).DayOfWeek;
				int hour = matches.Count(m => (int)m["Day"] == day) + 1;
				JArray sets = new JArray(Enumerable.Range(0, SetCount).Select(s => new JObject(new JProperty("TIME", start + s * SetMinutes * 60), new JProperty("WIN", 0),
					new JProperty("MY_STRATEGYCARD", new JArray(0, 0)), new JProperty("TARGET_HERO", -1), new JProperty("TEAM_STANCE", (int)HeroOrder.Defensive))));
				matches.Add(new JObject(new JProperty("Day", day), new JProperty("Hour", hour), new JProperty("MATCH_NO", i), new JProperty("VS_TEAM_NO", teams[i]["TEAM_NO"]), new JProperty("Sets", sets)));
			}
			return matches;
		}

		/// <summary>Plays each set whose time has come with the battle library, once; the set keeps its setting, summary and winner.</summary>
		void PlayLeague()
		{
			LeagueTeams();
			foreach (JObject match in (JArray)LeagueState["Matches"] ?? new JArray())
			{
				for (int s = 1; s <= SetCount; s++)
				{
					JObject set = (JObject)match["Sets"][s - 1];
					if ((long)set["TIME"] > Now || set["Setting"] != null)
					{
						continue;
					}
					MatchSetting setting = LeagueSetting(match, s);
					BattleBase battle = new PlainBattle(setting);
					MatchResult result = battle.Run();
					set["Setting"] = JToken.FromObject(setting);
					set["Summary"] = JToken.FromObject(result);
					set["WIN"] = result.WinnerTeamId;
					set["Stats"] = BattleStats(result, result.LeftTeam, result.RightTeam);
					set["Heroes"] = new JArray(new[] { result.LeftTeam, result.RightTeam }.SelectMany(team => team.Heroes.Select(h => new JObject(new JProperty("team", team.TeamId),
						new JProperty("heroid", h.HeroId), new JProperty("idx", h.HeroIndex), new JProperty("level", h.Level), new JProperty("kill", h.KillCount),
						new JProperty("attack", h.TotalAttackGiven), new JProperty("defence", h.TotalDamageTaken), new JProperty("survival", h.IsDead ? 0 : 1),
						new JProperty("heal", h.HealGiven), new JProperty("skill", h.SkillUseCount)))));
					set["Cards"] = new JObject(new[] { result.LeftTeam, result.RightTeam }.Select(team => new JProperty(team.TeamId.ToString(), new JArray(team.StrategyCardUsed.Select(u => u.Key)))));
				}
			}
		}

		/// <summary>A team's figures of a played battle: kills, deaths, damage, heroes alive (its own and the rival's), its best kills, seconds,
		/// both teams' powers, the different strategy cards it used and how many times.</summary>
		static JObject BattleStats(MatchResult result, TeamBattleStats mine, TeamBattleStats rival)
		{
			return new JObject(new JProperty("KILL", mine.Heroes.Sum(h => h.KillCount)), new JProperty("DIED", mine.Heroes.Count(h => h.IsDead)),
				new JProperty("DAMAGE", mine.Heroes.Sum(h => (long)h.TotalAttackGiven)), new JProperty("LIVE", mine.Heroes.Count(h => !h.IsDead)),
				new JProperty("RIVALLIVE", rival.Heroes.Count(h => !h.IsDead)), new JProperty("MAXKILL", mine.Heroes.Max(h => h.KillCount)),
				new JProperty("SECONDS", result.EndFrame / Math.Max(1, result.FramePerSecond)), new JProperty("POWER", mine.TeamPower), new JProperty("RIVALPOWER", rival.TeamPower),
				new JProperty("CARDS", mine.StrategyCardUsed.Select(u => u.Key).Distinct().Count()), new JProperty("USES", mine.StrategyCardUsed.Count));
		}

		// LeagueGoldTeamPowerCompare's names, from the strongest side to the weakest
		static readonly string[] PowerCompares = { "Excellent", "Good", "Fair", "Bad", "Poor" };

		/// <summary>The reward bonus of a played battle (A.LeagueRewardBonusInfo) from its figures: the team power compared by the account's
		/// share of the two teams' powers (the client's gauge of a match) in fifths, and the bonus gold that the client's result estimates.</summary>
		JObject RewardBonus(bool won, JObject stats)
		{
			double share = (long)stats["POWER"] / Math.Max(1.0, (long)stats["POWER"] + (long)stats["RIVALPOWER"]);
			JObject bonus = new JObject(new JProperty("Result", won ? 1 : 0), new JProperty("PlayTime", stats["SECONDS"]), new JProperty("LiveHero", stats["LIVE"]),
				new JProperty("RivalLiveHero", stats["RIVALLIVE"]), new JProperty("KillHero", stats["KILL"]), new JProperty("HeroMaxKill", stats["MAXKILL"]),
				new JProperty("UseCard", stats["CARDS"]), new JProperty("UseCount", stats["USES"]), new JProperty("TeamPower", PowerCompares[Math.Min(4, (int)(5 * (1 - share)))]), new JProperty("GoldSumRate", 1.0));
			bonus["BonusGoldTotal"] = BonusGold(bonus);
			return bonus;
		}

		/// <summary>The bonus gold that the client's league result adds to a set's gold (SceneCommonLeagueResult, A.LeagueGoldRepository):
		/// reward_setwin times the team power's ratio of the first LeagueGoldCSV row that checks just one condition and meets it; the
		/// result's share, and each share whose line (Type) is above 1 (the result's then twice).</summary>
		int BonusGold(JObject bonus)
		{
			Dictionary<string, string> grade = LeagueGrade();
			int result = (int)bonus["Result"], time = (int)bonus["PlayTime"], total = 0;
			// each condition: the columns a row fills to check it (KillHero or LiveHero, MinSec and MaxSec) and whether the row's values meet it
			var conditions = new (string Columns, Func<Func<string, int>, bool> Meets)[] {
				("Result", r => r("Result") == result),
				("Result Hero", r => r("Result") == result && r(result == 0 ? "KillHero" : "LiveHero") == (int)bonus[result == 0 ? "KillHero" : "LiveHero"]),
				("Result Sec", r => r("Result") == result && r("MinSec") <= time && time <= r("MaxSec")),
				("UseCard", r => r("UseCard") == (int)bonus["UseCard"]), ("UseCount", r => r("UseCount") == (int)bonus["UseCount"]), ("HeroMaxKill", r => r("HeroMaxKill") == (int)bonus["HeroMaxKill"]) };
			foreach (var condition in conditions)
			{
				Dictionary<string, string> row = data.Rows("LeagueGoldCSV").OrderBy(r => int.Parse(r["Id"])).FirstOrDefault(r => condition.Columns == string.Join(" ", new[] {
					r["Result"] != "" ? "Result" : null, r["KillHero"] != "" || r["LiveHero"] != "" ? "Hero" : null, r["MinSec"] != "" && r["MaxSec"] != "" ? "Sec" : null,
					r["UseCard"] != "" ? "UseCard" : null, r["UseCount"] != "" ? "UseCount" : null, r["HeroMaxKill"] != "" ? "HeroMaxKill" : null }.Where(c => c != null))
					&& condition.Meets(c => int.Parse(r[c])));
				int share = row == null || grade == null ? 0 : (int)(int.Parse(grade["reward_setwin"]) * float.Parse(row[(string)bonus["TeamPower"]], System.Globalization.CultureInfo.InvariantCulture));
				total += (condition.Columns == "Result" ? share : 0) + (row != null && int.Parse(row["Type"]) > 1 ? share : 0);
			}
			return total;
		}

		/// <summary>The battle library's tables, read once from the data's text tables (as the client reads them from csvdb.db).</summary>
		public static void LoadBattleData(string dataDir)
		{
			lock (battleData)
			{
				if (battleDataLoaded)
				{
					return;
				}
				string db = Path.Combine(dataDir, "db");
				HeroDataRepository.Instance.Load(Path.Combine(db, "HeroDataJson.json"));
				SkillDataRepository.Instance.Load(Path.Combine(db, "SkillDataJSON.json"));
				TargetingRuleCache.Instance.Load(Path.Combine(db, "TargetingRuleCacheJson.json"));
				HeroStatRepository.Instance.Load(Path.Combine(db, "HeroGradeUpCsv.csv"), Path.Combine(db, "HeroStatTableCSV.csv"));
				FormationRepository.Instance.Load(Path.Combine(db, "FormationJson.json"));
				BattleGroundDataRepository.Instance.Load(Path.Combine(db, "BattleGroundDataJson.json"));
				CardDataRepository.Instance.Load(Path.Combine(db, "CardDataJson.json"));
				FormationBuffRepository.Instance.Load(Path.Combine(db, "FormationBuffCSV.csv"));
				battleDataLoaded = true;
			}
		}

		/// <summary>The set's match: the account's league team (its PVE team while it has none) with the set's strategy, left, against the opponent.</summary>
		MatchSetting LeagueSetting(JObject match, int setNo)
		{
			LoadBattleData(data.DataDir);
			JObject set = (JObject)match["Sets"][setNo - 1];
			MatchMetadata metadata = MatchMetadata.CreateLeagueMetadata((int)LeagueState["SeasonId"], (int)LeagueState["LeagueInfo"]["LEAGUE_NO"], (int)match["Day"], (int)match["Hour"], setNo, (int)match["MATCH_NO"]);
			TeamSetting mine = LeagueTeamSetting((JObject)LeagueTeams()[0]);
			mine.InitialOrder = (HeroOrder)(int)set["TEAM_STANCE"];
			mine.InitialTarget = (int)set["TARGET_HERO"];
			foreach (int card in set["MY_STRATEGYCARD"].Select(c => (int)c).Where(c => c > 0))
			{
				mine.StrategyCards.Add(card);
			}
			TeamSetting enemy = LeagueTeamSetting((JObject)LeagueTeams().First(t => (int)t["TEAM_NO"] == (int)match["VS_TEAM_NO"]));
			return new MatchSetting(metadata, MatchTypes.League, "Default", mine, enemy);
		}

		/// <summary>A team's heroes (slot, hero) and formation: the stand-in's own, or the account's LEAGUE (else PVE) team.</summary>
		List<JObject> LeagueHeroes(JObject team, out FormationTypes formation)
		{
			JToken own = team["Heroes"] != null ? team : List("TeamList").FirstOrDefault(t => (string)t["Category"] == "LEAGUE") ?? List("TeamList").First(t => (string)t["Category"] == "PVE");
			formation = (FormationTypes)(int)own["FormationTypeId"];
			if (team["Heroes"] != null)
			{
				return team["Heroes"].Cast<JObject>().ToList();
			}
			return Enumerable.Range(1, 5).Select(i => Hero((int?)own["HeroIdx" + i] ?? 0)).ToList();
		}

		TeamSetting LeagueTeamSetting(JObject team)
		{
			FormationTypes formation;
			List<JObject> heroes = LeagueHeroes(team, out formation);
			TeamSetting setting = new TeamSetting { TeamId = (int)team["TEAM_NO"], AccountId = (int)team["ACCOUNT_NO"], TeamName = (string)team["TEAM_NAME"], Formation = formation };
			for (int slot = 0; slot < heroes.Count; slot++)
			{
				if (heroes[slot] != null)
				{
					int heroId = (int)heroes[slot]["HeroId"], skin = (int?)heroes[slot]["SkinId"] ?? 0;
					Dictionary<string, string> skinRow = data.Find("SkinClientCSV", "HeroId", heroId.ToString());
					setting.DeployHeroSetting(slot, new HeroSetting { HeroId = heroId, HeroIndex = (int)heroes[slot]["Idx"], Grade = (int)heroes[slot]["Grade"], Level = (int)heroes[slot]["Level"],
						Skin = new SkinSetting { Id = skin > 0 || skinRow == null ? skin : int.Parse(skinRow["SkinId"]) } });
				}
			}
			return setting;
		}

		/// <summary>The League reply's computed parts: teams, schedule (day, hour, set), standing and the set rewards taken.</summary>
		void AddLeagueSchedule(JObject reply)
		{
			JArray teams = LeagueTeams();
			JArray matches = (JArray)LeagueState["Matches"] ?? new JArray();
			reply.Remove("Teams");
			reply.Remove("Matches");
			reply.Remove("Tournament");
			List<JObject> standing = LeagueStanding(teams, matches);
			reply["LeagueTeam"] = new JArray(teams.Select(t => new JObject(new JProperty("TEAM_NO", t["TEAM_NO"]), new JProperty("TEAM_NAME", t["TEAM_NAME"]), new JProperty("ACCOUNT_NO", t["ACCOUNT_NO"]),
				new JProperty("NPC_NO", t["NPC_NO"]), new JProperty("RANKING", standing.First(s => (int)s["TEAM_NO"] == (int)t["TEAM_NO"])["RANKING"]))));
			reply["Schedule"] = teams.Count > 0 && !SeasonOver ? ScheduleOf(matches, null) : null;
			if (SeasonOver)
			{
				reply["LastStanding"] = new JArray(standing);
			}
			reply["LeagueReward"] = new JArray(matches.SelectMany(m => m["Sets"].Select((s, i) => s["Reward"] == null ? null : new JObject(new JProperty("Day", m["Day"]), new JProperty("Hour", m["Hour"]),
				new JProperty("Set", i + 1), new JProperty("isReceivedReward", "Y"), new JProperty("RewardGold", s["Reward"]))).Where(r => r != null)));
			if (standing.Count > 0)
			{
				reply["StandingHistory"] = new JObject(new JProperty("DAY" + Math.Max(1, (int)ServerTime(Now).DayOfWeek), new JArray(standing)));
			}
		}

		/// <summary>The schedule (day, hour, set) of these matches of the account, against their opponents, or (seen from an opponent) against vs.</summary>
		static JObject ScheduleOf(IEnumerable<JToken> matches, int? vs)
		{
			JObject days = new JObject();
			foreach (JObject match in matches)
			{
				JObject hours = (JObject)(days[match["Day"].ToString()] ?? (days[match["Day"].ToString()] = new JObject(new JProperty("Hour", new JObject()))))["Hour"];
				hours[match["Hour"].ToString()] = new JObject(new JProperty("MATCH_NO", match["MATCH_NO"]), new JProperty("match_order", match["MATCH_NO"]), new JProperty("VS_TEAM_NO", vs ?? (int)match["VS_TEAM_NO"]),
					new JProperty("Set", new JObject(match["Sets"].Select((s, i) => new JProperty((i + 1).ToString(), new JObject(((JObject)s).Properties()
						.Where(p => p.Name != "Setting" && p.Name != "Summary" && p.Name != "Reward" && p.Name != "Stats" && p.Name != "Heroes" && p.Name != "Cards").Select(p => new JProperty(p.Name, p.Value))))))));
			}
			return new JObject(new JProperty("Day", days));
		}

		/// <summary>A team's power as the client rates a league team (LeagueTeamInfo.GetTeamBattlepower): the battle library's rating of its setting.</summary>
		int TeamPower(JObject team)
		{
			LoadBattleData(data.DataDir);
			return (int)Battle.Team.FromSetting(LeagueTeamSetting(team)).RatePower().TotalPower;
		}

		/// <summary>Each team's won and lost matches (a match is won with more than half of its sets) and rank by wins.</summary>
		List<JObject> LeagueStanding(JArray teams, JArray matches)
		{
			List<JObject> records = teams.Select(t => new JObject(new JProperty("TEAM_NO", t["TEAM_NO"]), new JProperty("MATCHWIN", 0), new JProperty("MATCHLOSE", 0),
				new JProperty("KILL", 0), new JProperty("DIED", 0), new JProperty("DAMAGE", 0), new JProperty("TEAMPOWER", TeamPower((JObject)t)))).ToList();
			foreach (JObject match in matches.Cast<JObject>().Where(m => m["Sets"].All(s => s["Setting"] != null)))
			{
				int mine = match["Sets"].Count(s => (int)s["WIN"] == MyTeamNo);
				bool won = mine * 2 > SetCount;
				JObject me = records[0], other = records.First(r => (int)r["TEAM_NO"] == (int)match["VS_TEAM_NO"]);
				(won ? me : other)["MATCHWIN"] = (int)(won ? me : other)["MATCHWIN"] + 1;
				(won ? other : me)["MATCHLOSE"] = (int)(won ? other : me)["MATCHLOSE"] + 1;
				foreach (string stat in new[] { "KILL", "DIED", "DAMAGE" })
				{
					me[stat] = match["Sets"].Sum(s => (long)s["Stats"][stat]) + (long)me[stat];
				}
			}
			List<JObject> ranked = records.OrderByDescending(r => (int)r["MATCHWIN"]).ThenBy(r => (int)r["MATCHLOSE"]).ThenBy(r => (int)r["TEAM_NO"]).ToList();
			for (int i = 0; i < ranked.Count; i++)
			{
				ranked[i]["RANKING"] = i + 1;
			}
			return records;
		}

		JObject LeagueMatch(int day, int hour)
		{
			return (JObject)((JArray)LeagueState["Matches"] ?? new JArray()).FirstOrDefault(m => (int)m["Day"] == day && (int)m["Hour"] == hour);
		}

		/// <summary>The set a request names ({day, hour, set}; played: one that has been played), else null and the error to answer.</summary>
		JObject LeagueSet(JObject request, bool played, out JObject match, out JObject error)
		{
			PlayLeague();
			match = LeagueMatch((int?)request["day"] ?? 0, (int?)request["hour"] ?? 0);
			int setNo = (int?)request["set"] ?? 0;
			JObject set = match != null && setNo >= 1 && setNo <= SetCount ? (JObject)match["Sets"][setNo - 1] : null;
			error = set == null || (played && set["Summary"] == null) ? Error(ErrorUnknownId, "no " + (played ? "played " : "") + "league set " + request["day"] + "/" + request["hour"] + "/" + request["set"]) : null;
			return error == null ? set : null;
		}

		/// <summary>LeagueTeamInfo {idAccount, idNPC}: that team's formation and heroes.</summary>
		[Handles(LeagueTeamInfo)]
		JObject LeagueTeamDetail(JObject request)
		{
			JObject team = (JObject)LeagueTeams().FirstOrDefault(t => (int)t["ACCOUNT_NO"] == ((int?)request["idAccount"] ?? 0) && (int)t["NPC_NO"] == ((int?)request["idNPC"] ?? 0));
			if (team == null)
			{
				return Error(ErrorUnknownId, "no league team of account " + request["idAccount"] + " or npc " + request["idNPC"]);
			}
			FormationTypes formation;
			List<JObject> heroes = LeagueHeroes(team, out formation);
			return new JObject(new JProperty("ACCOUNT_NO", team["ACCOUNT_NO"]), new JProperty("NPC_NO", team["NPC_NO"]), new JProperty("FormationId", (int)formation),
				new JProperty("FormationBuffFront", 0), new JProperty("FormationBuffRear", 0), new JProperty("FormationBuffCommon", 0),
				new JProperty("HERO_LIST", new JArray(heroes.Select((h, slot) => h == null ? null : new JObject(new JProperty("Slot", slot + 1), new JProperty("HeroData", h))).Where(h => h != null))));
		}

		/// <summary>LeagueSetStrategy {day, hour, set, card1Code, card1, card2Code, card2, targetHeroId, order}: a set not started yet takes the
		/// strategy (code 1 puts the card in its slot, 2 takes it out).</summary>
		[Handles(LeagueSetStrategy)]
		JObject SetLeagueStrategy(JObject request)
		{
			JObject match, error;
			JObject set = LeagueSet(request, false, out match, out error);
			if (set == null)
			{
				return error;
			}
			if ((long)set["TIME"] <= Now)
			{
				return Error(ErrorLocked, "the set has started");
			}
			for (int slot = 0; slot < 2; slot++)
			{
				int code = (int?)request["card" + (slot + 1) + "Code"] ?? 0;
				if (code != 0)
				{
					set["MY_STRATEGYCARD"][slot] = code == 1 ? (int?)request["card" + (slot + 1)] ?? 0 : 0;
				}
			}
			set["TARGET_HERO"] = (int?)request["targetHeroId"] ?? -1;
			set["TEAM_STANCE"] = (int?)request["order"] ?? (int)HeroOrder.Defensive;
			return new JObject(new JProperty("Day", match["Day"]), new JProperty("Hour", match["Hour"]), new JProperty("Set", request["set"]),
				new JProperty("TeamStance", set["TEAM_STANCE"]), new JProperty("TargetHero", set["TARGET_HERO"]),
				new JProperty("Slot1", set["MY_STRATEGYCARD"][0]), new JProperty("Slot2", set["MY_STRATEGYCARD"][1]));
		}

		/// <summary>A played battle's MatchSetting as its replay's reply: the setting itself, with the success code.</summary>
		static JObject Replay(JToken setting)
		{
			JObject reply = (JObject)setting.DeepClone();
			reply["S"] = 0;
			return reply;
		}

		/// <summary>LeagueReplay {day, hour, set}: the played set's MatchSetting itself (the reply has no envelope).</summary>
		[Handles(LeagueReplay)]
		JObject ReplayLeagueSet(JObject request)
		{
			JObject match, error;
			JObject set = LeagueSet(request, true, out match, out error);
			if (set == null)
			{
				return error;
			}
			return Replay(set["Setting"]);
		}

		/// <summary>LeagueSetSummary {day, hour, set, flag}: the played set's battle summary, then (char 2) the reply: its gold, given once
		/// (LeagueGradeCSV's reward_setwin or reward_setlose, and the bonus of its reward bonus), and its match's latest reward.</summary>
		[Handles(LeagueSetSummary)]
		JObject LeagueSummary(JObject request)
		{
			JObject match, error;
			JObject set = LeagueSet(request, true, out match, out error);
			if (set == null)
			{
				return error;
			}
			JArray got = new JArray();
			Dictionary<string, string> grade = LeagueGrade();
			if (set["Reward"] == null && grade != null)
			{
				bool won = (int)set["WIN"] == MyTeamNo;
				int gold = SetGold(grade, won, RewardBonus(won, (JObject)set["Stats"]));
				set["Reward"] = gold;
				got.Add(Give(2, 1, gold));
				// a match watched in time (the client's dwLeagueLatestRewardAvailableMin after the set) gives the latest reward, once
				if (match["LatestReward"] == null && Now < (long)set["TIME"] + LatestRewardMinutes * 60)
				{
					match["LatestReward"] = true;
					got.Add(LatestReward(grade));
				}
			}
			JObject reply = new JObject(new JProperty("NewObjectList", got),
				new JProperty("MatchInfo", new JObject(new JProperty("Day", match["Day"]), new JProperty("Hour", match["Hour"]), new JProperty("Set", request["set"]))),
				new JProperty("LeagueRewardBonus", RewardBonus((int)set["WIN"] == MyTeamNo, (JObject)set["Stats"])));
			return new JObject(new JProperty("S", 0), new JProperty("LoginKey", LoginKey), new JProperty("Data", reply), new JProperty("UserInfo", UserInfo), new JProperty("Lead", set["Summary"]));
		}

		/// <summary>The LeagueGradeCSV row of the account's league grade.</summary>
		Dictionary<string, string> LeagueGrade()
		{
			return data.Find("LeagueGradeCSV", "LeagueGradeId", LeagueState["LeagueInfo"]["GRADE"].ToString());
		}

		/// <summary>A played set's gold as the client's result shows it: LeagueGradeCSV's reward_setwin or reward_setlose, and the bonus of its
		/// reward bonus.</summary>
		static int SetGold(Dictionary<string, string> grade, bool won, JObject bonus)
		{
			return int.Parse(grade[won ? "reward_setwin" : "reward_setlose"]) + (int)bonus["BonusGoldTotal"];
		}

		/// <summary>LeagueGradeCSV's latest reward (of a match watched in time), given.</summary>
		JObject LatestReward(Dictionary<string, string> grade)
		{
			return Give(int.Parse(grade["latest_reward_kind"]), int.Parse(grade["latest_reward_objectid"]), int.Parse(grade["latest_reward_amount"]));
		}

		/// <summary>LeagueBonusInfo {days, hours, sets}: the reward bonus of each of those played sets, by day, hour and set.</summary>
		[Handles(LeagueBonusInfo)]
		JObject SetBonuses(JObject request)
		{
			PlayLeague();
			JObject bonuses = new JObject();
			JArray days = (JArray)request["days"] ?? new JArray(), hours = (JArray)request["hours"] ?? new JArray(), sets = (JArray)request["sets"] ?? new JArray();
			for (int i = 0; i < days.Count && i < hours.Count && i < sets.Count; i++)
			{
				JObject match = LeagueMatch((int)days[i], (int)hours[i]);
				int setNo = (int)sets[i];
				JToken set = match != null && setNo >= 1 && setNo <= SetCount ? match["Sets"][setNo - 1] : null;
				if (set != null && set["Stats"] != null)
				{
					JObject day = (JObject)(bonuses[days[i].ToString()] ?? (bonuses[days[i].ToString()] = new JObject()));
					JObject hour = (JObject)(day[hours[i].ToString()] ?? (day[hours[i].ToString()] = new JObject()));
					hour[setNo.ToString()] = RewardBonus((int)set["WIN"] == MyTeamNo, (JObject)set["Stats"]);
				}
			}
			return new JObject(new JProperty("LeagueRewardBonus", bonuses));
		}

		/// <summary>LeagueStartJoin: the account joins the beginners' league (grade 1, as the application popup shows) at once, with its PVE team;
		/// the join does the guide quest that opens the league (QuestMissionCSV's goal type 3002), whose changed node the reply carries.</summary>
		[Handles(LeagueStartJoin)]
		JObject StartLeague(JObject request)
		{
			if ((int)LeagueState["LeagueInfo"]["LEAGUE_NO"] > 0 || (int)LeagueState["LeagueStartTime"] > 0)
			{
				return Error(ErrorAlreadyDone, "already in the league");
			}
			LeagueState["LeagueStartTime"] = Now;
			LeagueState["LeagueInfo"] = new JObject(new JProperty("GRADE", 1), new JProperty("LEAGUE_NO", 1));
			LeagueState["MyTeamNo"] = 1;
			CountMissions("3002", 1);
			return new JObject(new JProperty("LeagueStartTime", Now), new JProperty("TeamList", state["TeamList"]));
		}
	}
}
