/*
 * Handles the server's reply to a league strategy change. On success it stores the returned
 * strategy in the league component and the weekly card-use counts in the strategy-card component,
 * then raises messages for a league refresh, a strategy update (day, hour, set) and closing the
 * team comparison. On failure it parses the same text again as an error object, shows the error
 * and resyncs server time; status -6 also closes the comparison and raises a
 * LeagueSetStrategyMessage with the reply's Data. Both outcomes hide the loading indicator and
 * return true; false means a null parse or a caught exception.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerLeagueSetStrategy : BaseHandler
{
	public class Data
	{
		public int Day { get; set; }

		public int Hour { get; set; }

		public int Set { get; set; }

		public int TeamStance { get; set; }

		public int TargetHero { get; set; }

		public int Slot1 { get; set; }

		public int Slot2 { get; set; }

		/// <summary>
		/// Keys are strings as sent in the JSON; the dictionary is handed unchanged to
		/// SyncCardUseCount.
		/// </summary>
		public Dictionary<string, int> WeeklyUseCount { get; set; }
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
			// With Ignore, a JSON null is skipped instead of assigned, so an int property such as
			// Day keeps 0 rather than making Newtonsoft throw.
			jsonSerializerSettings.NullValueHandling = NullValueHandling.Ignore;
			RootObject rootObject = JsonConvert.DeserializeObject<RootObject>(strMessage, jsonSerializerSettings);
			if (rootObject == null)
			{
				return false;
			}
			if (rootObject.IsSuccess())
			{
				rootObject.LogMessage(protocol.ToString());
				// Both components are updated before any message below is raised, so a listener
				// that reads them during a trigger gets the new values.
				GamePlayer.Instance.LeagueComponent.SyncLeagueSetStrategy(rootObject.Data);
				GamePlayer.Instance.StrategyCardComponent.SyncCardUseCount(rootObject.Data.WeeklyUseCount);
				MessagingSystem.Instance.TriggerMessage(new GetLeagueMessage());
				MessagingSystem.Instance.TriggerMessage(new LeagueSetStrategyUpdateMessage(rootObject.Data.Day, rootObject.Data.Hour, rootObject.Data.Set));
				MessagingSystem.Instance.TriggerMessage(new CloseTeamCompareMessage());
				SceneManager.Instance.ShowNetLoading(false);
				return true;
			}
			NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
			// Only this status adds extra messages; every error still falls through to the generic
			// error display below.
			if (errorObject.S == -6)
			{
				MessagingSystem.Instance.TriggerMessage(new CloseTeamCompareMessage());
				MessagingSystem.Instance.TriggerMessage(new LeagueSetStrategyMessage(rootObject.Data));
			}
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
