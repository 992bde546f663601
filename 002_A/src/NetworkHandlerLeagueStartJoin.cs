/*
 * Handles the reply that starts a league entry. On success it stores the league start time and
 * resyncs the team formations in the team component; on failure it parses the text again as an
 * error object, shows it and resyncs server time. Either way the loading indicator is hidden and
 * true is returned; a null parse or a caught exception returns false after the popup.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerLeagueStartJoin : BaseHandler
{
	public class Data
	{
		/// <summary>
		/// Held as an int and assigned directly to LeagueComponent.LeagueStartTime without
		/// conversion.
		/// </summary>
		public int LeagueStartTime { get; set; }

		public List<TcpJson.FormationInfo> TeamList { get; set; }
	}

	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
	}

	public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
	{
		try
		{
			JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
			jsonSerializerSettings.NullValueHandling = NullValueHandling.Ignore;
			RootObject rootObject = JsonConvert.DeserializeObject<RootObject>(strMessage, jsonSerializerSettings);
			if (rootObject == null)
			{
				return false;
			}
			if (rootObject.IsSuccess())
			{
				rootObject.LogMessage(protocol.ToString());
				GamePlayer.Instance.LeagueComponent.LeagueStartTime = rootObject.Data.LeagueStartTime;
				// The heroes component is passed along with the formation list, so the team sync
				// has access to the player's heroes.
				GamePlayer.Instance.TeamComponent.SyncData(rootObject.Data.TeamList, GamePlayer.Instance.HeroesComponent);
				SceneManager.Instance.ShowNetLoading(false);
				return true;
			}
			NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
			NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
			GamePlayer.Instance.SyncServerTime(errorObject.T);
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
}
