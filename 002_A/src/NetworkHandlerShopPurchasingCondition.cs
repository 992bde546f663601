/*
 * Handles the reply with the player's shop purchasing conditions: PVE stars and league statistics.
 * On success the whole Data object goes to the shop component, and then
 * ShopPurchasingConditionMessage is triggered. Server errors show the error and sync server time.
 * The loading indicator is hidden after success, server error or exception.
 */
using Newtonsoft.Json;
using System;

public class NetworkHandlerShopPurchasingCondition : BaseHandler
{
	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
	}
	/// <summary>
	/// Handed whole to SyncPurchasingCondition, so each property name must match its JSON key; a
	/// missing or null key leaves the value at 0.
	/// </summary>
	public class Data
	{
        public int PVEStar { get; set; }
        public int LeagueGrade { get; set; }
        public int LeagueMatchWinTotal { get; set; }
		public int LeagueMatchWinSeason { get; set; }
        public int LeagueScoreTotal { get; set; }
        public int LeagueScoreSeason { get; set; }
        public int LeagueTopRanking { get; set; }
        public int LeagueStreakMatchWinTotal { get; set; }
	}

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
		try
		{
			JsonSerializerSettings jsonSettings = new JsonSerializerSettings()
			{
				NullValueHandling = NullValueHandling.Ignore
			};
			RootObject rootObject = JsonConvert.DeserializeObject<RootObject>(strMessage, jsonSettings);
			if (rootObject == null)
			{
				return false;
			}
			if (rootObject.IsSuccess())
			{
				rootObject.LogMessage(protocol.ToString());
				// The sync comes before the trigger, so a listener that reads the shop component
				// while handling the message sees the new conditions.
				GamePlayer.Instance.ShopComponent.SyncPurchasingCondition(rootObject.Data);
				MessagingSystem.Instance.TriggerMessage(new ShopPurchasingConditionMessage());
			}
			else
			{
				NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
				NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
				GamePlayer.Instance.SyncServerTime(errorObject.T);
			}
			SceneManager.Instance.ShowNetLoading(false, false);
			return true;
		}
		catch (Exception e)
		{
			SceneManager.Instance.ShowExceptionPopup(ToString(), e);
			SceneManager.Instance.ShowNetLoading(false, false);
			return false;
		}
    }	
}
