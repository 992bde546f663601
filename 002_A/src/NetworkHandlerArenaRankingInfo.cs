/*
 * Handles the reply for one ranker's details. On success it passes the parsed ArenaOpponentInfo
 * straight into ArenaShowRankDetailMessage without storing it on the player. On a server error it
 * shows the message and syncs server time. The loading indicator is hidden on every path.
 */
using Newtonsoft.Json;
using A;

public class NetworkHandlerArenaRankingInfo : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public A.ArenaOpponentInfo Data { get; set; }
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            var settings = new JsonSerializerSettings();
            settings.NullValueHandling = NullValueHandling.Ignore;

            RootObject root = JsonConvert.DeserializeObject<RootObject>(strMessage);

            if (root.IsSuccess())
            {
                root.LogMessage(protocol.ToString());

                // Data is handed on without a null check, so listeners receive whatever was
                // parsed.
                MessagingSystem.Instance.TriggerMessage(new ArenaShowRankDetailMessage(root.Data));
            }
            else
            {
                var error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);
                GamePlayer.Instance.SyncServerTime(error.T);
            }

            SceneManager.Instance.ShowNetLoading(false);
            return true;
        }
        catch (System.Exception ex)
        {
            SceneManager.Instance.ShowExceptionPopup(ToString(), ex);

            SceneManager.Instance.ShowNetLoading(false);
            return false;
        }
    }
}
