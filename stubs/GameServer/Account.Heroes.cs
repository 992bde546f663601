// The game server stand-in: the hero requests (promotion, condition, equipment, skins, runes, team formation), answered from the
// request and the account (part of Account).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Account
	{
		const int HeroGradeUp = 50002, HeroConditionUp = 50003, TeamLevelUp = 11001, SkinEnchant = 52002;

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
	}
}
