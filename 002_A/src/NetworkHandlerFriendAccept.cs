/*
 * Handles the reply to accepting a friend request. The accepted account number is passed to the
 * friend component's OnFriendAccept and then sent to listeners in a FriendAcceptMessage. Failures
 * show the network error and sync server time. The loading indicator is hidden after either branch
 * and in the catch.
 */
using System;
using Newtonsoft.Json;

public class NetworkHandlerFriendAccept : BaseHandler
{
	public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
	{
		try 
		{			
			RootObject objRoot = JsonConvert.DeserializeObject<RootObject>(strMessage);
			if(objRoot == null)
				return false;

			if( objRoot.IsSuccess() )
			{
				objRoot.LogMessage(protocol.ToString());
				
				// The component is updated before listeners are told.
				GamePlayer.Instance.FriendComponent.OnFriendAccept(objRoot.Data.TargetAccountNo);
				MessagingSystem.Instance.TriggerMessage(new FriendAcceptMessage(objRoot.Data.TargetAccountNo));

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
		public int TargetAccountNo { get; set; }
	}

	public class RootObject : RootObjectBase
	{
		public Data Data { get; set; }
	}
}
