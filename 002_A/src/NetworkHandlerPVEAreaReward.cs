/*
 * Handles the reply for a PvE area reward. On success it logs the reply, plays the reward sound,
 * appends the returned area-star records to the PvE component, adds the granted objects, and
 * raises ReceivePvERewardMessage with the whole Data. Failures are reparsed as an error object,
 * shown, and used to resync server time. Both paths hide loading and return true; a null parse or
 * exception returns false.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System;

public class NetworkHandlerPVEAreaReward : BaseHandler
{
	public class Data
	{
		public List<GameData.AreaStar> PVEAreaReward { get; set; }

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
				rootObject.LogMessage(protocol.ToString(), true, true);
				SoundEffectManager.Instance.PlayClip("sfx_reward");
				SynAreaReward(rootObject.Data.PVEAreaReward);
				GamePlayer.Instance.SyncCommonObjects(rootObject.Data.NewObjectList);
				// The message carries both lists at once, the area rewards and the new objects.
				MessagingSystem.Instance.TriggerMessage(new ReceivePvERewardMessage(rootObject.Data));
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

	/// <summary>
	/// Appends each record to cAreaRewards in the order received; it does not check for records
	/// already present. A null list leaves the collection unchanged.
	/// </summary>
	private void SynAreaReward(List<GameData.AreaStar> rewards)
	{
		if (rewards == null)
		{
			return;
		}
		for (int i = 0; i < rewards.Count; i++)
		{
			GamePlayer.Instance.PVEComponent.cAreaRewards.Add(rewards[i]);
		}
	}
}
