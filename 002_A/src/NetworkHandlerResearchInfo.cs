/*
 * Loads research info from the server reply into the player's research lab component, or shows the
 * server error and syncs server time on failure. Unlike the reward, level-up and reset handlers it
 * raises no message, so screens see the new data only by reading the component.
 */
using System;

using Newtonsoft.Json;

public class NetworkHandlerResearchInfo : BaseHandler
{
	public class Data
	{
		public A.GrowthLevelInfo ResearchInfo { get; set; }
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
			jsonSettings.NullValueHandling = NullValueHandling.Ignore;

			RootObject resRootObj = JsonConvert.DeserializeObject<RootObject>(strMessage, jsonSettings);
			if (resRootObj == null)
				return false;

			if (resRootObj.IsSuccess() == true)
			{
				// The log call comes before the sync here, so if Sync throws, the reply is already
				// logged when the catch block returns false.
				resRootObj.LogMessage(protocol.ToString(), true, false);

				GamePlayer.Instance.ResearchLabComponent.Sync(resRootObj.Data.ResearchInfo);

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
