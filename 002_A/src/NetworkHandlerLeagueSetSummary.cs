/*
 * Handles the summary reply for one league set. Its text holds two JSON parts split by the control
 * character 2: a battle match result, then the standard response. The battle part is parsed alone,
 * and a failure there is only logged and leaves it null. From the response part the handler sums
 * the reward gold, stores the reward-bonus info, raises the league refresh and summary messages,
 * and shows the reward popup when the league component accepts the set's day, hour and set. With a
 * single part nothing is synced, but loading is still hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

public class NetworkHandlerLeagueSetSummary : BaseHandler
{
	public class Data
	{
		public List<CommonObjectInfo> NewObjectList { get; set; }

		public A.LeagueRewardBonusInfo LeagueRewardBonus { get; set; }

		public A.LeagueScheduleInfo MatchInfo { get; set; }
	}

	public class RootObject : RootObjectBase
	{
		public Data Data { get;set; }
	}

	public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
	{
		try
		{
			JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
			jsonSerializerSettings.NullValueHandling = NullValueHandling.Ignore;

			// Text without the separator yields a one-element array, so only the battle part
			// exists and the response block below is skipped.
			string[] array = strMessage.Split((char)2);
			Battle.MatchResult sqlBattleSummary = null;
			// This inner try keeps a malformed battle part from reaching the outer catch, so the
			// reward response is still processed, with a null summary.
			try
			{
				sqlBattleSummary = JsonConvert.DeserializeObject<Battle.MatchResult>(array[0], jsonSerializerSettings);
			}
			catch (Exception ex)
			{
				DebugTools.Log(ex.Message);
				DebugTools.Log(ex.StackTrace);
			}
			if (array.Length != 1)
			{
				RootObject rootObject = JsonConvert.DeserializeObject<RootObject>(array[1], jsonSerializerSettings);
				if (rootObject.IsSuccess())
				{
					rootObject.LogMessage(protocol.ToString());
					// The gold total is taken from the raw reward list before any merging, and the
					// league component stores it with the bonus info.
					int leagueSumGold = QuickRewardManager.Instance.GetLeagueSumGold(rootObject.Data.NewObjectList);
					GamePlayer.Instance.LeagueComponent.SetLeagueRewardBonusInfo(rootObject.Data.MatchInfo, rootObject.Data.LeagueRewardBonus, leagueSumGold);
					MessagingSystem.Instance.TriggerMessage(new GetLeagueMessage());
					MessagingSystem.Instance.TriggerMessage(new LeagueSetSummaryMessage(rootObject.Data.MatchInfo, sqlBattleSummary, rootObject.Data.NewObjectList));
					// The popup is gated on the league component's own check of the match's day,
					// hour and set; the summary message above is raised either way.
					if (GamePlayer.Instance.LeagueComponent.IsValidBattleSummary(rootObject.Data.MatchInfo.Day, rootObject.Data.MatchInfo.Hour, rootObject.Data.MatchInfo.Set))
					{
						ShowGoldRewardPopup(rootObject.Data.NewObjectList);
					}
				}
				else
				{
					// The error object is parsed from part 1, the response part.
					NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(array[1]);
					NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
					GamePlayer.Instance.SyncServerTime(errorObject.T);
				}
			}
			SceneManager.Instance.ShowNetLoading(false);
			return true;
		}
		catch (Exception es)
		{
			SceneManager.Instance.ShowExceptionPopup(ToString(), es);
			SceneManager.Instance.ShowNetLoading(false);
			return false;
		}
	}

	/// <summary>
	/// Reports a league scenario event, merges reward entries that share Kind and ObjectId by
	/// summing Amount, builds a quoted caption and plays the received-objects cutscene with the
	/// merged list. Example: (Kind 2, Id 1, 500), (2, 1, 300), (5, 7, 1) become (2,1)→800 and
	/// (5,7)→1, so the caption reads '800 &lt;name&gt;, &lt;name&gt;(1)'. A null list returns
	/// before anything is reported.
	/// </summary>
	public static void ShowGoldRewardPopup(List<CommonObjectInfo> list)
	{
		if (list == null)
		{
			return;
		}
		LeagueGradeCSV leagueGradeCSV = A.LeagueGradeRepository.Instance.Find(GamePlayer.Instance.LeagueComponent.currentGrade);
		// If no grade row matches the current grade, the league name in the event text is empty.
		string text = (leagueGradeCSV == null) ? string.Empty : leagueGradeCSV.league_name;
		// A semicolon-separated event text: a fixed leading word, the league name, then the common
		// info string.
		string message = string.Format("보상;{0};{1}", text, TapjoyManager.GetCommonInfoString(true));
		TapjoyManager.TrackScenarioEvent(TapjoyManager.CustomEventScenarioCategory.League, GamePlayer.Instance.PlayerRank.ToString(), message);
		// The key pairs Kind with ObjectId; KeyValuePair compares both fields, so only entries
		// equal on both are summed.
		Dictionary<KeyValuePair<int, int>, int> dictionary = new Dictionary<KeyValuePair<int, int>, int>();
		for (int i = 0; i < list.Count; i++)
		{
			KeyValuePair<int, int> key = new KeyValuePair<int, int>(list[i].Kind, list[i].ObjectId);
			if (dictionary.ContainsKey(key))
			{
				Dictionary<KeyValuePair<int, int>, int> dictionary2 = dictionary;
				Dictionary<KeyValuePair<int, int>, int> dictionary3 = dictionary2;
				KeyValuePair<int, int> key2 = key;
				dictionary3[key2] = dictionary2[key2] + list[i].Amount;
			}
			else
			{
				dictionary.Add(key, list[i].Amount);
			}
		}
		string text2 = "'";
		for (int j = 0; j < dictionary.Keys.Count; j++)
		{
			// Kind 2 is written amount first with N0 digit grouping (1500 shows as 1,500 under a
			// comma-grouping culture); other kinds are written as name(amount). A ", " separator
			// follows every entry but the last.
			text2 += ((dictionary.Keys.ElementAt(j).Key != 2) ? string.Format("{0}({1}){2}", GameDataUtility.GetItemName(dictionary.Keys.ElementAt(j)), dictionary[dictionary.Keys.ElementAt(j)], (j >= dictionary.Keys.Count - 1) ? string.Empty : ", ") : string.Format("{0} {1}{2}", dictionary[dictionary.Keys.ElementAt(j)].ToString("N0"), GameDataUtility.GetItemName(dictionary.Keys.ElementAt(j)), (j >= dictionary.Keys.Count - 1) ? string.Empty : ", "));
		}
		text2 += "'";
		List<CommonObjectInfo> list2 = new List<CommonObjectInfo>();
		foreach (KeyValuePair<KeyValuePair<int, int>, int> item in dictionary)
		{
			CommonObjectInfo commonObjectInfo = new CommonObjectInfo();
			commonObjectInfo.Kind = item.Key.Key;
			commonObjectInfo.ObjectId = item.Key.Value;
			commonObjectInfo.Amount = item.Value;
			list2.Add(commonObjectInfo);
		}
		// The merged list is shown, not the raw one, so each Kind/ObjectId pair appears once with
		// its total.
		SceneManager.Instance.ShowReceivedObjectsCutscenes(list2, 19001, text2);
	}
}
