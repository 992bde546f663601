/*
 * Handles replies whose payload carries nothing the client uses: Data has no members, so only the
 * shared envelope is read. A successful reply is only logged, and a failed one is parsed again as
 * an error object for the error popup and a server time sync. It returns true once handled, and
 * false on a null parse or an exception, which shows the exception popup.
 */
using System;
using Newtonsoft.Json;

public class NetworkHandlerEmpty : BaseHandler
{
	public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
	{
		try 
		{
			JsonSerializerSettings _jsonSettings = new JsonSerializerSettings();
			_jsonSettings.NullValueHandling = NullValueHandling.Include;
			
			RootObject objRoot = JsonConvert.DeserializeObject<RootObject>(strMessage, _jsonSettings);
			if(objRoot == null)
				return false;

			if( objRoot.IsSuccess() )
			{
				objRoot.LogMessage(protocol.ToString());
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
	}

	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
	}
}
