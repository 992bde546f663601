/*
 * Loads PvE progress. On success the whole parsed reply, with stage records and area rewards, goes
 * to the PvE component's SyncData; on failure the text is reparsed as an error object, shown, and
 * used to resync server time. Both branches then hide loading and return true; a null parse or
 * exception returns false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerPVEList : BaseHandler
{
	public class Data
	{
		public List<StageRecord> PVERecord { get; set; }

		public List<GameData.AreaStar> PVEAreaReward { get; set; }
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
				// The whole RootObject is passed rather than its Data, so SyncData reads the
				// fields from the wrapper itself; the second argument is true.
				GamePlayer.Instance.PVEComponent.SyncData(rootObject, true);
			}
			else
			{
				NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
				NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
				GamePlayer.Instance.SyncServerTime(errorObject.T);
			}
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
