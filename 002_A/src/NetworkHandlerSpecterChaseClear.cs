/*
 * Handles a specter chase stage clear reply by passing the returned ClearInfo to
 * SpecterChaseComponent.SyncClearInfo. Server errors show the error message and sync server time,
 * and the loading indicator is hidden afterwards.
 */
using System;
using Newtonsoft.Json;
using VALMEBEX.GameLogic.Data;


public class NetworkHandlerSpecterChaseClear : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }
    public class Data
    {
        /// <summary>
        /// A single clear record, passed to the one-argument SyncClearInfo; the list handler calls
        /// it with a list and an enemy group id.
        /// </summary>
        public A.StageClearInfo ClearInfo { get; set; }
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

            if (rootObject.IsSuccess() == true)
            {
                rootObject.LogMessage(protocol.ToString());
                // No message is triggered after this sync.
                GamePlayer.Instance.SpecterChaseComponent.SyncClearInfo(rootObject.Data.ClearInfo);
            }
            else
            {
                NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
                GamePlayer.Instance.SyncServerTime(errorObject.T);
            }

            SceneManager.Instance.ShowNetLoading(false);
            // Returns true for both success and server error.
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
