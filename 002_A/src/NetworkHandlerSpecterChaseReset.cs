/*
 * Handles a specter chase reset reply. On success it passes the new EnemyGroupId and reset ticket
 * count to SpecterChaseComponent.SyncReset, then triggers SpecterChaseResetMessage. Server errors
 * show the error and sync server time, and the loading indicator is hidden afterwards.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;


public class NetworkHandlerSpecterChaseReset : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }
    public class Data
    {
        public List<int> ResetList {get; set;}
        public int EnemyGroupId {get; set;}
        /// <summary>
        /// Null in the JSON is ignored, so a null or missing value leaves 0 here and 0 is what
        /// reaches SyncReset.
        /// </summary>
        public int SpecterResetTicket {get;set;}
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
                // The sync comes before the trigger, so listeners that read the component during
                // the message see the new group and ticket count.
                GamePlayer.Instance.SpecterChaseComponent.SyncReset(rootObject.Data.EnemyGroupId, rootObject.Data.SpecterResetTicket);
                MessagingSystem.Instance.TriggerMessage(new SpecterChaseResetMessage());
            }
            else
            {                
                NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
                GamePlayer.Instance.SyncServerTime(errorObject.T);
            }

            SceneManager.Instance.ShowNetLoading(false);

            // True covers both success and server error; false means a null parse or an exception.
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
