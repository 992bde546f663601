using System;
using System.Collections.Generic;
using System.Linq;
using Assets.GameClient.Script.Base;
using Newtonsoft.Json;

public class NetworkHandlerTournamentSummary : BaseHandler
{
	public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
	{
		bool result;
		try
		{
			JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
			jsonSerializerSettings.NullValueHandling = NullValueHandling.Ignore;
			string[] array = strMessage.Split(new char[]
			{
				'\u0002'
			});
			Battle.MatchResult summary = JsonConvert.DeserializeObject<Battle.MatchResult>(array[0], jsonSerializerSettings);
			if (summary == null || summary.LeftTeam == null || summary.RightTeam == null)
			{
				// Parses the full unsplit message here, not array[0].
				NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage, jsonSerializerSettings);
				NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
				GamePlayer.Instance.SyncServerTime(errorObject.T);
				result = true;
			}
			else
			{
				// A one-part message still counts as success; only the loading indicator is
				// hidden.
				if (array.Length != 1)
				{
					NetworkHandlerTournamentSummary.RootObject rootObject = JsonConvert.DeserializeObject<NetworkHandlerTournamentSummary.RootObject>(array[1], jsonSerializerSettings);
					if (rootObject.IsSuccess())
					{
						rootObject.LogMessage(protocol.ToString(), true, false);
						GamePlayer.Instance.TournamentComponent.SyncRewardInfo(summary.MatchNo, rootObject.Data.TournamentRewardBonus);
						this.ShowGoldRewardPopup(rootObject.Data.NewObjectList);
						if (SceneManager.Instance.CurrentSceneName.Equals("SceneBattleTournament"))
						{
							// The callback given to ShowPopup initializes the popup with the
							// captured summary, then shows it.
							SceneManager.Instance.ShowPopup<SceneCommonTournamentResult>(PopupType.StageResultTournament, delegate(SceneCommonTournamentResult popup)
							{
								popup.Init(summary);
								popup.Show();
							}, false);
						}
						else
						{
							MessagingSystem.Instance.TriggerMessage(new TournamentShowStatusMessage(MatchStatus.RewardAfterTime, summary.MatchNo));
						}
					}
					else
					{
						// The error is read from the reward part of the message.
						NetworkHandler.ErrorObject errorObject2 = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(array[1], jsonSerializerSettings);
						NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject2.S, errorObject2.C);
						GamePlayer.Instance.SyncServerTime(errorObject2.T);
					}
				}
				SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
				result = true;
			}
		}
		catch (Exception innerException)
		{
			SceneManager.Instance.ShowExceptionPopup(base.ToString(), innerException);
			SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Sums Amount for each (Kind, ObjectId) pair and builds a quoted, comma-separated label. It
	/// passes the merged list with that label to the received-objects cutscene. A null list shows
	/// nothing.
	/// </summary>
	private void ShowGoldRewardPopup(List<CommonObjectInfo> list)
	{
		if (list == null)
		{
			return;
		}
		Dictionary<KeyValuePair<int, int>, int> dictionary = new Dictionary<KeyValuePair<int, int>, int>();
		for (int i = 0; i < list.Count; i++)
		{
			// Example: entries (Kind 2, ObjectId 5, Amount 100) and (2, 5, 50) merge into one key
			// (2, 5) worth 150.
			KeyValuePair<int, int> key = new KeyValuePair<int, int>(list[i].Kind, list[i].ObjectId);
			if (dictionary.ContainsKey(key))
			{
				Dictionary<KeyValuePair<int, int>, int> dictionary2;
				KeyValuePair<int, int> key2;
				(dictionary2 = dictionary)[key2 = key] = dictionary2[key2] + list[i].Amount;
			}
			else
			{
				dictionary.Add(key, list[i].Amount);
			}
		}
		string content = "'";
		for (int j = 0; j < dictionary.Keys.Count; j++)
		{
			string text = content;
			string arg;
			// Kind 2 is written as the amount in N0 grouping followed by the name, such as "1,500
			// Name". Other kinds are written as the name with the count in brackets, such as
			// "Name(3)". A comma follows every entry except the last.
			if (dictionary.Keys.ElementAt(j).Key == 2)
			{
				arg = string.Format("{0} {1}{2}", new object[]
				{
					dictionary[dictionary.Keys.ElementAt(j)].ToString("N0"),
					GameDataUtility.GetItemName(dictionary.Keys.ElementAt(j)),
					(j < dictionary.Keys.Count - 1) ? ", " : string.Empty
				});
			}
			else
			{
				arg = string.Format("{0}({1}){2}", new object[]
				{
					GameDataUtility.GetItemName(dictionary.Keys.ElementAt(j)),
					dictionary[dictionary.Keys.ElementAt(j)],
					(j < dictionary.Keys.Count - 1) ? ", " : string.Empty
				});
			}
			content = text + arg;
		}
		content += "'";
		List<CommonObjectInfo> list2 = new List<CommonObjectInfo>();
		using (Dictionary<KeyValuePair<int, int>, int>.Enumerator enumerator = dictionary.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<KeyValuePair<int, int>, int> current = enumerator.Current;
				list2.Add(new CommonObjectInfo
				{
					Kind = current.Key.Key,
					ObjectId = current.Key.Value,
					Amount = current.Value
				});
			}
		}
		SceneManager.Instance.ShowReceivedObjectsCutscenes(list2, 19003, content, false);
	}

	public class Data
	{
		public List<CommonObjectInfo> NewObjectList
		{
			get;
			set;
		}

		public A.LeagueRewardBonusInfo TournamentRewardBonus
		{
			get;
			set;
		}
	}

	public class RootObject : RootObjectBase
	{
		public NetworkHandlerTournamentSummary.Data Data
		{
			get;
			set;
		}
	}
}
