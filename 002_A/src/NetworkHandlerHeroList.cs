/*
 * Handles the full hero list reply. The reply's Data is a TcpJson.HeroSync used as is and passed
 * to the player to sync heroes, after which a ShopRefreshMessage is raised. Errors are displayed
 * and server time is resynced. Handled replies hide the loading indicator and return true, and an
 * exception shows a popup, hides the indicator and returns false.
 */
using Newtonsoft.Json;

public class NetworkHandlerHeroList : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public TcpJson.HeroSync Data { get; set; }
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            JsonSerializerSettings deserializationSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            };

            RootObject root = JsonConvert.DeserializeObject<RootObject>(strMessage, deserializationSettings);
            if (root == null)
            {
            return false;
            }
            else if (root.IsSuccess())
            {
                root.LogMessage(protocol.ToString(), true);

                // The sync runs before the shop refresh, so listeners to that message see the
                // synced heroes.
                GamePlayer.Instance.SyncHeroInfo(root.Data);
                MessagingSystem.Instance.TriggerMessage(new ShopRefreshMessage());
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
