// The game server's stand-in, the lobby's part: conquests (timed hero expeditions with friends' help), research, the cheat console,
// and the missions' progress that the ticker and the guide quest follow.
using System;
using System.Collections.Generic;
using System.Linq;
using Battle;
using Newtonsoft.Json.Linq;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;

namespace GameServer
{
	public partial class Account
	{
		/// <summary>A conquest's end: its ConquestCSV PlayTime after its start, an hour less for each friend invited.</summary>
		long ConquestEnd(JObject conquest, Dictionary<string, string> row)
		{
			return (long)conquest["StartTime"] + int.Parse(row["PlayTime"]) * 60 - (int)conquest["InviteCount"] * 3600;
		}

		/// <summary>ConquestList: the account's conquests; each enabled ConquestCSV row open to the account's rank, not yet in the
		/// list and past its reopen time, joins it.</summary>
		[Handles(140000)]
		JObject ConquestList(JObject request)
		{
			JArray list = List("ConquestList");
			JObject reopen = (JObject)(state["ConquestReopen"] ?? (state["ConquestReopen"] = new JObject()));
			foreach (Dictionary<string, string> row in data.Rows("ConquestCSV"))
			{
				if (row["IsEnabled"] != "1" || int.Parse(row["OpenRank"]) > (int)UserInfo["Rank"] || list.Any(c => c["ConquestId"].ToString() == row["ConquestId"])
					|| (long?)reopen[row["ConquestId"]] > Now)
				{
					continue;
				}
				list.Add(new JObject(new JProperty("Idx", NextIdx()), new JProperty("ConquestId", int.Parse(row["ConquestId"])), new JProperty("InviteCount", 0),
					new JProperty("IsRun", "N"), new JProperty("PlayTime", int.Parse(row["PlayTime"])), new JProperty("StartTime", 0), new JProperty("CreateTime", Now),
					new JProperty("SuccessRate", 0), new JProperty("Hero", new JArray()), new JProperty("Result", null)));
			}
			return Pick("ConquestList");
		}

		/// <summary>A hero as the client builds it from the same HeroInfo (HeroSettingFactory): grade, level, worn items, runes, skin.</summary>
		HeroSetting BattleHeroSetting(JObject hero)
		{
			HeroSetting setting = new HeroSetting { HeroIndex = (int)hero["Idx"], HeroId = (int)hero["HeroId"], Grade = (int)hero["Grade"], Level = (int)hero["Level"] };
			for (int slot = 1; slot <= 5; slot++)
			{
				ItemSetting item = ItemSetting.Create((int?)hero["EquipmentIdx" + slot] ?? 0, (int?)hero["EquipmentId" + slot] ?? 0, (int?)hero["EquipmentEnchant" + slot] ?? 0);
				if (item != null)
				{
					setting.ItemTable[(ItemSlot)slot] = item;
				}
			}
			for (int slot = 1; slot <= 9; slot++)
			{
				JObject rune = Rune((int?)hero["RuneIdx" + slot] ?? 0);
				Dictionary<string, string> row = rune == null ? null : data.Find("RuneCsv", "RuneID", rune["RuneId"].ToString());
				if (row != null)
				{
					setting.RuneTable.Add((RuneSlot)slot, new RuneStat((int)hero["HeroId"], (int)rune["Idx"], (ItemStatType)int.Parse(row["Stat"]), (float)rune["RuneStatValue"], (RuneGrade)(int)rune["RuneGrade"]));
				}
			}
			if (((int?)hero["SkinId"] ?? 0) != 0)
			{
				setting.Skin = new SkinSetting((int?)hero["SkinIdx"] ?? 0, (int)hero["SkinId"], (int?)hero["SkinOptionEnchant1"] ?? 0, (int?)hero["SkinOptionEnchant2"] ?? 0, (int?)hero["SkinOptionEnchant3"] ?? 0);
			}
			return setting;
		}

