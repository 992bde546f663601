/*
 * Handles a friend's team info reply. On success it asks the scene manager for the friend info
 * popup and, in the callback, shows the popup and fills it with the league team info from the
 * reply. Errors are displayed and server time is resynced. The loading indicator is hidden right
 * after the popup request, and an exception shows a popup and returns false.
 */
using Newtonsoft.Json;

public class NetworkHandlerFriendTeamInfo : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public class Data
    {
        public A.TeamInfo LeagueTeamInfo { get; set; }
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
                SceneManager.Instance.ShowPopup<FriendInfoPopup>(PopupType.FriendInfo, (popup) =>
                {
                    // The callback captures root, so the team info used here is the one from this
                    // reply. Show runs before Init on the popup the callback receives.
                    popup.Show();
                    popup.Init(root.Data.LeagueTeamInfo);
                });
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
