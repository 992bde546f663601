/*
 * Handles the reward reply for a growth-package mission. On success it rearranges missions, adds
 * the granted objects to the player, plays the reward sound, shows the received-objects cutscene
 * and raises ReceiveMissionRewardMessage with the same list. A failure is reparsed as an error
 * object, shown, and used to resync server time. Both paths hide loading and return true; a null
 * parse or exception returns false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerMissionGrowPackageReward : BaseHandler
{
	public class Data
	{
		public int MissionId { get; set; }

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
			RootObject rootObject = JsonConvert.DeserializeObject<RootObject>(strMessage, jsonSerializerSettings);
			if (rootObject == null)
			{
				return false;
			}
			if (rootObject.IsSuccess())
			{
				// Missions are rearranged before the rewards are synced and before the message is
				// raised, so listeners see the reordered list.
				GamePlayer.Instance.MissionComponent.RearrangeMissions();
				rootObject.LogMessage(protocol.ToString());
				GamePlayer.Instance.SyncCommonObjects(rootObject.Data.NewObjectList);
				SoundEffectManager.Instance.PlayClip("sfx_reward");
				// The empty string gives the cutscene no caption, unlike the league popup, which
				// passes a built text.
				SceneManager.Instance.ShowReceivedObjectsCutscenes(rootObject.Data.NewObjectList, 19004, string.Empty);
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
