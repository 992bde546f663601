/*
 * Handles the reply to deleting a hero board post. The reply carries no data, and on success a
 * HeroBoardDeleteMessage is raised before the reply is logged. Error replies are shown and server
 * time is resynced. A handled reply hides the loading indicator and returns true, while the catch
 * block only shows the exception popup before returning false.
 */
using Newtonsoft.Json;

public class NetworkHandlerHeroBoardDelete : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    /// <summary>
    /// Has no members, so any payload under Data is dropped and only the reply's success flag
    /// decides the path.
    /// </summary>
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
                MessagingSystem.Instance.TriggerMessage(new HeroBoardDeleteMessage());
                root.LogMessage(protocol.ToString(), true);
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
            return false;
        }
    }
}
