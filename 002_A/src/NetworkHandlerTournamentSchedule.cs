/*
 * Handles the tournament schedule reply. A success body is stored through SyncSchedule before a
 * TournamentScheduleMessage is triggered; a failure body is reread as an error object. On the main
 * scene, status codes -2 and -3 show confirm popup 10565 instead of the generic error and skip the
 * server-time resync. The error-reply and exception paths hide the loading indicator, while the
 * success path does not touch it.
 */
using System;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;
using Newtonsoft.Json;

public class NetworkHandlerTournamentSchedule : BaseHandler
{
	public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
	{
		bool result;
		try
		{
			JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
			jsonSerializerSettings.NullValueHandling = NullValueHandling.Ignore;
			NetworkHandlerTournamentSchedule.RootObject rootObject = JsonConvert.DeserializeObject<NetworkHandlerTournamentSchedule.RootObject>(strMessage, jsonSerializerSettings);
			if (rootObject == null)
			{
				result = false;
			}
			else if (rootObject.IsSuccess())
			{
				rootObject.LogMessage(protocol.ToString(), true, false);
				GamePlayer.Instance.TournamentComponent.SyncSchedule(rootObject.Data);
				MessagingSystem.Instance.TriggerMessage(new TournamentScheduleMessage());
				result = true;
			}
			else
			{
				NetworkHandler.ErrorObject error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
				// Example: S = -3 while CurrentSceneName is "SceneMain" shows the confirm popup,
				// while the same code on any other scene goes to ShowNetworkErrorMessage.
				if (SceneManager.Instance.CurrentSceneName == "SceneMain" && (error.S == -2 || error.S == -3))
				{
					SceneManager.Instance.ShowConfirmPopup(10565, string.Empty, string.Empty, null, null, CurrencyType.CURRENCY_NONE, 0, null);
				}
				else
				{
					NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);
					GamePlayer.Instance.SyncServerTime(error.T);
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
	/// Payload carried in Data.Schedule. Level maps an int key to an int-keyed map of match info,
	/// and PlayerInfo and StartTime are also keyed by int.
	/// </summary>
	public class TournamentSchedule
	{
		public int CurrentLevel
		{
			get;
			set;
		}

		public int Winner
		{
			get;
			set;
		}

		public string Create_time
		{
			get;
			set;
		}

		public Dictionary<int, TournamentSchedulePlayerInfo> PlayerInfo
		{
			get;
			set;
		}

		public Dictionary<int, Dictionary<int, TournamentScheduleMatchInfo>> Level
		{
			get;
			set;
		}

		public Dictionary<int, string> StartTime
		{
			get;
			set;
		}
	}

	public class Data
	{
		public NetworkHandlerTournamentSchedule.TournamentSchedule Schedule
		{
			get;
			set;
		}

		public int TournamentNo
		{
			get;
			set;
		}

		public int BettingCount
		{
			get;
			set;
		}
	}

	public class RootObject : RootObjectBase
	{
		public NetworkHandlerTournamentSchedule.Data Data
		{
			get;
			set;
		}
	}
}
