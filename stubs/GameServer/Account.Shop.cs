// The game server stand-in's answers for the shop, gacha, purchases, postbox, missions, attendance, events and coupon (computed
// from the request and the account, as in Account.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Account
	{
		/// <summary>EventDailyAttendanceList: the account's attendance days.</summary>
		[Handles(130002)]
		JObject AttendanceList(JObject request)
		{
			return new JObject(new JProperty("DailyAttendance", List("DailyAttendance")));
		}
	

		/// <summary>PostboxReceiveEnergy: every energy mail (category 2) is received and removed; 999 energy is the most one holds.</summary>
		[Handles(70002)]
		JObject ReceiveEnergyMails(JObject request)
		{
			return ReceiveAllMails(2, "Energy", 999, "GainEnergy");
		}

		/// <summary>PostboxReceiveSocial: every social mail (category 3) is received and removed; 900 hearts are the most one holds.</summary>
		[Handles(70003)]
		JObject ReceiveSocialMails(JObject request)
		{
			return ReceiveAllMails(3, "SocialPoint", 900, "GainSocialPoint");
		}

		/// <summary>The mails of a category, each while its attachments fit under the cap of the currency field they add to.</summary>
		JObject ReceiveAllMails(int category, string field, int cap, string gainName)
		{
			int gain = 0;
			JArray removed = new JArray();
			foreach (JToken mail in List("Postbox").Where(m => (int)m["Category"] == category).ToList())
			{
				int amount = mail["Attachment"].Sum(a => (int)a["Amount"]);
				if ((int)UserInfo[field] + amount > cap)
				{
					continue;
				}
				UserInfo[field] = (int)UserInfo[field] + amount;
				gain += amount;
				removed.Add(mail["Idx"]);
				mail.Remove();
			}
			if (removed.Count == 0)
			{
				return Error(ErrorNotEnough, "no room for the mails of category " + category);
			}
			return new JObject(new JProperty(gainName, gain), new JProperty("RemovePostBoxIdxList", removed), new JProperty("PostBoxLastIdx", LastMailIdx()));
		}
	

		/// <summary>The mission node that the MissionList reply carries at its top level: the account's unrewarded missions whose Count
		/// reached their GoalCount (QuestMissionCSV, or GrowMissionCSV for the growth packages) are complete, the others in progress.</summary>
		JObject MissionNode()
		{
			JArray complete = new JArray(), progress = new JArray();
			foreach (JToken mission in List("MissionList").Where(m => (string)m["IsReward"] != "Y"))
			{
				string id = mission["MissionId"].ToString();
				Dictionary<string, string> row = data.Find("QuestMissionCSV", "MissionId", id) ?? data.Find("GrowMissionCSV", "MissionId", id);
				JObject raw = new JObject(new JProperty("MissionId", mission["MissionId"]), new JProperty("HeroIdx", mission["HeroIdx"]), new JProperty("Count", mission["Count"]));
				if (row != null)
				{
					((int)mission["Count"] >= int.Parse(row["GoalCount"]) ? complete : progress).Add(raw);
				}
			}
			return new JObject(new JProperty("Complete", complete), new JProperty("Progress", progress), new JProperty("QuestStep", state["QuestStep"] ?? 0));
		}
	

		[Handles(120002)]
		JObject HeroMissionReward(JObject request)
		{
			return Reward(request);
		}

		/// <summary>MissionQuestReward {missionId}: the quest's rewards (as MissionReward), with its id.</summary>
		[Handles(120003)]
		JObject QuestReward(JObject request)
		{
			JObject reply = Reward(request);
			if (reply["S"] == null)
			{
				reply["MissionId"] = request["missionId"];
				NextQuest((int)request["missionId"]);
			}
			return reply;
		}
	

		/// <summary>ShopBuyProduct (and ShopBuyGrowPackage, ShopBuyBluestone) {productId, marketId, stampToken}: the billing receipt of
		/// an IAPInformationCSV product, each stamp token taken once. Its goods (Kind, ObjectId, Amount; a package box only goes on
		/// the buy list, which opens its growth missions' cash rewards) are given and the purchase is added to the buy list.</summary>
		[Handles(80003), Handles(80004), Handles(80005)]
		JObject BuyProduct(JObject request)
		{
			string productId = (string)request["productId"] ?? string.Empty, token = (string)request["stampToken"] ?? string.Empty;
			Dictionary<string, string> row = data.Find("IAPInformationCSV", "ProductId", productId);
			if (row == null || row["AOS_MarketId"] != (string)request["marketId"])
			{
				return Error(ErrorUnknownId, "no product " + productId + " of market id " + request["marketId"]);
			}
			if (token.Length == 0 || List("StampTokens").Any(t => (string)t == token))
			{
				return Error(ErrorAlreadyDone, "no new receipt for product " + productId);
			}
			List("StampTokens").Add(token);
			JArray got = new JArray();
			int kind = int.Parse(row["Kind"]), expireDays = int.Parse(row["ExpireDay"]);
			if (kind != 16)
			{
				got.Add(Give(kind, int.Parse(row["ObjectId"]), int.Parse(row["Amount"])));
			}
			List("BuyList").Add(new JObject(new JProperty("PaymentNo", NextIdx()), new JProperty("ProductId", int.Parse(productId)), new JProperty("DayStart", Now),
				new JProperty("DayEnd", expireDays > 0 ? Now + expireDays * 86400L : 0), new JProperty("DayExpire", expireDays > 0 ? Now + expireDays * 86400L : 0),
				new JProperty("BuyTime", Now), new JProperty("Count", 1)));
			return new JObject(new JProperty("MarketId", request["marketId"]), new JProperty("ProductId", int.Parse(productId)), new JProperty("StampToken", token),
				new JProperty("NewObjectList", got), new JProperty("BuyList", List("BuyList")));
		}
	

		/// <summary>The account's events of that EventCase that run now (EventTask, Start to End).</summary>
		IEnumerable<JToken> CurrentEvents(string eventCase)
		{
			return ((JObject)state["EventTask"] ?? new JObject()).Properties().Select(p => p.Value).Where(e => (string)e["EventCase"] == eventCase
				&& (long)e["Start"] <= Now && Now <= (long)e["End"]);
		}

		/// <summary>ShopGacha {gachaId} (or {id, tutorial}): a GachaPriceCSV draw for its price; each of its GachaNumber heroes has the grade
		/// that GachaRatioCSV's column (percents) of its number gives (CashGacha_N, or TodayLegend_N: the table has no column of a kind, so a
		/// friend summon draws by it too) and is one of the user heroes of that grade. A cash draw adds its number to the gacha mileage, and gives the mileage event's rewards that it reaches.</summary>
		[Handles(80001)]
		JObject Gacha(JObject request)
		{
			string id = (string)(request["gachaId"] ?? request["id"]) ?? string.Empty;
			Dictionary<string, string> row = data.Find("GachaPriceCSV", "GachaId", id);
			// a cash draw that a current GACHA_TODAY_LEGEND event names (its GachaId list) draws by the TodayLegend column
			bool legend = CurrentEvents("GACHA_TODAY_LEGEND").Any(e => ((string)e["Data"]["GachaId"]).Split(',').Contains(id));
			string column = row == null ? null : (legend ? "TodayLegend_" : "CashGacha_") + row["GachaNumber"];
			// only the grades that have user heroes are drawn (the rest of the percents fall to the last of them)
			List<Dictionary<string, string>> users = data.Rows("HeroClientCSV").Where(h => h["for_user"] == "1").ToList();
			List<Dictionary<string, string>> ratios = data.Rows("GachaRatioCSV").Where(r => column != null && r.ContainsKey(column) && users.Any(h => h["default_grade"] == r["Grade"])).ToList();
			if (ratios.Count == 0)
			{
				return Error(ErrorUnknownId, "no gacha " + id);
			}
			int priceType = int.Parse(row["PriceCurrencyType"]), price = int.Parse(row["PriceAmount"]), count = int.Parse(row["GachaNumber"]);
			string field;
			if (!Currencies.TryGetValue(priceType, out field) || (int)UserInfo[field] < price)
			{
				return Error(ErrorNotEnough, "not enough to draw gacha " + id);
			}
			UserInfo[field] = (int)UserInfo[field] - price;
			JArray got = new JArray();
			for (int n = 0; n < count; n++)
			{
				double roll = Random.Shared.NextDouble() * 100;
				Dictionary<string, string> grade = ratios.FirstOrDefault(r => (roll -= double.Parse(r[column], System.Globalization.CultureInfo.InvariantCulture)) < 0) ?? ratios.Last();
				List<Dictionary<string, string>> heroes = users.Where(h => h["default_grade"] == grade["Grade"]).ToList();
				got.Add(Give(1, int.Parse(heroes[Random.Shared.Next(heroes.Count)]["HeroId"]), 1));
			}
			int mileageItems = 0;
			if (row["GachaKind"] == "cash")
			{
				int mileage = (int)UserInfo["GachaMileageCount"];
				UserInfo["GachaMileageCount"] = mileage + count;
				// a current GACHA_MILEAGE event's rewards (Count: mileage -> item) that this draw's mileage reaches come with the draw
				foreach (JToken e in CurrentEvents("GACHA_MILEAGE"))
				{
					foreach (JProperty reward in ((JObject)e["Data"]["Count"]).Properties().Where(r => int.Parse(r.Name) > mileage && int.Parse(r.Name) <= mileage + count))
					{
						got.Add(Give((int)reward.Value["Kind"], (int)reward.Value["ObjectId"], (int)reward.Value["Amount"]));
						mileageItems++;
					}
				}
			}
			return new JObject(new JProperty("NewObjectList", got), new JProperty("PriceCurrencyType", priceType), new JProperty("PriceAmount", price), new JProperty("IsMileageItem", mileageItems));
		}
	

		/// <summary>EventCoupon {code}: a coupon of the settings' list (code, title, kind, objectId, amount) gives its reward, once; one
		/// given by its code alone is titled by it and gives nothing more.</summary>
		[Handles(130001)]
		JObject Coupon(JObject request)
		{
			string code = ((string)request["code"] ?? string.Empty).Trim();
			JToken coupon = ((JArray)settings["coupons"] ?? new JArray()).Select(c => c is JObject ? c : new JObject(new JProperty("code", c), new JProperty("title", c)))
				.FirstOrDefault(c => string.Equals((string)c["code"], code, StringComparison.OrdinalIgnoreCase));
			if (coupon == null)
			{
				return Error(ErrorUnknownId, "no coupon " + code);
			}
			if (List("UsedCoupons").Any(c => (string)c == (string)coupon["code"]))
			{
				return Error(ErrorAlreadyDone, "coupon " + code + " already used");
			}
			List("UsedCoupons").Add(coupon["code"]);
			if (coupon["kind"] != null)
			{
				Give((int)coupon["kind"], (int)coupon["objectId"], (int)coupon["amount"]);
			}
			return new JObject(new JProperty("UseCount", 1), new JProperty("StartDate", 0), new JProperty("EndDate", 0), new JProperty("CouponTitle", coupon["title"]));
		}
	

		/// <summary>MissionGrowPackageReward {missionId}: a complete GrowMissionCSV mission's rewards, once; a cash one (IsCash) only
		/// once its growth package (ProductId) is on the buy list.</summary>
		[Handles(120004)]
		JObject GrowMissionReward(JObject request)
		{
			int id = (int?)request["missionId"] ?? 0;
			JObject mission = (JObject)List("MissionList").FirstOrDefault(m => (int)m["MissionId"] == id);
			Dictionary<string, string> row = data.Find("GrowMissionCSV", "MissionId", id.ToString());
			if (mission == null || row == null)
			{
				return Error(ErrorUnknownId, "no growth mission " + id);
			}
			if (row["IsCash"] != "0" && !List("BuyList").Any(b => b["ProductId"].ToString() == row["ProductId"]))
			{
				return Error(ErrorLocked, "growth package " + row["ProductId"] + " is not bought");
			}
			if ((string)mission["IsReward"] == "Y")
			{
				return Error(ErrorAlreadyDone, "growth mission " + id + " already rewarded");
			}
			if ((int)mission["Count"] < int.Parse(row["GoalCount"]))
			{
				return Error(ErrorNotComplete, "growth mission " + id + " is not complete");
			}
			mission["IsReward"] = "Y";
			JArray got = new JArray(Enumerable.Range(1, 3).Where(i => int.Parse(row["RewardKind" + i]) > 0)
				.Select(i => Give(int.Parse(row["RewardKind" + i]), int.Parse(row["RewardObjectId" + i]), int.Parse(row["RewardAmount" + i]))));
			return new JObject(new JProperty("MissionId", id), new JProperty("NewObjectList", got));
		}
	

		/// <summary>AttendEvent_Attend: the special attendance's next day (EventData) is attended and rewarded (its Rewards entry), one
		/// day a game day (the client's time zone, UTC+9).</summary>
		JObject AttendSpecial()
		{
			JObject attend = state["SpecialAttend"] as JObject;
			if (attend == null)
			{
				return Error(ErrorUnknownId, "no attend event");
			}
			List<JProperty> days = ((JObject)attend["EventData"]).Properties().ToList();
			JProperty next = days.FirstOrDefault(d => (long)d.Value["AttendTime"] == 0);
			if (next == null || days.Any(d => (long)d.Value["AttendTime"] != 0 && ServerDay((long)d.Value["AttendTime"]) == Today))
			{
				return Error(ErrorAlreadyDone, "no attend event day left today");
			}
			next.Value["AttendTime"] = Now;
			next.Value["RewardTime"] = Now;
			attend["SpecialAttendRewardGet"] = true;
			JToken reward = attend["Rewards"] == null ? null : attend["Rewards"][next.Name];
			if (reward != null)
			{
				Give((int)reward["Kind"], (int)reward["ObjectId"], (int)reward["Amount"]);
			}
			return Pick("SpecialAttend");
		}
	

		/// <summary>What a mail's attachment gives: itself, or for a select ticket (Kind 19) the item of its SelectTicketCSV list (a
		/// gameplay file) that the request picked (kind, objectId, amount); null for a pick that is not on the list.</summary>
		JObject Picked(JObject attachment, JObject request)
		{
			if ((int)attachment["Kind"] != 19)
			{
				return attachment;
			}
			string pick = string.Join(",", attachment["ObjectId"], request["kind"], request["objectId"], request["amount"]);
			string file = data.Files.Where(f => f.NAME.StartsWith("SelectTicketCSV")).Select(f => f.DATA).FirstOrDefault() ?? string.Empty;
			if (!file.Split('\n').Skip(1).Any(line => line.Trim() == pick))
			{
				return null;
			}
			return new JObject(new JProperty("Kind", request["kind"]), new JProperty("ObjectId", request["objectId"]), new JProperty("Amount", request["amount"]));
		}
	}
}
