/*
 * Loads the mission list. RawMissionItem mirrors one mission row as the server sends it. On
 * success the rows go to the mission component, the reply's mission node is synced after them, and
 * GrowMissionListUpdatedMessage is raised. Failures are reparsed as an error object, shown, and
 * used to resync server time. Both branches fall through to hide loading and return true; only a
 * caught exception returns false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// One mission row as received. IsReward and CompleteAll arrive as strings, not bools, and are left
/// for the mission component to interpret.
/// </summary>
public class RawMissionItem
{
	public int MissionId { get; set; }

	public int HeroIdx { get; set; }

	public int Count { get; set; }

	public int PrevComplete { get; set; }

	public string IsReward { get; set; }

	public string CompleteAll { get; set; }
}

public class NetworkHandlerMissionList : BaseHandler
{
	public class Data
	{
		public List<RawMissionItem> MissionList { get; set; }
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
			if (rootObject.IsSuccess())
			{
				// The second argument is true; the list replaces the component's mission data
				// before the node sync below.
				GamePlayer.Instance.MissionComponent.SyncData(rootObject.Data.MissionList, true);
				// As LoadMissionTask: the list resets each mission's completion, which the reply's mission node gives back.
				GamePlayer.Instance.SyncMissionNode(rootObject.Mission, false, false);
				// LogMessage is called here with an explicit false, unlike most handlers, which
				// pass only the protocol name.
				rootObject.LogMessage(protocol.ToString(), false);
				MessagingSystem.Instance.TriggerMessage(new GrowMissionListUpdatedMessage());
			}
			else
			{
				NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
				NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
				GamePlayer.Instance.SyncServerTime(errorObject.T);
			}
			// Shared by both branches, so the indicator is hidden once whether or not the reply
			// succeeded.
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