		/// <summary>A conquest's success rate in percent, as the client computes it for the same heroes (GamePlayerConquest.CalculateConquestSuccessRatio):
		/// each hero's power, times HeroGradeTableCSV's ConquestPowerRatio of its grade and 2.5 for a type the conquest is weak to, over
		/// the conquest's Power, halved, between 5 and 100 %.</summary>
		int SuccessRate(List<int> heroes, Dictionary<string, string> row)
		{
			OpenStore();
			LoadBattleData(data.DataDir);
			float power = 0f;
			foreach (JObject hero in heroes.Select(Hero))
			{
				Hero2 battleHero = Hero2.FromSetting(BattleHeroSetting(hero));
				Dictionary<string, string> grade = data.Find("HeroGradeTableCSV", "Grade", hero["Grade"].ToString());
				float ratio = grade != null ? float.Parse(grade["ConquestPowerRatio"], System.Globalization.CultureInfo.InvariantCulture) : 1f;
				bool weak = row["Weakness1"] == battleHero.HeroType.ToString() || row["Weakness2"] == battleHero.HeroType.ToString();
				power += weak ? battleHero.TotalPower * 2.5f * ratio : battleHero.TotalPower * ratio;
			}
			return (int)Math.Round(Math.Min(Math.Max(power / Math.Max(1, int.Parse(row["Power"])) * 0.5f, 0.05f), 1f) * 100);
		}

		/// <summary>ConquestFriendList: the friends who have not helped in a conquest today.</summary>
		[Handles(140002)]
		JObject ConquestFriends(JObject request)
		{
			return new JObject(new JProperty("ConquestFriend", new JArray(List("FriendList").Select(f => (int)f["AccountNo"])
				.Where(no => !List("ConquestFriendUsed").Any(u => (int)u["AccountNo"] == no && ServerDay((long)u["Time"]) == Today)))));
		}

		JObject Conquest(JObject request)
		{
			return (JObject)List("ConquestList").FirstOrDefault(c => (int)c["Idx"] == ((int?)request["conquestIdx"] ?? 0));
		}

		/// <summary>ConquestSend {conquestIdx, heroIndexes, friends}: the account's heroes (up to MaxHeroCount, none on another
		/// conquest) and friends (up to MaxFriendCount, each once a day) start a conquest not started yet, at the success rate of
		/// the heroes' power.</summary>
		[Handles(140003)]
		JObject ConquestSend(JObject request)
		{
			JObject conquest = Conquest(request);
			Dictionary<string, string> row = conquest == null ? null : data.Find("ConquestCSV", "ConquestId", conquest["ConquestId"].ToString());
			if (row == null)
			{
				return Error(ErrorUnknownId, "no conquest " + request["conquestIdx"]);
			}
			if ((string)conquest["IsRun"] == "Y" || conquest["Result"].Type != JTokenType.Null)
			{
				return Error(ErrorAlreadyDone, "conquest " + conquest["Idx"] + " already started");
			}
			List<int> heroes = ((JArray)request["heroIndexes"] ?? new JArray()).Select(h => (int)h).ToList();
			List<int> friends = ((JArray)request["friends"] ?? new JArray()).Select(f => (int)f).ToList();
			List<int> busy = List("ConquestList").Where(c => (string)c["IsRun"] == "Y").SelectMany(c => c["Hero"].Select(h => (int)h)).ToList();
			if (heroes.Count == 0 || heroes.Count > int.Parse(row["MaxHeroCount"]) || heroes.Any(h => Hero(h) == null || busy.Contains(h)))
			{
				return Error(ErrorUnknownId, "heroes that cannot go: " + string.Join(",", heroes));
			}
			JArray used = List("ConquestFriendUsed");
			if (friends.Count > int.Parse(row["MaxFriendCount"]) || friends.Any(f => !List("FriendList").Any(x => (int)x["AccountNo"] == f) || used.Any(u => (int)u["AccountNo"] == f && ServerDay((long)u["Time"]) == Today)))
			{
				return Error(ErrorUnknownId, "friends that cannot help: " + string.Join(",", friends));
			}
			foreach (int friend in friends)
			{
				used.Add(new JObject(new JProperty("AccountNo", friend), new JProperty("Time", Now)));
			}
			conquest["IsRun"] = "Y";
			conquest["StartTime"] = Now;
			conquest["InviteCount"] = friends.Count;
			conquest["Hero"] = new JArray(heroes);
			conquest["SuccessRate"] = SuccessRate(heroes, row);
			return new JObject(new JProperty("ConquestInfo", conquest));
		}

