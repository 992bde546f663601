/*
 * Handles the reply to liking a hero board post. It raises HeroBoardLikeMessage with true on
 * success, and with false after showing an error, so listeners get an outcome in both cases.
 * Handled replies hide the loading indicator and return true. An exception shows a popup and
 * returns false without sending any like message.
 */
using Newtonsoft.Json;

public class NetworkHandlerHeroBoardLike : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public class Data
    {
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
                MessagingSystem.Instance.TriggerMessage(new HeroBoardLikeMessage(true));
                root.LogMessage(protocol.ToString(), true);
			}
            else
            {
                ErrorObject error = JsonConvert.DeserializeObject<ErrorObject>(strMessage);
                ShowNetworkErrorMessage(protocol, error.S, error.C);
                GamePlayer.Instance.SyncServerTime(error.T);

                // Sent last on the error path, after the error is shown and server time is
                // resynced.
                MessagingSystem.Instance.TriggerMessage(new HeroBoardLikeMessage(false));
            }
            SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
            return true;
        }
        catch (System.Exception e)
        {
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            return false;
        }
    }
}
