/*
 * Handles a friend detail reply. The dictionary of FriendDetailInfo keyed by int is not stored in
 * player state; it goes straight to listeners inside a FriendInfoMessage. Failures show the
 * network error and sync server time, and the loading indicator is hidden after either branch.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class NetworkHandlerFriendInfo : BaseHandler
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
				
				// Listeners receive the same dictionary instance that the deserializer built.
				MessagingSystem.Instance.TriggerMessage(new FriendInfoMessage(objRoot.Data.List));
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
        public Dictionary<int, FriendDetailInfo> List { get; set; }
	}

	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
	}
}
