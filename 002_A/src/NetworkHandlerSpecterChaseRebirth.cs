/*
 * Handles the specter chase rebirth reply by reducing it to a success flag.
 * SpecterChaseContinueMessage is triggered with that flag, so listeners hear about a server error
 * as well as a success. Server errors also show the error message and sync server time.
 */
using System;
using Newtonsoft.Json;


public class NetworkHandlerSpecterChaseRebirth : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }
    public class Data
    {
        public int RebirthStage {get; set;}
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            RootObject rootObject = JsonConvert.DeserializeObject<RootObject>(strMessage, jsonSettings);
            if (rootObject == null)
            {
                return false;
            }

            // Starts false and becomes true only when the server reports success.
            bool isSuccess = false;
            if (rootObject.IsSuccess() == true)
            {
                rootObject.LogMessage(protocol.ToString());             
                isSuccess = true;
            }
            else
            {
                NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
                GamePlayer.Instance.SyncServerTime(errorObject.T);
                isSuccess = false;
            }
            // Sent after both branches; only a null parse or an exception skips it.
            MessagingSystem.Instance.TriggerMessage(new SpecterChaseContinueMessage(isSuccess));
            SceneManager.Instance.ShowNetLoading(false);
            return true;
        }
        catch (Exception e)
        {
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            SceneManager.Instance.ShowNetLoading(false);
            // Returns false without triggering the continue message.
            return false;
        }
    }
}
