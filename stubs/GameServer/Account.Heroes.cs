// The game server stand-in: the hero requests (promotion, condition, equipment, skins, runes, rune piece conversion, team formation), answered from the
// request and the account (part of Account).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Account
	{
		const int HeroGradeUp = 50002, HeroConditionUp = 50003, TeamLevelUp = 11001, SkinEnchant = 52002, HeroSetEquipment = 50004;
		const int RunePieceList = 51000, RuneAssemble = 51001, RuneChange = 51002, ResearchRuneChange = 190005;

		/// <summary>The account's amount of an inventory item (Kind, ObjectId), or null when it has none.</summary>
		JObject Item(int kind, int objectId)
		{
			return (JObject)List("Inventory").FirstOrDefault(i => (int)i["Kind"] == kind && (int)i["ObjectId"] == objectId);
		}

		/// <summary>HeroGradeUp {heroIndex, count}: a hero at its grade's MaxLevel starts its promotion for HeroGradeUpCostCsv's gold
		/// (count 0: it runs MaterialAmount hours; count > 0: that many promotion tickets finish it at once). A running promotion
		/// ends when count tickets cover the hours left (TimePerGradeUpTicket minutes a ticket), or for nothing once the time is
		/// up. The hero gets the next grade; the reply's GradeUpInfo is the running promotion, none once it ended.</summary>
		[Handles(HeroGradeUp)]
		JObject GradeUp(JObject request)
		{
			JObject hero = Hero((int?)request["heroIndex"] ?? 0);
			int count = (int?)request["count"] ?? 0;
			if (hero == null)
			{
				return Error(ErrorUnknownId, "no hero " + request["heroIndex"]);
			}
			Dictionary<string, string> client = data.Find("HeroClientCSV", "HeroId", hero["HeroId"].ToString());
			Dictionary<string, string> cost = data.Rows("HeroGradeUpCostCsv").FirstOrDefault(r => r["GradeUpType"] == (client != null ? client["GradeUpType"] : "1") && r["HeroGrade"] == hero["Grade"].ToString());
			Dictionary<string, string> grade = data.Find("HeroGradeUpCsv", "HeroGrade", hero["Grade"].ToString());
			if (cost == null || grade == null || data.Find("HeroGradeUpCsv", "HeroGrade", ((int)hero["Grade"] + 1).ToString()) == null)
			{
				return Error(ErrorLocked, "hero " + hero["Idx"] + " has no next grade");
			}
			JObject progress = (JObject)state["HeroGradeUpProgress"] ?? (JObject)(state["HeroGradeUpProgress"] = new JObject());
			JObject running = (JObject)progress[hero["Idx"].ToString()];
			int minutesPerTicket = int.Parse(data.Find("GameConstantCSV", "Name", "TimePerGradeUpTicket")["Value"]);
			int tickets = int.Parse(cost["MaterialAmount"]);
			if (running == null)
			{
				if ((int)hero["Level"] < int.Parse(grade["MaxLevel"]))
				{
					return Error(ErrorLocked, "hero " + hero["Idx"] + " is below its grade's max level");
				}
				string gold;
				Currencies.TryGetValue(int.Parse(cost["CurrencyObjectId"]), out gold);
				if (gold == null || (int)UserInfo[gold] < int.Parse(cost["CurrencyAmount"]))
				{
					return Error(ErrorNotEnough, "not enough to promote hero " + hero["Idx"]);
				}
				if (count > 0 && !SpendTickets(count, tickets, int.Parse(cost["MaterialObjectId"])))
				{
					return Error(ErrorNotEnough, "not enough promotion tickets");
				}
				UserInfo[gold] = (int)UserInfo[gold] - int.Parse(cost["CurrencyAmount"]);
				if (count == 0)
				{
					running = new JObject(new JProperty("GradeUpIdx", NextIdx()), new JProperty("HeroIdx", hero["Idx"]), new JProperty("StartDate", Now),
						new JProperty("EndDate", Now + tickets * 3600), new JProperty("ProgressTime", 0));
					progress[hero["Idx"].ToString()] = running;
					return new JObject(new JProperty("HeroInfo", hero), new JProperty("GradeUpInfo", running), new JProperty("Inventory", new JArray()));
				}
			}
			else
			{
				int left = (int)Math.Ceiling(Math.Max(0, (long)running["EndDate"] - Now) / 60.0 / minutesPerTicket);
				if (left > 0 && !SpendTickets(count, left, int.Parse(cost["MaterialObjectId"])))
				{
					return Error(ErrorNotEnough, "not enough promotion tickets");
				}
				progress.Remove(hero["Idx"].ToString());
			}
			hero["Grade"] = (int)hero["Grade"] + 1;
			return new JObject(new JProperty("HeroInfo", hero), new JProperty("Inventory", new JArray(List("Inventory").Where(i => (int)i["Kind"] == 9))));
		}

		/// <summary>Spends count promotion tickets (Kind 9) when count covers the needed ones and the account has them.</summary>
		bool SpendTickets(int count, int needed, int objectId)
		{
			JObject ticket = Item(9, objectId);
			if (count < needed || ticket == null || (int)ticket["Amount"] < count)
			{
				return false;
			}
			ticket["Amount"] = (int)ticket["Amount"] - count;
			return true;
		}
	
		/// <summary>HeroConditionUp {heroIndex, objectId}: one condition potion (Kind 10) of that id puts the hero in GameConstantCSV's
		/// FullCondition, with the potion's Option1 as its condition buff for 12 hours.</summary>
		[Handles(HeroConditionUp)]
		JObject ConditionUp(JObject request)
		{
			JObject hero = Hero((int?)request["heroIndex"] ?? 0);
			int objectId = (int?)request["objectId"] ?? 0;
			JObject potion = Item(10, objectId);
			Dictionary<string, string> row = data.Rows("CommonObjectTableCSV").FirstOrDefault(r => r["Kind"] == "10" && r["ObjectId"] == objectId.ToString());
			if (hero == null || row == null)
			{
				return Error(ErrorUnknownId, "no hero " + request["heroIndex"] + " or condition potion " + objectId);
			}
			if (potion == null || (int)potion["Amount"] < 1)
			{
				return Error(ErrorNotEnough, "no condition potion " + objectId);
			}
			potion["Amount"] = (int)potion["Amount"] - 1;
			hero["ConditionStep"] = int.Parse(data.Find("GameConstantCSV", "Name", "FullCondition")["Value"]);
			hero["ConditionBuff"] = int.Parse(row["Option1"]);
			hero["ConditionStartTime"] = Now;
			hero["ConditionBuffEndTime"] = Now + 12 * 3600;
			return new JObject(new JProperty("HeroInfo", hero), new JProperty("Inventory", new JArray(potion)));
		}
	
		/// <summary>TeamLevelUp {positionType Front|Rear|Common}: the formation buff of that position (FormationBuffCSV's NextId) is
		/// raised in every team when the buffs' total level reaches the next one's FormationTotalLevel, for its CostAmount of the
		/// account's FormationLevelUpPoint.</summary>
		[Handles(TeamLevelUp)]
		JObject FormationLevelUp(JObject request)
		{
			string field = "FormationBuff" + (string)request["positionType"];
			JObject team = (JObject)List("TeamList").FirstOrDefault();
			Dictionary<string, string> buff = team == null || team[field] == null ? null : data.Find("FormationBuffCSV", "FormationBuffId", team[field].ToString());
			Dictionary<string, string> next = buff == null ? null : data.Find("FormationBuffCSV", "FormationBuffId", buff["NextId"]);
			if (next == null)
			{
				return Error(ErrorLocked, "no next level of " + field);
			}
			int total = new[] { "Front", "Rear", "Common" }.Select(p => data.Find("FormationBuffCSV", "FormationBuffId", team["FormationBuff" + p].ToString()))
				.Sum(b => b != null ? int.Parse(b["FormationBuffLevel"]) : 0);
			int cost = int.Parse(buff["CostAmount"]);
			if (total < int.Parse(next["FormationTotalLevel"]) || (int)UserInfo["FormationLevelUpPoint"] < cost)
			{
				return Error(ErrorNotEnough, "not enough formation points or levels for " + field);
			}
			UserInfo["FormationLevelUpPoint"] = (int)UserInfo["FormationLevelUpPoint"] - cost;
			foreach (JToken t in List("TeamList"))
			{
				t[field] = int.Parse(next["FormationBuffId"]);
			}
			return Pick("TeamList");
		}
	
		/// <summary>SkinEnchant {heroIndex, skinIdx, slot 1-3}: the skin's stat of that slot (SkinCSV's OptionEnchantCostTypeId) is
		/// enchanted once more for SkinEnchantCostTypeCSV's cost at its enchant level, up to the last level that has a cost.</summary>
		[Handles(SkinEnchant)]
		JObject EnchantSkin(JObject request)
		{
			JObject hero = Hero((int?)request["heroIndex"] ?? 0);
			int slot = (int?)request["slot"] ?? 0;
			JObject skin = hero == null ? null : (JObject)HeroSkins(hero).FirstOrDefault(k => (int)k["SkinIdx"] == ((int?)request["skinIdx"] ?? 0));
			Dictionary<string, string> row = skin == null || slot < 1 || slot > 3 ? null : data.Find("SkinCSV", "SkinId", skin["SkinId"].ToString());
			if (row == null || row["OptionType" + slot] == "0")
			{
				return Error(ErrorUnknownId, "no skin stat " + slot + " of skin " + request["skinIdx"]);
			}
			string level = "SkinOptionEnchant" + slot;
			Dictionary<string, string> cost = data.Rows("SkinEnchantCostTypeCSV").FirstOrDefault(r => r["EnchantCostTypeId"] == row["OptionEnchantCostTypeId" + slot] && r["EnchantLevel"] == skin[level].ToString());
			string field;
			if (cost == null)
			{
				return Error(ErrorLocked, "skin stat " + slot + " is at its last level");
			}
			if (cost["Kind"] != "2" || !Currencies.TryGetValue(int.Parse(cost["ObjectId"]), out field) || (int)UserInfo[field] < int.Parse(cost["Amount"]))
			{
				return Error(ErrorNotEnough, "not enough to enchant skin stat " + slot);
			}
			UserInfo[field] = (int)UserInfo[field] - int.Parse(cost["Amount"]);
			skin[level] = (int)skin[level] + 1;
			return new JObject(new JProperty("HeroIdx", hero["Idx"]), new JProperty("SkinInfo", skin));
		}
	
		/// <summary>A hero's EquipmentId1-5 and EquipmentEnchant1-5, which the client builds its worn items from (HeroSettingFactory),
		/// follow its EquipmentIdx1-5.</summary>
		void Dress(JObject hero)
		{
			for (int slot = 1; hero != null && slot <= 5; slot++)
			{
				JObject item = Equipment((int?)hero["EquipmentIdx" + slot] ?? 0);
				hero["EquipmentId" + slot] = item != null ? (int)item["EquipmentId"] : 0;
				hero["EquipmentEnchant" + slot] = item != null ? (int)item["Enchant"] : 0;
			}
		}

		/// <summary>HeroSetEquipment {heroIndex, itemIndexes[5]}: the hero wears those equipment items (0: none) as its EquipmentIdx1-5;
		/// an item leaves the hero that wore it, and the hero's old items are taken off.</summary>
		[Handles(HeroSetEquipment)]
		JObject SetEquipment(JObject request)
		{
			JObject hero = Hero((int?)request["heroIndex"] ?? 0);
			List<int> items = ((JArray)request["itemIndexes"] ?? new JArray()).Select(i => (int)i).ToList();
			if (hero == null || items.Count != 5 || items.Any(i => i != 0 && Equipment(i) == null))
			{
				return Error(ErrorUnknownId, "no hero " + request["heroIndex"] + " or not the account's equipment: " + string.Join(",", items));
			}
			foreach (JToken item in List("EquipmentInventory").Where(e => (int)e["HeroIdx"] == (int)hero["Idx"]))
			{
				item["HeroIdx"] = 0;
			}
			for (int i = 0; i < 5; i++)
			{
				JObject item = Equipment(items[i]);
				if (item != null)
				{
					JObject wearer = Hero((int)item["HeroIdx"]);
					for (int slot = 1; wearer != null && slot <= 5; slot++)
					{
						if ((int?)wearer["EquipmentIdx" + slot] == items[i])
						{
							wearer["EquipmentIdx" + slot] = 0;
						}
					}
					Dress(wearer);
					item["HeroIdx"] = hero["Idx"];
				}
				hero["EquipmentIdx" + (i + 1)] = items[i];
			}
			Dress(hero);
			return new JObject(new JProperty("HeroInfo", hero));
		}

		/// <summary>A hero's rune pieces by piece object id (CommonObjectTableCSV Kind 17).</summary>
		JObject RunePieces(JObject hero)
		{
			JObject all = (JObject)(state["RunePieces"] ?? (state["RunePieces"] = new JObject()));
			return (JObject)(all[hero["Idx"].ToString()] ?? (all[hero["Idx"].ToString()] = new JObject()));
		}

		/// <summary>RunePieceList {heroIndex}: the hero's rune pieces.</summary>
		[Handles(RunePieceList)]
		JObject Pieces(JObject request)
		{
			JObject hero = Hero((int?)request["heroIndex"] ?? 0);
			if (hero == null)
			{
				return Error(ErrorUnknownId, "no hero " + request["heroIndex"]);
			}
			return new JObject(new JProperty("RunePieceList", new JObject(new JProperty(hero["Idx"].ToString(), RunePieces(hero)))));
		}

		/// <summary>A rune stat value between RuneCsv's StatMinValue and StatMaxValue, in steps of StatStepUnit.</summary>
		static float RuneStat(Dictionary<string, string> rune)
		{
			float min = float.Parse(rune["StatMinValue"]), max = float.Parse(rune["StatMaxValue"]), step = float.Parse(rune["StatStepUnit"]);
			return min + step * Random.Shared.Next((int)Math.Round((max - min) / step) + 1);
		}

		/// <summary>RuneAssemble {heroIndex, runePieceId, slot}: RuneCostCsv's assemble amount (cost type 1) of the hero's pieces of that
		/// id and the piece's gold (its Option3) make the piece's rune (RuneCsv of its type and grade) in an open slot (HeroGradeUpCsv's
		/// RuneSlot); the rune that was there is taken out of use.</summary>
		[Handles(RuneAssemble)]
		JObject AssembleRune(JObject request)
		{
			JObject hero = Hero((int?)request["heroIndex"] ?? 0);
			int slot = (int?)request["slot"] ?? 0;
			string pieceId = ((int?)request["runePieceId"] ?? 0).ToString();
			Dictionary<string, string> piece = data.Rows("CommonObjectTableCSV").FirstOrDefault(r => r["Kind"] == "17" && r["ObjectId"] == pieceId);
			Dictionary<string, string> grade = hero == null ? null : data.Find("HeroGradeUpCsv", "HeroGrade", hero["Grade"].ToString());
			if (piece == null || grade == null || slot < 1 || slot > int.Parse(grade["RuneSlot"]))
			{
				return Error(ErrorUnknownId, "no hero " + request["heroIndex"] + ", rune piece " + pieceId + " or open slot " + slot);
			}
			Dictionary<string, string> rune = data.Rows("RuneCsv").FirstOrDefault(r => r["RuneGrade"] == piece["Grade"] && r["RuneType"] == piece["Option1"]);
			Dictionary<string, string> cost = data.Rows("RuneCostCsv").FirstOrDefault(r => r["CostType"] == "1" && r["RuneGrade"] == piece["Grade"]);
			JObject pieces = RunePieces(hero);
			int needed = int.Parse(cost["PriceAmount"]), gold = int.Parse(piece["Option3"]);
			if (rune == null || (int?)pieces[pieceId] < needed || pieces[pieceId] == null || (int)UserInfo["Gold"] < gold)
			{
				return Error(ErrorNotEnough, "not enough rune pieces or gold");
			}
			pieces[pieceId] = (int)pieces[pieceId] - needed;
			UserInfo["Gold"] = (int)UserInfo["Gold"] - gold;
			JObject runes = new JObject();
			JObject old = Rune((int?)hero["RuneIdx" + slot] ?? 0);
			if (old != null)
			{
				old["Use"] = 0;
				runes[old["Idx"].ToString()] = old;
			}
			JObject made = new JObject(new JProperty("Idx", NextIdx()), new JProperty("HeroId", hero["HeroId"]), new JProperty("RuneId", int.Parse(rune["RuneID"])),
				new JProperty("RuneStatValue", RuneStat(rune)), new JProperty("Use", 1), new JProperty("RuneGrade", int.Parse(rune["RuneGrade"])), new JProperty("RuneType", int.Parse(rune["RuneType"])));
			JObject list = (JObject)(state["RuneList"] as JObject ?? (state["RuneList"] = new JObject()));
			((JArray)(list[rune["RuneType"]] ?? (list[rune["RuneType"]] = new JArray()))).Add(made);
			runes[made["Idx"].ToString()] = made;
			hero["RuneIdx" + slot] = made["Idx"];
			return new JObject(new JProperty("RuneInfo", runes), new JProperty("RuneSlot", slot), new JProperty("HeroInfo", hero));
		}

		JObject Rune(int idx)
		{
			return (JObject)((state["RuneList"] as JObject) ?? new JObject()).Properties().SelectMany(p => (JArray)p.Value).FirstOrDefault(r => (int)r["Idx"] == idx);
		}

		/// <summary>RuneChange {runeIndex}: the rune's stat is rolled again for RuneCostCsv's change cost (cost type 2) of its grade; the
		/// better of the old and the new value is kept (the change popup says so).</summary>
		[Handles(RuneChange)]
		JObject ChangeRune(JObject request)
		{
			JObject rune = Rune((int?)request["runeIndex"] ?? 0);
			Dictionary<string, string> row = rune == null ? null : data.Find("RuneCsv", "RuneID", rune["RuneId"].ToString());
			Dictionary<string, string> cost = row == null ? null : data.Rows("RuneCostCsv").FirstOrDefault(r => r["CostType"] == "2" && r["RuneGrade"] == row["RuneGrade"]);
			string field;
			if (cost == null || !Currencies.TryGetValue(int.Parse(cost["PriceCurrencyType"]), out field))
			{
				return Error(ErrorUnknownId, "no rune " + request["runeIndex"]);
			}
			if ((int)UserInfo[field] < int.Parse(cost["PriceAmount"]))
			{
				return Error(ErrorNotEnough, "not enough to change rune " + request["runeIndex"]);
			}
			UserInfo[field] = (int)UserInfo[field] - int.Parse(cost["PriceAmount"]);
			float before = (float)rune["RuneStatValue"], rolled = RuneStat(row);
			rune["RuneStatValue"] = Math.Max(before, rolled);
			return new JObject(new JProperty("ChangeResult", new JObject(new JProperty("Old", before), new JProperty("New", rolled))), new JProperty("RuneInfo", rune));
		}

		/// <summary>ResearchRuneChange {heroIndex, runePieceId, target {TargetType 0 any hero, 1 a hero of HeroType, 2 the hero HeroIdx}}: one
		/// of the hero's pieces of that id goes to another hero, picked at random among the target's, for the rune lab's gold cost of
		/// the piece's grade (Research_RuneCSV at the account's RuneLevel), while that grade's conversions of the day stay below its
		/// count; a class or hero target needs the lab's EnableClassChoice or EnableHeroChoice.</summary>
		[Handles(ResearchRuneChange)]
		JObject ConvertRunePiece(JObject request)
		{
			JObject hero = Hero((int?)request["heroIndex"] ?? 0);
			string pieceId = ((int?)request["runePieceId"] ?? 0).ToString();
			JObject target = request["target"] as JObject ?? new JObject();
			int type = (int?)target["TargetType"] ?? 0;
			JObject info = Research();
			Dictionary<string, string> piece = data.Rows("CommonObjectTableCSV").FirstOrDefault(r => r["Kind"] == "17" && r["ObjectId"] == pieceId);
			Dictionary<string, string> lab = data.Find("Research_RuneCSV", "ResearchLevel", info["RuneLevel"].ToString());
			if (hero == null || piece == null || lab == null || (type == 1 && lab["EnableClassChoice"] == "0") || (type == 2 && lab["EnableHeroChoice"] == "0"))
			{
				return Error(ErrorUnknownId, "no hero " + request["heroIndex"] + ", rune piece " + pieceId + " or target of the rune lab's level");
			}
			List<JObject> targets = List("HeroList").Cast<JObject>().Where(h => (int)h["Idx"] != (int)hero["Idx"] && (type == 0
				|| (type == 1 && (int)Enum.Parse<VALMEBEX.GameLogic.Character.HeroTypes>((string)JObject.Parse(data.Find("HeroDataJson", "id", h["HeroId"].ToString())["data"])["HeroType"]) == (int?)target["HeroType"])
				|| (type == 2 && (int)h["Idx"] == (int?)target["HeroIdx"]))).ToList();
			string count = "Grade" + piece["Grade"] + "ChangeCount";
			if (ServerDay((long?)info["SlotChangeTime"] ?? 0) < Today)
			{
				info["Grade1ChangeCount"] = info["Grade2ChangeCount"] = info["Grade3ChangeCount"] = 0;
			}
			JObject pieces = RunePieces(hero);
			int cost = int.Parse(lab["Grade" + piece["Grade"] + "_Cost"]);
			if (targets.Count == 0 || ((int?)info[count] ?? 0) >= int.Parse(lab["Grade" + piece["Grade"] + "_Change_Count"]) || ((int?)pieces[pieceId] ?? 0) < 1 || (int)UserInfo["Gold"] < cost)
			{
				return Error(ErrorNotEnough, "no target, conversion left today, rune piece " + pieceId + " or gold");
			}
			JObject to = targets[Random.Shared.Next(targets.Count)];
			JObject toPieces = RunePieces(to);
			pieces[pieceId] = (int)pieces[pieceId] - 1;
			toPieces[pieceId] = ((int?)toPieces[pieceId] ?? 0) + 1;
			UserInfo["Gold"] = (int)UserInfo["Gold"] - cost;
			info[count] = ((int?)info[count] ?? 0) + 1;
			info["SlotChangeTime"] = Now;
			return new JObject(new JProperty("ResearchInfo", info),
				new JProperty("SourceHeroRunePiece", new JObject(new JProperty("HeroIdx", hero["Idx"]), new JProperty("RunePieceList", pieces))),
				new JProperty("TargetHeroRunePiece", new JObject(new JProperty("HeroIdx", to["Idx"]), new JProperty("RunePieceList", toPieces))));
		}
	}
}
