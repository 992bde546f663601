/*
 * Handles the tournament team-stat reply by forwarding Data.Team, an int-keyed map of per-hero
 * statistics, directly to listeners in a TournamentTeamStatMessage without storing it. A failure
 * body is reread as an error object, which is shown and whose T resyncs server time. Both reply
 * paths hide the loading indicator and return true. A null parse result returns false, and an
 * exception returns false after showing a popup.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerTournamentTeamStat : BaseHandler
{
	public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
	{
		bool result;
		try
		{
			JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
			// Null JSON values are ignored, so a null Team leaves the property at its default of
			// null.
			jsonSerializerSettings.NullValueHandling = NullValueHandling.Ignore;
			NetworkHandlerTournamentTeamStat.RootObject rootObject = JsonConvert.DeserializeObject<NetworkHandlerTournamentTeamStat.RootObject>(strMessage, jsonSerializerSettings);
			if (rootObject == null)
			{
				result = false;
			}
			else if (rootObject.IsSuccess())
			{
				rootObject.LogMessage(protocol.ToString(), true, false);
				MessagingSystem.Instance.TriggerMessage(new TournamentTeamStatMessage(rootObject.Data.Team));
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
		public Dictionary<int, TournamentHeroStat> Team
		{
			get;
			set;
		}
	}

	public class RootObject : RootObjectBase
	{
		public NetworkHandlerTournamentTeamStat.Data Data
		{
			get;
			set;
		}
	}
}