		/// <summary>Ends a conquest: it succeeds at its success rate; a success gives its rewards and hero xp (with the research lab's
		/// ConquestBonusExp, as ConquestInfo_Detail shows it); it leaves the list and reopens after ReopenTime hours.</summary>
		JObject EndConquest(JObject conquest)
		{
			Dictionary<string, string> row = data.Find("ConquestCSV", "ConquestId", conquest["ConquestId"].ToString());
			bool success = Random.Shared.Next(100) < (int)conquest["SuccessRate"];
			JArray got = new JArray();
			for (int i = 1; success && i <= 3; i++)
			{
				int kind = int.Parse(row["Reward" + i + "_Kind"]);
				if (kind > 0)
				{
					got.Add(Give(kind, int.Parse(row["Reward" + i + "_ObjectId"]), int.Parse(row["Reward" + i + "_Amount"])));
				}
			}
			JArray heroes = new JArray();
			foreach (JObject hero in conquest["Hero"].Select(h => Hero((int)h)).Where(h => success && h != null))
			{
				GainXP(hero, int.Parse(row["HeroExp"]) + (int)(int.Parse(row["HeroExp"]) * ResearchBonus("hero", "ConquestBonusExp")));
				heroes.Add(hero);
			}
			conquest.Remove();
			JObject reopen = (JObject)(state["ConquestReopen"] ?? (state["ConquestReopen"] = new JObject()));
			reopen[row["ConquestId"]] = Now + (long)(double.Parse(row["ReopenTime"], System.Globalization.CultureInfo.InvariantCulture) * 3600);
			return new JObject(new JProperty("Idx", conquest["Idx"]), new JProperty("Success", success ? "Y" : "N"), new JProperty("Reward", got), new JProperty("RewardHeroXp", heroes));
		}

		/// <summary>ConquestReward {conquestIdx}: a started conquest whose time is up (or that was finished) ends.</summary>
		[Handles(140004)]
		JObject ConquestReward(JObject request)
		{
			JObject conquest = Conquest(request);
			if (conquest == null || (long)conquest["StartTime"] == 0)
			{
				return Error(ErrorUnknownId, "no started conquest " + request["conquestIdx"]);
			}
			if ((string)conquest["IsRun"] == "Y" && ConquestEnd(conquest, data.Find("ConquestCSV", "ConquestId", conquest["ConquestId"].ToString())) > Now)
			{
				return Error(ErrorNotComplete, "conquest " + conquest["Idx"] + " is not over");
			}
			JObject result = EndConquest(conquest);
			return new JObject(new JProperty("ConquestResult", result), new JProperty("ConquestList", List("ConquestList")));
		}

		/// <summary>ConquestRewardAll: every conquest whose time is up ends.</summary>
		[Handles(140005)]
		JObject ConquestRewardAll(JObject request)
		{
			List<JObject> over = List("ConquestList").Cast<JObject>().Where(c => (long)c["StartTime"] > 0
				&& ((string)c["IsRun"] != "Y" || ConquestEnd(c, data.Find("ConquestCSV", "ConquestId", c["ConquestId"].ToString())) <= Now)).ToList();
			if (over.Count == 0)
			{
				return Error(ErrorNotComplete, "no conquest is over");
			}
			return new JObject(new JProperty("ConquestResult", new JArray(over.Select(EndConquest))), new JProperty("ConquestList", List("ConquestList")));
		}

		/// <summary>ConquestDone {conquestIdx, byCash}: a running conquest ends now for the cash of its minutes left (MinutePerCash a
		/// cash, as ConquestInfo.GetFinishCost counts).</summary>
		[Handles(140006)]
		JObject ConquestDone(JObject request)
		{
			JObject conquest = Conquest(request);
			if (conquest == null || (string)conquest["IsRun"] != "Y")
			{
				return Error(ErrorUnknownId, "no running conquest " + request["conquestIdx"]);
			}
			Dictionary<string, string> row = data.Find("ConquestCSV", "ConquestId", conquest["ConquestId"].ToString());
			int cost = Math.Max(0, (int)Math.Ceiling(Math.Floor((ConquestEnd(conquest, row) - Now) / 60.0) / int.Parse(row["MinutePerCash"])));
			if ((int)UserInfo["Cash"] < cost)
			{
				return Error(ErrorNotEnough, "not enough cash");
			}
			UserInfo["Cash"] = (int)UserInfo["Cash"] - cost;
			int idx = (int)conquest["Idx"];
			JObject result = EndConquest(conquest);
			return new JObject(new JProperty("ConquestIdx", idx), new JProperty("UseCash", cost > 0), new JProperty("ConquestResult", result),
				new JProperty("ConquestList", List("ConquestList")));
		}

		/// <summary>The missions of a goal type (QuestMissionCSV GoalType: 2001 the heroes owned, 3002 the league joined) take the count.</summary>
		void CountMissions(string goalType, int count)
		{
			foreach (JToken mission in List("MissionList"))
			{
				Dictionary<string, string> row = data.Find("QuestMissionCSV", "MissionId", mission["MissionId"].ToString());
				if (row != null && row["GoalType"] == goalType)
				{
					mission["Count"] = count;
				}
			}
		}

