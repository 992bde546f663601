/*
 * Checks with the server whether a PvE stage may be played. On success it logs the reply and
 * starts the stage whose StageID the reply returns; on failure it shows the error, resyncs server
 * time and hides the loading indicator. PlayCount and ResetCount are parsed but not read here.
 */
using System;
using Newtonsoft.Json;

public class NetworkHandlerPVEIsPossibleStage : BaseHandler
{
	public class Data
	{
		public int StageID { get; set; }

		public int PlayCount { get; set; }

		public int ResetCount { get; set; }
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
			if (rootObject.IsSuccess())
			{
				rootObject.LogMessage(protocol.ToString(), true, true);
				// The stage started is the one the server returns, not one kept on the client.
				GamePlayer.Instance.StartPVEStage(rootObject.Data.StageID);
			}
			else
			{
				NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
				NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
				GamePlayer.Instance.SyncServerTime(errorObject.T);
				SceneManager.Instance.ShowNetLoading(false);
			}
			// Both outcomes return true. Only the failure and exception paths hide loading in this
			// handler.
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
