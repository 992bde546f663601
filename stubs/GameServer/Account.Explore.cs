// The game server's stand-in, explore part: a stage's play count refill, an area's star reward, leaving a stage's battle and the tutorial
// cheat, from the request and the account.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Account
	{
		/// <summary>PVEResetStage {stage}: a played stage's plays start again for PVEStageCSV's resetcost, plus addcost a reset
		/// already made, in cash.</summary>
		[Handles(30003)]
		JObject ResetStage(JObject request)
		{
			int stage = (int?)request["stage"] ?? 0;
			Dictionary<string, string> row = data.Find("PVEStageCSV", "StageId", stage.ToString());
			JObject record = StageRecord(stage);
			if (row == null || record == null)
			{
				return Error(ErrorUnknownId, "no played stage " + stage);
			}
			int cost = int.Parse(row["resetcost"]) + (int)record["ResetCount"] * int.Parse(row["addcost"]);
			if ((int)UserInfo["Cash"] < cost)
			{
				return Error(ErrorNotEnough, "not enough cash to reset stage " + stage);
			}
			UserInfo["Cash"] = (int)UserInfo["Cash"] - cost;
			record["PlayCount"] = 0;
			record["ResetCount"] = (int)record["ResetCount"] + 1;
			record["ResetDate"] = Now;
			return new JObject(new JProperty("StageID", stage), new JProperty("PlayCount", 0), new JProperty("ResetCount", record["ResetCount"]),
				new JProperty("ResetDate", 0));
		}

		/// <summary>PVEPauseStage {stage, seconds}: the battle of an entered stage is left; of the consume_energy spent on entering, all but
		/// GameConstantCSV's Pve_Pause_Rate percent (what the client's quit popup says leaving costs) comes back.</summary>
		[Handles(30004)]
		JObject QuitStage(JObject request)
		{
			int stage = (int?)request["stage"] ?? 0;
			Dictionary<string, string> row = data.Find("PVEStageCSV", "StageId", stage.ToString());
			if (row == null)
			{
				return Error(ErrorUnknownId, "no stage " + stage);
			}
			int energy = int.Parse(row["consume_energy"]);
			int cost = energy * int.Parse(data.Find("GameConstantCSV", "Name", "Pve_Pause_Rate")["Value"]) / 100;
			UserInfo["Energy"] = (int)UserInfo["Energy"] + energy - cost;
			return new JObject(new JProperty("StageID", stage));
		}

		/// <summary>PVEAreaReward {areaId, starCount}: PVEAreaRewardCSV's reward of that star count, once, when the area's stage
		/// records hold that many stars.</summary>
		[Handles(30001)]
		JObject AreaReward(JObject request)
		{
			int area = (int?)request["areaId"] ?? 0, star = (int?)request["starCount"] ?? 0;
			Dictionary<string, string> row = data.Rows("PVEAreaRewardCSV").FirstOrDefault(r => r["AreaId"] == area.ToString() && r["Star"] == star.ToString());
			if (row == null)
			{
				return Error(ErrorUnknownId, "no reward of " + star + " stars in area " + area);
			}
			if (List("PVEAreaReward").Any(r => (int)r["AreaId"] == area && (int)r["Star"] == star))
			{
				return Error(ErrorAlreadyDone, "area " + area + " reward " + star + " already taken");
			}
			HashSet<string> stages = new HashSet<string>(data.Rows("PVEStageCSV").Where(s => s["AreaId"] == area.ToString()).Select(s => s["StageId"]));
			if (List("PVERecord").Where(r => stages.Contains(r["StageId"].ToString())).Sum(r => (int)r["ClearStar"]) < star)
			{
				return Error(ErrorNotComplete, "area " + area + " has fewer than " + star + " stars");
			}
			JObject taken = new JObject(new JProperty("AreaId", area), new JProperty("Star", star), new JProperty("isReceivedReward", "Y"));
			List("PVEAreaReward").Add(taken);
			JArray got = new JArray();
			for (int i = 1; i <= 3; i++)
			{
				int kind = int.Parse(row["Item" + i + "_Kind"]);
				if (kind > 0)
				{
					got.Add(Give(kind, int.Parse(row["Item" + i + "_ObjectId"]), int.Parse(row["Item" + i + "_Amount"])));
				}
			}
			return new JObject(new JProperty("PVEAreaReward", new JArray(taken)), new JProperty("NewObjectList", got));
		}
	}
}
