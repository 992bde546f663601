/*
 * Handles a generic mission reward reply. On success it rearranges missions, adds the granted
 * objects, plays the reward sound and raises ReceiveMissionRewardMessage; no cutscene is shown
 * here. Failures are reparsed as an error object, shown, and used to resync server time. Both
 * paths hide loading and return true; a null parse or exception returns false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerMissionReward : BaseHandler
{
	public class Data
	{
		public List<CommonObjectInfo> NewObjectList { get; set; }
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
			RootObject rootObject = JsonConvert.DeserializeObject<RootObject>(strMessage);
			if (rootObject == null)
			{
				return false;
			}
			if (rootObject.IsSuccess())
			{
				// Rearranging comes first, so the mission order is already updated when the reward
				// message is raised.
				GamePlayer.Instance.MissionComponent.RearrangeMissions();
				rootObject.LogMessage(protocol.ToString());
				GamePlayer.Instance.SyncCommonObjects(rootObject.Data.NewObjectList);
				SoundEffectManager.Instance.PlayClip("sfx_reward");
				MessagingSystem.Instance.TriggerMessage(new ReceiveMissionRewardMessage(rootObject.Data.NewObjectList));
				SceneManager.Instance.ShowNetLoading(false);
				return true;
			}
			NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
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
