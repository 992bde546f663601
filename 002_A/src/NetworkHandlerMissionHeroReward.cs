/*
 * Handles the reply for a hero mission reward. On success it adds the granted objects, rearranges
 * hero missions, plays the reward sound, shows the cutscene and raises
 * HeroInfoAchievementRefreshMessage so hero info views can refresh. Failures are reparsed as an
 * error object, shown, and used to resync server time. Both paths hide loading and return true; a
 * null parse or exception returns false.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System;

public class NetworkHandlerMissionHeroReward : BaseHandler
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
				// Here the objects are synced before the hero missions are rearranged, the reverse
				// of the order in the other mission reward handlers.
				GamePlayer.Instance.SyncCommonObjects(rootObject.Data.NewObjectList);
				GamePlayer.Instance.MissionComponent.RearrangeHeroMissions();
				rootObject.LogMessage(protocol.ToString());
				SoundEffectManager.Instance.PlayClip("sfx_reward");
				SceneManager.Instance.ShowReceivedObjectsCutscenes(rootObject.Data.NewObjectList, 19000, string.Empty);
				// No reward list is sent with this message, unlike ReceiveMissionRewardMessage.
				MessagingSystem.Instance.TriggerMessage(new HeroInfoAchievementRefreshMessage());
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
