// The game server's stand-in, the inventory part: the equipment inventory's lock, sell and enchant (EquipmentCSV, EnchantCostCSV,
// EnchantTableCSV rows), computed from the request and the account.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Account
	{
		JObject Equipment(int idx)
		{
			return (JObject)List("EquipmentInventory").FirstOrDefault(e => (int)e["Idx"] == idx);
		}

		JObject EquipmentInventory()
		{
			return Pick("EquipmentInventory");
		}

		/// <summary>EquipmentLock {itemIndex, isLock}: the item's Lock is "Y" or "N".</summary>
		[Handles(40003)]
		JObject LockEquipment(JObject request)
		{
			JObject item = Equipment((int?)request["itemIndex"] ?? 0);
			if (item == null)
			{
				return Error(ErrorUnknownId, "no equipment " + request["itemIndex"]);
			}
			item["Lock"] = (bool?)request["isLock"] == true ? "Y" : "N";
			return EquipmentInventory();
		}

		/// <summary>EquipmentSell {itemIndexes}: items that are neither locked nor worn are removed for their EquipmentCSV SellValue
		/// (gold) and SellMagicStone.</summary>
		[Handles(40002)]
		JObject SellEquipment(JObject request)
		{
			List<JObject> items = ((JArray)request["itemIndexes"] ?? new JArray()).Select(i => Equipment((int)i)).ToList();
			if (items.Count == 0 || items.Any(i => i == null))
			{
				return Error(ErrorUnknownId, "no equipment " + request["itemIndexes"]);
			}
			if (items.Any(i => (string)i["Lock"] == "Y" || (int)i["HeroIdx"] > 0))
			{
				return Error(ErrorLocked, "a locked or worn item can't be sold");
			}
			int gold = 0, magicStone = 0;
			foreach (JObject item in items)
			{
				Dictionary<string, string> row = data.Find("EquipmentCSV", "EquipmentId", item["EquipmentId"].ToString());
				gold += int.Parse(row["SellValue"]);
				magicStone += int.Parse(row["SellMagicStone"]);
				item.Remove();
			}
			UserInfo["Gold"] = (int)UserInfo["Gold"] + gold;
			UserInfo["MagicStonePoint"] = (int)UserInfo["MagicStonePoint"] + magicStone;
			JObject reply = EquipmentInventory();
			reply["GainGold"] = gold;
			reply["GainMagicStonePoint"] = magicStone;
			return reply;
		}

		/// <summary>EquipmentEnchant {itemIndex, materials}: the materials (0 is none) are used up for their EnchantFeedXP (half as much
		/// again for the base's own slot, 5% more each of their enchant levels); EnchantCostCSV's Amount for the base's level and grade
		/// is paid once a material; EnchantTableCSV's XP of each next level raises the level, up to the item's MaxEnchant.</summary>
		[Handles(40000)]
		JObject EnchantEquipment(JObject request)
		{
			JObject item = Equipment((int?)request["itemIndex"] ?? 0);
			List<int> feeds = ((JArray)request["materials"] ?? new JArray()).Select(m => (int)m).Where(m => m != 0).ToList();
			List<JObject> materials = feeds.Select(Equipment).ToList();
			if (item == null || feeds.Count == 0 || materials.Any(m => m == null || m == item))
			{
				return Error(ErrorUnknownId, "no equipment or materials " + request["itemIndex"] + " " + request["materials"]);
			}
			if (materials.Any(m => (string)m["Lock"] == "Y" || (int)m["HeroIdx"] > 0))
			{
				return Error(ErrorLocked, "a locked or worn item can't be a material");
			}
			Dictionary<string, string> row = data.Find("EquipmentCSV", "EquipmentId", item["EquipmentId"].ToString());
			int level = (int)item["Enchant"];
			Dictionary<string, string> cost = data.Rows("EnchantCostCSV").FirstOrDefault(c => c["EnchantLevel"] == level.ToString() && c["EquipmentGrade"] == row["Grade"]);
			string field;
			if (level >= (int)item["MaxEnchant"] || cost == null || !Currencies.TryGetValue(int.Parse(cost["CurrencyType"]), out field))
			{
				return Error(ErrorLocked, "equipment " + item["Idx"] + " can't be enchanted further");
			}
			int price = int.Parse(cost["Amount"]) * feeds.Count;
			if ((int)UserInfo[field] < price)
			{
				return Error(ErrorNotEnough, "not enough " + field);
			}
			UserInfo[field] = (int)UserInfo[field] - price;
			int xp = (int)item["XP"];
			foreach (JObject material in materials)
			{
				Dictionary<string, string> feed = data.Find("EquipmentCSV", "EquipmentId", material["EquipmentId"].ToString());
				xp += (int)Math.Round(int.Parse(feed["EnchantFeedXP"]) * (feed["EquipPart"] == row["EquipPart"] ? 1.5f : 1f) * (1f + 0.05f * (int)material["Enchant"]));
				material.Remove();
			}
			Dictionary<string, string> table = data.Find("EnchantTableCSV", "EnchantTypeId", row["EnchantType"]);
			while (level < (int)item["MaxEnchant"] && table != null && table.ContainsKey("Enchant" + (level + 1)) && xp >= int.Parse(table["Enchant" + (level + 1)]))
			{
				xp -= int.Parse(table["Enchant" + (level + 1)]);
				level++;
			}
			item["Enchant"] = level;
			item["XP"] = level < (int)item["MaxEnchant"] ? xp : 0;
			return new JObject(new JProperty("BaseEquipment", item), new JProperty("FeedEquipmentIdxList", new JArray(feeds)), new JProperty("ResultTypeId", 1));
		}
	}
}
