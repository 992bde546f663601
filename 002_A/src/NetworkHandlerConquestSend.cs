/*
 * Handles the server's reply to a conquest send request. The JSON is parsed into RootObject, and
 * on success the returned conquest info goes to the player's conquest component before a
 * ConquestSendMessage is broadcast. On failure the same text is parsed again as
 * NetworkHandler.ErrorObject for the error display and a server time sync. The loading indicator
 * is hidden after either branch.
 */
using System;
using Newtonsoft.Json;

public class NetworkHandlerConquestSend : BaseHandler
{
	public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
	{
		try 
		{
			JsonSerializerSettings _jsonSettings = new JsonSerializerSettings();
            _jsonSettings.NullValueHandling = NullValueHandling.Include;

			RootObject objRoot = JsonConvert.DeserializeObject<RootObject>(strMessage);
			if(objRoot == null)
				return false;

			if( objRoot.IsSuccess() )
			{
				objRoot.LogMessage(protocol.ToString());

				// A success reply without Data throws here and ends in the catch, which shows the
				// exception popup and returns false.
				GamePlayer.Instance.ConquestComponent.UpdateConquestInfoOnSend(objRoot.Data.ConquestInfo);

				MessagingSystem.Instance.TriggerMessage(new ConquestSendMessage());
			}
			else
			{
				NetworkHandler.ErrorObject objError = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
				NetworkHandler.ShowNetworkErrorMessage(protocol, objError.S, objError.C);
				GamePlayer.Instance.SyncServerTime(objError.T);
			}

			SceneManager.Instance.ShowNetLoading(false);

			return true;
		}
		catch(Exception exception)
		{
			SceneManager.Instance.ShowExceptionPopup(ToString(), exception);
			SceneManager.Instance.ShowNetLoading(false);

			return false;
		}
	}

	public class Data
	{
		public A.ConquestInfo ConquestInfo { get; set; }
	}

	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
	}
}