		/// <summary>A rewarded guide quest (the QuestStep) hands the step to the quest that follows it (PrevMissionId), which joins the
		/// missions; the last one ends the guide (step 0).</summary>
		void NextQuest(int id)
		{
			if ((int?)state["QuestStep"] != id)
			{
				return;
			}
			Dictionary<string, string> next = data.Rows("QuestMissionCSV").FirstOrDefault(r => r["Category"] == "9" && r["PrevMissionId"] == id.ToString());
			state["QuestStep"] = next == null ? 0 : int.Parse(next["MissionId"]);
			if (next != null && !List("MissionList").Any(m => (int)m["MissionId"] == (int)state["QuestStep"]))
			{
				List("MissionList").Add(new JObject(new JProperty("MissionId", state["QuestStep"]), new JProperty("HeroIdx", 0), new JProperty("Count", 0),
					new JProperty("PrevComplete", 0), new JProperty("IsReward", "N"), new JProperty("CompleteAll", "N")));
			}
		}

		static readonly Dictionary<string, string> ResearchTables = new Dictionary<string, string> {
			{ "hero", "Research_HeroCSV" }, { "equip", "Research_EquipCSV" }, { "energy", "Research_EnergyCSV" }, { "rune", "Research_RuneCSV" } };

		/// <summary>The research levels (GrowthLevelInfo): each lab at level 1 until the account raises one.</summary>
		JObject Research()
		{
			if (state["ResearchInfo"] is JObject)
			{
				return (JObject)state["ResearchInfo"];
			}
			JObject info = new JObject(new JProperty("HeroLevel", 1), new JProperty("EquipLevel", 1), new JProperty("EnergyLevel", 1), new JProperty("RuneLevel", 1),
				new JProperty("EnergyRewardUptime", 0), new JProperty("NextEnergyRewardTime", 0), new JProperty("UsedPoint", 0),
				new JProperty("Grade1ChangeCount", 0), new JProperty("Grade2ChangeCount", 0), new JProperty("Grade3ChangeCount", 0), new JProperty("SlotChangeTime", 0));
			state["ResearchInfo"] = info;
			return info;
		}

		/// <summary>A lab's bonus at the account's level of it: Research_HeroCSV's ExploreBonusExp or ConquestBonusExp, Research_EquipCSV's
		/// EnchantBonusExp (GamePlayerResearchLab's GetAdditional... that the client adds to its estimates).</summary>
		float ResearchBonus(string type, string column)
		{
			Dictionary<string, string> row = data.Find(ResearchTables[type], "ResearchLevel", Research()[char.ToUpper(type[0]) + type.Substring(1) + "Level"].ToString());
			return row != null ? float.Parse(row[column], System.Globalization.CultureInfo.InvariantCulture) : 0f;
		}

		/// <summary>ResearchInfo: the research levels.</summary>
		[Handles(190001)]
		JObject ResearchInfo(JObject request)
		{
			return new JObject(new JProperty("ResearchInfo", Research()));
		}

		/// <summary>ResearchLevelup {type}: the lab's next level (its Research_*CSV row) for the account's rank and total research
		/// level; it costs UpgradePoint research points, and the points missing are bought with cash at the ShopCSV research point
		/// pack's price (the client's instant level up).</summary>
		[Handles(190002)]
		JObject ResearchLevelup(JObject request)
		{
			string type = (string)request["type"] ?? string.Empty, table;
			JObject info = Research();
			if (!ResearchTables.TryGetValue(type, out table))
			{
				return Error(ErrorUnknownId, "no research " + type);
			}
			string level = char.ToUpper(type[0]) + type.Substring(1) + "Level";
			Dictionary<string, string> next = data.Find(table, "ResearchLevel", ((int)info[level] + 1).ToString());
			int total = ResearchTables.Keys.Sum(t => (int)info[char.ToUpper(t[0]) + t.Substring(1) + "Level"]);
			if (next == null || int.Parse(next["AccountRank"]) > (int)UserInfo["Rank"] || int.Parse(next["TotalResearchLevel"]) > total)
			{
				return Error(ErrorLocked, "research " + type + " cannot level up");
			}
			int points = int.Parse(next["UpgradePoint"]), missing = Math.Max(0, points - (int)UserInfo["ResearchPoint"]), cash = 0;
			if (missing > 0)
			{
				Dictionary<string, string> pack = data.Rows("ShopCSV").FirstOrDefault(r => r["Kind"] == "2" && r["ObjectId"] == "10");
				if (pack == null)
				{
					return Error(ErrorNotEnough, "not enough research points");
				}
				int packs = (missing + int.Parse(pack["Amount"]) - 1) / int.Parse(pack["Amount"]);
				cash = packs * int.Parse(pack["PriceAmount"]);
				if ((int)UserInfo["Cash"] < cash)
				{
					return Error(ErrorNotEnough, "not enough cash");
				}
				UserInfo["ResearchPoint"] = (int)UserInfo["ResearchPoint"] + packs * int.Parse(pack["Amount"]);
			}
			UserInfo["Cash"] = (int)UserInfo["Cash"] - cash;
			UserInfo["ResearchPoint"] = (int)UserInfo["ResearchPoint"] - points;
			info["UsedPoint"] = (int)info["UsedPoint"] + points;
			info[level] = (int)info[level] + 1;
			return new JObject(new JProperty("ResearchInfo", info));
		}

