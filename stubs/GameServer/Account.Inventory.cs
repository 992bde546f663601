// The game server's stand-in, the inventory part: the equipment inventory's lock, sell and enchant (EquipmentCSV, EnchantCostCSV,
// EnchantTableCSV rows), the collection's history and the heroes' boards (their comments kept in memory), computed from the
// request and the account.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Account
	{
		/// <summary>The errors of an empty board comment, of a locked or worn item sold or used up, of a second like (NetworkErrorMessageCSV's
		/// rows of the same ids).</summary>
		public const int ErrorEmptyComment = 9010, ErrorEquipmentLocked = 9011, ErrorAlreadyLiked = 9012;

		/// <summary>The comments on a hero's board, newest last.</summary>
		JArray Board(int heroId)
		{
			JObject boards = (JObject)(state["HeroBoards"] ?? (state["HeroBoards"] = new JObject()));
			return (JArray)(boards[heroId.ToString()] ?? (boards[heroId.ToString()] = new JArray()));
		}

		JObject Thread(int no)
		{
			return (JObject)((JObject)state["HeroBoards"] ?? new JObject()).Properties().SelectMany(p => p.Value).FirstOrDefault(t => (int)t["No"] == no);
		}

		/// <summary>The board's comments after lastIdx, newest first, by No.</summary>
		JObject BoardList(int heroId, int lastIdx)
		{
			return new JObject(Board(heroId).Where(t => (int)t["No"] > lastIdx).Reverse()
				.Select(t => new JProperty(t["No"].ToString(), new JObject(((JObject)t).Properties().Where(p => p.Name != "Voters")))));
		}

		/// <summary>HeroBoardList {heroId, lastIdx}.</summary>
		[Handles(180001)]
		JObject HeroBoardList(JObject request)
		{
			return new JObject(new JProperty("BoardList", BoardList((int?)request["heroId"] ?? 0, (int?)request["lastIdx"] ?? 0)));
		}

		/// <summary>HeroBoardWrite {heroId, text}: a comment that is not blank, under the account's nickname.</summary>
		[Handles(180002)]
		JObject HeroBoardWrite(JObject request)
		{
			int heroId = (int?)request["heroId"] ?? 0;
			string text = ((string)request["text"] ?? string.Empty).Trim();
			if (data.Find("HeroClientCSV", "HeroId", heroId.ToString()) == null)
			{
				return Error(ErrorUnknownId, "no hero " + heroId);
			}
			if (text.Length == 0)
			{
				return Error(ErrorEmptyComment, "an empty comment");
			}
			int no = NextIdx();
			Board(heroId).Add(new JObject(new JProperty("No", no), new JProperty("AccountNo", state["AccountNo"]), new JProperty("NickName", state["Nickname"]),
				new JProperty("Comment", text), new JProperty("Vote", 0), new JProperty("Date", Now), new JProperty("Voters", new JArray())));
			return new JObject(new JProperty("NewNo", no), new JProperty("BoardList", BoardList(heroId, 0)));
		}

		/// <summary>HeroBoardLike {threadIdx}: one like an account.</summary>
		[Handles(180004)]
		JObject HeroBoardLike(JObject request)
		{
			JObject thread = Thread((int?)request["threadIdx"] ?? 0);
			if (thread == null)
			{
				return Error(ErrorUnknownId, "no comment " + request["threadIdx"]);
			}
			if (((JArray)thread["Voters"]).Any(v => (int)v == (int)state["AccountNo"]))
			{
				return Error(ErrorAlreadyLiked, "already liked");
			}
			((JArray)thread["Voters"]).Add(state["AccountNo"]);
			thread["Vote"] = (int)thread["Vote"] + 1;
			return new JObject(new JProperty("Vote", thread["Vote"]));
		}

		/// <summary>HeroBoardDelete {threadIdx}: the account's own comment.</summary>
		[Handles(180003)]
		JObject HeroBoardDelete(JObject request)
		{
			JObject thread = Thread((int?)request["threadIdx"] ?? 0);
			if (thread == null || (int)thread["AccountNo"] != (int)state["AccountNo"])
			{
				return Error(ErrorUnknownId, "no comment of this account " + request["threadIdx"]);
			}
			thread.Remove();
			return new JObject(new JProperty("No", request["threadIdx"]));
		}

		/// <summary>The usable inventory's amounts by Idx.</summary>
		Dictionary<int, int> Held()
		{
			return List("Inventory").ToDictionary(i => (int)i["Idx"], i => (int)i["Amount"]);
		}

		/// <summary>The usable inventory's change since held (the client's InventoryUpdate: New items by Idx, Update amounts by Idx,
		/// Remove Idxs), or null when nothing changed.</summary>
		JObject InventoryUpdate(Dictionary<int, int> held)
		{
			Dictionary<int, int> now = Held();
			JObject added = new JObject(List("Inventory").Where(i => !held.ContainsKey((int)i["Idx"])).Select(i => new JProperty(i["Idx"].ToString(),
				new JObject(new JProperty("Kind", i["Kind"]), new JProperty("ObjectId", i["ObjectId"]), new JProperty("Amount", i["Amount"])))));
			JObject updated = new JObject(now.Where(i => held.ContainsKey(i.Key) && held[i.Key] != i.Value).Select(i => new JProperty(i.Key.ToString(), i.Value)));
			JArray removed = new JArray(held.Keys.Where(idx => !now.ContainsKey(idx)));
			if (!added.HasValues && !updated.HasValues && removed.Count == 0)
			{
				return null;
			}
			return new JObject(new JProperty("New", added), new JProperty("Update", updated), new JProperty("Remove", removed));
		}

		JObject Equipment(int idx)
		{
			return (JObject)List("EquipmentInventory").FirstOrDefault(e => (int)e["Idx"] == idx);
		}

		/// <summary>An item leaves the inventory; the collection remembers its EquipmentId as once held.</summary>
		void Removed(JObject item)
		{
			if (!List("EquipmentDeleted").Any(id => (int)id == (int)item["EquipmentId"]))
			{
				List("EquipmentDeleted").Add(item["EquipmentId"]);
			}
			item.Remove();
		}

		/// <summary>CollectionInfo: the heroes and strategy cards the account has, the equipment it holds and the equipment it held.</summary>
		[Handles(170000)]
		JObject CollectionInfo(JObject request)
		{
			List<int> held = List("EquipmentInventory").Select(e => (int)e["EquipmentId"]).Distinct().ToList();
			return new JObject(new JProperty("HeroList", new JArray(List("HeroList").Select(h => (int)h["HeroId"]).Distinct())),
				new JProperty("StrategyCardxList", new JArray(List("StrategycardList").Select(c => c["StrategyCardID"]))),
				new JProperty("EquipmentHold", new JArray(held)),
				new JProperty("EquipmentDel", new JArray(List("EquipmentDeleted").Select(id => (int)id).Where(id => !held.Contains(id)))));
		}

		JObject EquipmentInventory()
		{
			return Pick("EquipmentInventory");
		}

		/// <summary>EquipmentElevation {itemIndex}: an item at its maximum enchant becomes its EquipmentCSV ElevationId item (at +0) for
		/// its elevation materials (Kind 7 inventory items) and ElevationCostAmount.</summary>
		[Handles(40001)]
		JObject ElevateEquipment(JObject request)
		{
			JObject item = Equipment((int?)request["itemIndex"] ?? 0);
			Dictionary<string, string> row = item == null ? null : data.Find("EquipmentCSV", "EquipmentId", item["EquipmentId"].ToString());
			if (row == null || data.Find("EquipmentCSV", "EquipmentId", row["ElevationId"]) == null || (int)item["Enchant"] < (int)item["MaxEnchant"])
			{
				return Error(ErrorLocked, "equipment " + request["itemIndex"] + " can't be elevated");
			}
			List<KeyValuePair<JObject, int>> used = new List<KeyValuePair<JObject, int>>();
			for (int i = 1; i <= 4; i++)
			{
				int id = int.Parse(row["ElevationMaterialItemId" + i]), count = int.Parse(row["ElevationMaterialItemCount" + i]);
				JObject material = (JObject)List("Inventory").FirstOrDefault(m => (int)m["Kind"] == 7 && (int)m["ObjectId"] == id);
				if (id > 0 && (material == null || (int)material["Amount"] < count))
				{
					return Error(ErrorNotEnough, "not enough elevation material " + id);
				}
				if (id > 0)
				{
					used.Add(new KeyValuePair<JObject, int>(material, count));
				}
			}
			string field;
			int cost = int.Parse(row["ElevationCostAmount"]);
			if (!Currencies.TryGetValue(int.Parse(row["ElevationCurrencyType"]), out field) || (int)UserInfo[field] < cost)
			{
				return Error(ErrorNotEnough, "not enough to elevate");
			}
			UserInfo[field] = (int)UserInfo[field] - cost;
			foreach (KeyValuePair<JObject, int> material in used)
			{
				material.Key["Amount"] = (int)material.Key["Amount"] - material.Value;
			}
			item["EquipmentId"] = int.Parse(row["ElevationId"]);
			item["Enchant"] = 0;
			item["XP"] = 0;
			Dress(Hero((int)item["HeroIdx"]));
			JObject reply = EquipmentInventory();
			reply["EquipmentIdx"] = item["Idx"];
			reply["Inventory"] = new JArray(used.Select(m => m.Key));
			return reply;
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
				return Error(ErrorEquipmentLocked, "a locked or worn item can't be sold");
			}
			int gold = 0, magicStone = 0;
			foreach (JObject item in items)
			{
				Dictionary<string, string> row = data.Find("EquipmentCSV", "EquipmentId", item["EquipmentId"].ToString());
				gold += int.Parse(row["SellValue"]);
				magicStone += int.Parse(row["SellMagicStone"]);
				Removed(item);
			}
			UserInfo["Gold"] = (int)UserInfo["Gold"] + gold;
			UserInfo["MagicStonePoint"] = (int)UserInfo["MagicStonePoint"] + magicStone;
			JObject reply = EquipmentInventory();
			reply["GainGold"] = gold;
			reply["GainMagicStonePoint"] = magicStone;
			return reply;
		}

		/// <summary>EquipmentEnchant {itemIndex, materials}: the materials (0 is none) are used up for their EnchantFeedXP (half as much
		/// again for the base's own slot, 5% more each of their enchant levels, and the research lab's EnchantBonusExp on their sum, as
		/// EnchantPopupUI estimates it); EnchantCostCSV's Amount for the base's level and grade
		/// is paid once a material; EnchantTableCSV's XP of each next level raises the level, up to the item's MaxEnchant (which a
		/// legendary item's limit break raises first).</summary>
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
				return Error(ErrorEquipmentLocked, "a locked or worn item can't be a material");
			}
			Dictionary<string, string> row = data.Find("EquipmentCSV", "EquipmentId", item["EquipmentId"].ToString());
			if (row["Grade"] == "6")
			{
				// a legendary item's limit break: each material of the same item or made for it (LimitBreak) raises its maximum, up to +25
				int limitBreak = materials.Count(m => m["EquipmentId"].ToString() == row["EquipmentId"] || data.Find("EquipmentCSV", "EquipmentId", m["EquipmentId"].ToString())["LimitBreak"] == "1");
				item["MaxEnchant"] = Math.Min(25, (int)item["MaxEnchant"] + limitBreak);
			}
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
			int xp = 0;
			foreach (JObject material in materials)
			{
				Dictionary<string, string> feed = data.Find("EquipmentCSV", "EquipmentId", material["EquipmentId"].ToString());
				xp += (int)Math.Round(int.Parse(feed["EnchantFeedXP"]) * (feed["EquipPart"] == row["EquipPart"] ? 1.5f : 1f) * (1f + 0.05f * (int)material["Enchant"]));
				Removed(material);
			}
			xp += (int)item["XP"] + (int)(xp * ResearchBonus("equip", "EnchantBonusExp"));
			Dictionary<string, string> table = data.Find("EnchantTableCSV", "EnchantTypeId", row["EnchantType"]);
			while (level < (int)item["MaxEnchant"] && table != null && table.ContainsKey("Enchant" + (level + 1)) && xp >= int.Parse(table["Enchant" + (level + 1)]))
			{
				xp -= int.Parse(table["Enchant" + (level + 1)]);
				level++;
			}
			item["Enchant"] = level;
			item["XP"] = level < (int)item["MaxEnchant"] ? xp : 0;
			Dress(Hero((int)item["HeroIdx"]));
			return new JObject(new JProperty("BaseEquipment", item), new JProperty("FeedEquipmentIdxList", new JArray(feeds)), new JProperty("ResultTypeId", 1));
		}
	}
}
