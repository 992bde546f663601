/*
 * Handles the reply to saving a tournament strategy. On success, the player's own schedule entry,
 * if the tournament component returns one, is overwritten with the returned stance, target hero
 * and two strategy cards, and weekly card use counts are synced. The team-compare view is then
 * closed. On failure, status -6 also closes that view before the error is shown and server time is
 * resynced from T. Both reply paths hide the loading indicator and return true.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerTournamentSetStrategy : BaseHandler
{
	public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
	{
		bool result;
		try
		{
			JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
			jsonSerializerSettings.NullValueHandling = NullValueHandling.Ignore;
			NetworkHandlerTournamentSetStrategy.RootObject rootObject = JsonConvert.DeserializeObject<NetworkHandlerTournamentSetStrategy.RootObject>(strMessage, jsonSerializerSettings);
			if (rootObject == null)
			{
				result = false;
			}
			else if (rootObject.IsSuccess())
			{
				rootObject.LogMessage(protocol.ToString(), true, false);
				TournamentSchedulePlayerInfoExtended myPlayerInfo = GamePlayer.Instance.TournamentComponent.GetMyPlayerInfo();
				// With no player entry, nothing is copied, not even the use counts, but the
				// compare view still closes and true is returned.
				if (myPlayerInfo != null)
				{
					myPlayerInfo.TeamStance = rootObject.Data.TeamStance;
					myPlayerInfo.TargetHero = rootObject.Data.TargetHero;
					// Clearing first keeps the list at exactly two entries, Slot1 then Slot2,
					// rather than appending them after older cards.
					myPlayerInfo.StrategyCard.Clear();
					myPlayerInfo.StrategyCard.Add(rootObject.Data.Slot1);
					myPlayerInfo.StrategyCard.Add(rootObject.Data.Slot2);
					// WeeklyUseCount keys come as strings; the card component parses each as an int
					// and skips keys that fail to parse.
					GamePlayer.Instance.StrategyCardComponent.SyncCardUseCount(rootObject.Data.WeeklyUseCount);
				}
				MessagingSystem.Instance.TriggerMessage(new CloseTeamCompareMessage());
				SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
				result = true;
			}
			else
			{
				NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
				if (errorObject.S == -6)
				{
					MessagingSystem.Instance.TriggerMessage(new CloseTeamCompareMessage());
				}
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
		public int TournamentNo
		{
			get;
			set;
		}

		public int MatchNo
		{
			get;
			set;
		}

		public int TeamStance
		{
			get;
			set;
		}

		public int TargetHero
		{
			get;
			set;
		}

		public int Slot1
		{
			get;
			set;
		}

		public int Slot2
		{
			get;
			set;
		}

		public Dictionary<string, int> WeeklyUseCount
		{
			get;
			set;
		}
	}

	public class RootObject : RootObjectBase
	{
		public NetworkHandlerTournamentSetStrategy.Data Data
		{
			get;
			set;
		}
	}
}
