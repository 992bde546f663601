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
	

		/// <summary>ShopGacha {gachaId} (or {id, tutorial}): a GachaPriceCSV draw for its price; each of its GachaNumber heroes has the grade
		/// that GachaRatioCSV's column (percents) of the kind and number gives (CashGacha_N, TodayLegend_N) and is one of the user heroes of that
		/// grade. A cash draw adds its number to the gacha mileage.</summary>
		[Handles(80001)]
		JObject Gacha(JObject request)
		{
			string id = (string)(request["gachaId"] ?? request["id"]) ?? string.Empty;
			Dictionary<string, string> row = data.Find("GachaPriceCSV", "GachaId", id);
			string column = row == null ? null : (row["GachaKind"] == "cash" ? "CashGacha_" : row["GachaKind"] == "legend" ? "TodayLegend_" : "-") + row["GachaNumber"];
			List<Dictionary<string, string>> ratios = data.Rows("GachaRatioCSV").Where(r => column != null && r.ContainsKey(column)).ToList();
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
				List<Dictionary<string, string>> heroes = data.Rows("HeroClientCSV").Where(h => h["for_user"] == "1" && h["default_grade"] == grade["Grade"]).ToList();
				got.Add(Give(1, int.Parse(heroes[Random.Shared.Next(heroes.Count)]["HeroId"]), 1));
			}
			if (row["GachaKind"] == "cash")
			{
				UserInfo["GachaMileageCount"] = (int)UserInfo["GachaMileageCount"] + count;
			}
			return new JObject(new JProperty("NewObjectList", got), new JProperty("PriceCurrencyType", priceType), new JProperty("PriceAmount", price), new JProperty("IsMileageItem", 0));
		}
	

		/// <summary>EventCoupon {code}: a coupon of the settings' list (code, title, kind, objectId, amount) gives its reward, once.</summary>
		[Handles(130001)]
		JObject Coupon(JObject request)
		{
			string code = ((string)request["code"] ?? string.Empty).Trim();
			JToken coupon = ((JArray)settings["coupons"] ?? new JArray()).FirstOrDefault(c => string.Equals((string)c["code"], code, StringComparison.OrdinalIgnoreCase));
			if (coupon == null)
			{
				return Error(ErrorUnknownId, "no coupon " + code);
			}
			if (List("UsedCoupons").Any(c => (string)c == (string)coupon["code"]))
			{
				return Error(ErrorAlreadyDone, "coupon " + code + " already used");
			}
			List("UsedCoupons").Add(coupon["code"]);
			Give((int)coupon["kind"], (int)coupon["objectId"], (int)coupon["amount"]);
			return new JObject(new JProperty("UseCount", 1), new JProperty("StartDate", 0), new JProperty("EndDate", 0), new JProperty("CouponTitle", coupon["title"]));
		}
	}
}
