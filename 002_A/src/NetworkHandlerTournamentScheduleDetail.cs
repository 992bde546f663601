/*
 * Handles the tournament schedule-detail reply. On success, the whole Data object, which holds a
 * list of TeamInfo entries, goes to SyncScheduleDetail. Only afterwards is a
 * TournamentScheduleDetailMessage triggered, built with no arguments. A failure body is reread as
 * an error object, shown to the user, and its T value resyncs server time. Both reply paths hide
 * the loading indicator and return true, while a null parse result or an exception returns false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerTournamentScheduleDetail : BaseHandler
{
	public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
	{
		bool result;
		try
		{
			JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
			jsonSerializerSettings.NullValueHandling = NullValueHandling.Ignore;
			NetworkHandlerTournamentScheduleDetail.RootObject rootObject = JsonConvert.DeserializeObject<NetworkHandlerTournamentScheduleDetail.RootObject>(strMessage, jsonSerializerSettings);
			if (rootObject == null)
			{
				result = false;
			}
			else if (rootObject.IsSuccess())
			{
				rootObject.LogMessage(protocol.ToString(), true, false);
				GamePlayer.Instance.TournamentComponent.SyncScheduleDetail(rootObject.Data);
				MessagingSystem.Instance.TriggerMessage(new TournamentScheduleDetailMessage());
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
		/// Each entry holds a player number, hero slots and team power.
		/// </summary>
		public List<TeamInfo> TeamInfo
		{
			get;
			set;
		}
	}

	public class RootObject : RootObjectBase
	{
		public NetworkHandlerTournamentScheduleDetail.Data Data
		{
			get;
			set;
		}
	}
}
