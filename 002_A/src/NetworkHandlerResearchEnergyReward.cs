/*
 * Handles the research energy reward reply. On success the reply's research info is synced into
 * the player's research lab component and a ResearchEnergyReceiveMessage is raised. On failure the
 * server error is shown and server time is synced. The loading indicator is hidden after either
 * branch.
 */
using System;

using Newtonsoft.Json;

public class NetworkHandlerResearchEnergyReward : BaseHandler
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

				// Syncing before the message is raised means listeners that read the research lab
				// component see the updated info.
				GamePlayer.Instance.ResearchLabComponent.Sync(resRootObj.Data.ResearchInfo);
				resRootObj.LogMessage(protocol.ToString(), true, false);

				MessagingSystem.Instance.TriggerMessage(new ResearchEnergyReceiveMessage());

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
