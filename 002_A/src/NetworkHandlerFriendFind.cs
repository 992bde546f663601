/*
 * Handles a friend search reply. The FriendInfo found is stored through the friend component's
 * SyncFriendFindList, and then a FriendRequestRefreshMessage is broadcast. Failures show the
 * network error and sync server time, and the loading indicator is hidden after either branch.
 */
using System;
using Newtonsoft.Json;

public class NetworkHandlerFriendFind : BaseHandler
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
				
				// SearchResult is a single FriendInfo, not a list. Whatever it holds, null
				// included, is passed to SyncFriendFindList unchanged.
				GamePlayer.Instance.FriendComponent.SyncFriendFindList(objRoot.Data.SearchResult);
				MessagingSystem.Instance.TriggerMessage(new FriendRequestRefreshMessage());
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
		public FriendInfo SearchResult { get; set; }
	}

	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
	}
}
