/*
 * Handles the league team-info reply. A success passes the data to the league component and raises
 * LeagueTeamInfoMessage, while a failure is reparsed as an error object, shown, and used to resync
 * server time. Both paths hide loading and return true; a null parse or an exception returns
 * false.
 */
using System;
using Newtonsoft.Json;

public class NetworkHandlerLeagueTeamInfo : BaseHandler
{
	public class RootObject : RootObjectBase
	{
		/// <summary>
		/// Data is the shared TeamInfo type itself, with no handler-local wrapper.
		/// </summary>
		public A.TeamInfo Data { get;set; }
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
				SyncTeamInfo(rootObject.Data);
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

	private void SyncTeamInfo(A.TeamInfo data)
	{
		// The component is updated before the message, so listeners of LeagueTeamInfoMessage can
		// read the new team info from it.
		GamePlayer.Instance.LeagueComponent.SyncTeamInfo(data);
		MessagingSystem.Instance.TriggerMessage(new LeagueTeamInfoMessage());
	}
}
