/*
 * Handles the reply to sending a friend request. On success it records the target account number
 * in the friend component and raises a FriendRequestMessage for it. Error replies go to the error
 * display with a server time resync. Both paths hide the loading indicator and return true, and an
 * exception shows a popup, hides the indicator and returns false.
 */
using Newtonsoft.Json;

public class NetworkHandlerFriendRequest : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public class Data
    {
        public int TargetAccountNo { get; set; }
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            RootObject root = JsonConvert.DeserializeObject<RootObject>(strMessage);
            if (root == null)
            {
                return false;
            }
            else if (root.IsSuccess())
            {
                root.LogMessage(protocol.ToString(), true);
				// A success reply without Data throws here and ends in the catch block.
				GamePlayer.Instance.FriendComponent.OnFriendRequestSend(root.Data.TargetAccountNo);
				MessagingSystem.Instance.TriggerMessage(new FriendRequestMessage(root.Data.TargetAccountNo));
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
