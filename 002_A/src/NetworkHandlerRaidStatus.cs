/*
 * Handles the raid status reply. Success sends the boss HP onward in a RaidStartMessage. Failure
 * shows the server error and syncs server time. Both paths then hide the network loading
 * indicator. Nothing on the player is updated here, so the HP reaches the game only through the
 * message.
 */
using System;

using Newtonsoft.Json;

public class NetworkHandlerRaidStatus : BaseHandler
{
	public class Data
	{
		public long NowBossHP { get; set; }
	}

	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
	}

	public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
	{
		try
		{
			JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
			// Ignore makes Json.NET skip JSON nulls, so a null NowBossHP leaves the long at 0
			// instead of failing conversion.
			jsonSettings.NullValueHandling = NullValueHandling.Ignore;

			RootObject resRootObj = JsonConvert.DeserializeObject<RootObject>(strMessage, jsonSettings);

			if (resRootObj == null)
				return false;

			if (resRootObj.IsSuccess() == true)
			{
				resRootObj.LogMessage(protocol.ToString(), true, false);

				// A success reply with no Data object throws here and lands in the catch block,
				// which returns false.
				MessagingSystem.Instance.TriggerMessage(new RaidStartMessage(resRootObj.Data.NowBossHP));
			}
			else
			{
				NetworkHandler.ErrorObject errObj = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
				NetworkHandler.ShowNetworkErrorMessage(protocol, errObj.S, errObj.C);

				GamePlayer.Instance.SyncServerTime(errObj.T);
			}

			SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
			return true;
			
		}
		catch (Exception e)
		{
			SceneManager.Instance.ShowExceptionPopup(ToString(), e);
			SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
			return false;
		}
	}
}
