/*
 * Applies a research level-up reply by syncing the research info into the research lab component,
 * logging the reply and queuing a ResearchLevelUpMessage. A failed reply shows the server error
 * and syncs server time. The loading indicator is hidden on both paths.
 */
using System;

using Newtonsoft.Json;

public class NetworkHandlerResearchLevelup : BaseHandler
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

				// This handler uses QueueMessage, while the other research handlers call
				// TriggerMessage. The message is built only after Sync, so it follows the updated
				// state.
				MessagingSystem.Instance.QueueMessage(new ResearchLevelUpMessage());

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