		/// <summary>ResearchReset: for 1000 gold a point used, every lab goes back to level 1 and the points used come back.</summary>
		[Handles(190003)]
		JObject ResearchReset(JObject request)
		{
			JObject info = Research();
			int used = (int)info["UsedPoint"];
			if (used < 1)
			{
				return Error(ErrorAlreadyDone, "no research to reset");
			}
			if ((int)UserInfo["Gold"] < used * 1000)
			{
				return Error(ErrorNotEnough, "not enough gold");
			}
			UserInfo["Gold"] = (int)UserInfo["Gold"] - used * 1000;
			UserInfo["ResearchPoint"] = (int)UserInfo["ResearchPoint"] + used;
			foreach (string type in ResearchTables.Keys)
			{
				info[char.ToUpper(type[0]) + type.Substring(1) + "Level"] = 1;
			}
			info["UsedPoint"] = 0;
			return new JObject(new JProperty("ResearchInfo", info));
		}

		/// <summary>ResearchEnergyReward: the energy lab's BonusEnergy, once in each reward window (RewardDuration hours).</summary>
		[Handles(190004)]
		JObject ResearchEnergyReward(JObject request)
		{
			JObject info = Research();
			Dictionary<string, string> row = data.Find("Research_EnergyCSV", "ResearchLevel", info["EnergyLevel"].ToString());
			if (row == null || (long)info["NextEnergyRewardTime"] > Now)
			{
				return Error(ErrorAlreadyDone, "the energy is already taken");
			}
			UserInfo["Energy"] = (int)UserInfo["Energy"] + int.Parse(row["BonusEnergy"]);
			info["EnergyRewardUptime"] = Now;
			info["NextEnergyRewardTime"] = Now + int.Parse(row["RewardDuration"]) * 3600;
			return new JObject(new JProperty("ResearchInfo", info));
		}

		/// <summary>Cheat {command} (a development server's console and the client's own cheat buttons): "tutorial update ID" marks a
		/// tutorial done (the tutorial talk's skip), "TOWN SPECTER_RESET_TICKET N" gives specter reset tickets, "SPECTER STAGE_CLEAR ID"
		/// clears a specter chase stage, "SPECTER RESET_ALL" clears them all; any other command is refused.</summary>
		[Handles(300000)]
		JObject Cheat(JObject request)
		{
			string[] words = ((string)request["command"] ?? string.Empty).Trim().ToUpperInvariant().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			int value = 0;
			string command = words.Length == 3 && int.TryParse(words[2], out value) ? words[0] + " " + words[1] + " N" : string.Join(" ", words);
			switch (command)
			{
				case "TUTORIAL UPDATE N":
					return Tutorial(new JObject(new JProperty("id", value)));
				case "TOWN SPECTER_RESET_TICKET N":
					UserInfo["SpecterResetTicket"] = (int)UserInfo["SpecterResetTicket"] + value;
					return new JObject();
				case "SPECTER STAGE_CLEAR N":
					JArray cleared = (JArray)Chase()["ClearList"];
					if (!cleared.Any(c => (int)c["StageId"] == value))
					{
						cleared.Add(new JObject(new JProperty("StageId", value), new JProperty("IsReward", "N"), new JProperty("ClearDate", Now), new JProperty("JoinHero", new JArray())));
					}
					return new JObject();
				case "SPECTER RESET_ALL":
					Chase()["ClearList"] = new JArray();
					return new JObject();
			}
			return Error(ErrorUnknownRequest, "unknown cheat: " + request["command"]);
		}
	}
}
