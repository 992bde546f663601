/*
 * Handles the list of friend requests the player has received. On success it stores the list in
 * the friend component and raises two messages: one for the main screen's bottom notice and one to
 * refresh friend request views. Errors are shown with a server time resync. Each handled reply
 * hides the loading indicator and returns true, while an exception shows a popup and returns
 * false.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class NetworkHandlerFriendReqReceiveList : BaseHandler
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
				// The received list is stored first, so both messages below are raised after the
				// new list is in place.
				GamePlayer.Instance.FriendComponent.SyncFrienReceiveList(root.Data.List);
                MessagingSystem.Instance.TriggerMessage(new RefreshMainBottomNotiMessage());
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
