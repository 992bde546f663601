/*
 * Handles the reply to a friend removal. On success the friend component drops the account number
 * the server echoes back, and a FriendRemoveMessage carrying that same number is raised for
 * listeners. Error replies are shown and server time is resynced. Every handled reply hides the
 * loading indicator, and an exception shows a popup and returns false.
 */
using Newtonsoft.Json;

public class NetworkHandlerFriendRemove : BaseHandler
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
				// The component is updated before the message is raised, so a listener that reads
				// it finds the friend already gone.
				GamePlayer.Instance.FriendComponent.OnFriendRemove(root.Data.TargetAccountNo);
				MessagingSystem.Instance.TriggerMessage(new FriendRemoveMessage(root.Data.TargetAccountNo));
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
