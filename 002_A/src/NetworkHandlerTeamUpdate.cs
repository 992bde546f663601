/*
 * Handles a team update reply by reading only the base result fields. On success it just logs the
 * message; on failure it shows a network error and resyncs server time. Afterwards it hides the
 * loading indicator and ends the UI interaction block, which is skipped on an exception.
 */
using System;
using Newtonsoft.Json;

public class NetworkHandlerTeamUpdate : BaseHandler
{
    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            // Parsed as the base type because this reply's data is not read.
            var content = JsonConvert.DeserializeObject<RootObjectBase>(strMessage.Trim());
            if (content == null)
                return false;
            
            if (content.IsSuccess())
            {
                content.LogMessage(protocol.ToString());
            }
            else
            {
                NetworkHandler.ErrorObject error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);

                GamePlayer.Instance.SyncServerTime(error.T);
            }
            
            SceneManager.Instance.ShowNetLoading(false);
            SceneManager.Instance.CancelBlockUIInteraction();
            
            return true;
        }
        catch (Exception exception)
        {
            SceneManager.Instance.ShowExceptionPopup(ToString(), exception);  
            SceneManager.Instance.ShowNetLoading(false);

            return false;
        }
    }
}
