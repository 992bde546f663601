/*
 * Handles the tournament bet-list reply by parsing the JSON body into RootObject. On success, the
 * betting list is synced into the player's tournament component first, and only then is a
 * TournamentBetListMessage carrying the whole Data triggered. On a failure reply, the same text is
 * reparsed as an error object: S and C drive the shown error, and T resyncs server time. Both
 * reply paths hide the loading indicator and return true. A null parse result returns false, and
 * an exception shows a popup and returns false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerTournamentBetList : BaseHandler
{
	public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
	{
		bool result;
		try
		{
			JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
			// Null JSON values are skipped, so absent or null fields keep their defaults: null for
			// the dictionaries and 0 for the ints.
			jsonSerializerSettings.NullValueHandling = NullValueHandling.Ignore;
			NetworkHandlerTournamentBetList.RootObject rootObject = JsonConvert.DeserializeObject<NetworkHandlerTournamentBetList.RootObject>(strMessage, jsonSerializerSettings);
			if (rootObject == null)
			{
				result = false;
			}
			else if (rootObject.IsSuccess())
			{
				rootObject.LogMessage(protocol.ToString(), true, false);
				GamePlayer.Instance.TournamentComponent.SyncBetList(rootObject.Data.BettingList);
				MessagingSystem.Instance.TriggerMessage(new TournamentBetListMessage(rootObject.Data));
				SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
				result = true;
			}
			else
			{
				NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
				NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
				GamePlayer.Instance.SyncServerTime(errorObject.T);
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

	public class Data
	{
		public Dictionary<int, BetInfo> BettingList
		{
			get;
			set;
		}

		public Dictionary<int, int> BettingPlayer
		{
			get;
			set;
		}

		public int Winner
		{
			get;
			set;
		}

		public int SecondPlace
		{
			get;
			set;
		}
	}

	public class RootObject : RootObjectBase
	{
		public NetworkHandlerTournamentBetList.Data Data
		{
			get;
			set;
		}
	}
}
