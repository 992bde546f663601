/*
 * Applies a research reset reply by syncing the returned research info into the research lab
 * component, logging it and triggering a ResearchResetMessage. On failure it shows the server
 * error and syncs server time, then hides the loading indicator in both cases.
 */
using System;

using Newtonsoft.Json;

public class NetworkHandlerResearchReset : BaseHandler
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
				GamePlayer.Instance.ResearchLabComponent.Sync(resRootObj.Data.ResearchInfo);

				resRootObj.LogMessage(protocol.ToString(), true, false);

				MessagingSystem.Instance.TriggerMessage(new ResearchResetMessage());
			}
			else
			{
				// The error branch parses the same text again into ErrorObject with default
				// settings. Its S and C values go to the error popup, and T goes to the server
				// time sync.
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
