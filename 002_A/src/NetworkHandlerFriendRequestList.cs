/*
 * Handles the list of friend requests the player has sent. On success it replaces the request list
 * in the friend component and raises a FriendRequestRefreshMessage, the same message type the
 * recommend and received-list handlers use. Error replies are displayed and server time is
 * resynced. Handled replies hide the loading indicator and return true, and an exception shows a
 * popup and returns false.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class NetworkHandlerFriendRequestList : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public class Data
    {
        public List<FriendInfo> List { get; set; }
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            JsonSerializerSettings deserializationSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };

            RootObject root = JsonConvert.DeserializeObject<RootObject>(strMessage);
            if (root == null)
            {
                return false;
            }
            else if (root.IsSuccess())
            {
                root.LogMessage(protocol.ToString(), true);
				// The sync runs before the refresh message, so views rebuilt in response to it
				// read the new list.
				GamePlayer.Instance.FriendComponent.SyncFriendRequestList(root.Data.List);
				MessagingSystem.Instance.TriggerMessage(new FriendRequestRefreshMessage());
			}
            else
            {
                ErrorObject error = JsonConvert.DeserializeObject<ErrorObject>(strMessage);
                ShowNetworkErrorMessage(protocol, error.S, error.C);
                GamePlayer.Instance.SyncServerTime(error.T);
            }
            SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
            return true;
        }
        catch (System.Exception e)
        {
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
            return false;
        }
    }
}
