/*
 * Handles the reply to placing a tournament bet. A successful body first updates the tournament
 * component with the nested bet list and BettingCount, then triggers a TournamentBetResultMessage
 * carrying the full Data. An unsuccessful body is reparsed as an error object: its S and C select
 * the error message and its T resyncs server time. Either reply hides the loading indicator and
 * returns true. A null parse result returns false, and an exception shows a popup and returns
 * false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerTournamentBetting : BaseHandler
{
	public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
	{
		bool result;
		try
		{
			JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
			jsonSerializerSettings.NullValueHandling = NullValueHandling.Ignore;
			NetworkHandlerTournamentBetting.RootObject rootObject = JsonConvert.DeserializeObject<NetworkHandlerTournamentBetting.RootObject>(strMessage, jsonSerializerSettings);
			if (rootObject == null)
			{
				result = false;
			}
			else if (rootObject.IsSuccess())
			{
				rootObject.LogMessage(protocol.ToString(), true, false);
				GamePlayer.Instance.TournamentComponent.SyncBetCount(rootObject.Data.BettingList, rootObject.Data.BettingCount);
				MessagingSystem.Instance.TriggerMessage(new TournamentBetResultMessage(rootObject.Data));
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
		/// <summary>
		/// Keyed by int at both levels; it is passed unchanged, together with BettingCount, to
		/// SyncBetCount.
		/// </summary>
		public Dictionary<int, Dictionary<int, int>> BettingList
		{
			get;
			set;
		}

		public int BettingCount
		{
			get;
			set;
		}

		public int BettingPlayer
		{
			get;
			set;
		}

		public int BettingPlayer2
		{
			get;
			set;
		}
	}

	public class RootObject : RootObjectBase
	{
		public NetworkHandlerTournamentBetting.Data Data
		{
			get;
			set;
		}
	}
}
