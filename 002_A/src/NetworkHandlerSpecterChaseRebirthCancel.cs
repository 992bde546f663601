/*
 * Handles the reply to cancelling a specter chase rebirth by checking only its success status. On
 * success the reply is logged; on a server error the message is shown and server time synced. No
 * game state is changed here.
 */
using System;
using Newtonsoft.Json;


public class NetworkHandlerSpecterChaseRebirthCancel : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        
    }
    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            // Parsed as the base type, which is enough because only the status fields are read
            // from this reply.
            RootObjectBase rootObject = JsonConvert.DeserializeObject<RootObjectBase>(strMessage, jsonSettings);
            if (rootObject == null)
            {
                return false;
            }

            if (rootObject.IsSuccess() == true)
            {                
                rootObject.LogMessage(protocol.ToString());
            }
            else
            {
                NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
                GamePlayer.Instance.SyncServerTime(errorObject.T);
            }

            SceneManager.Instance.ShowNetLoading(false);

            // True covers both success and server error.
            return true;
        }
        catch (Exception e)
        {
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            SceneManager.Instance.ShowNetLoading(false);
            return false;
        }
    }
}
