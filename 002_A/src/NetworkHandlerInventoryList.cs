/*
 * Syncs the player's usable item inventory from a server list reply. It passes true as
 * SyncUsableInven's second argument, where the skill upgrade handler passes false. A failed reply
 * shows the server error and syncs server time. Either way the loading indicator is hidden and
 * true is returned, while an exception shows a popup and returns false.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class NetworkHandlerInventoryList : BaseHandler
{
    public class Data
    {
        public List<GameData.InventoryItem> Inventory { get; set; }
    }

    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.NullValueHandling = NullValueHandling.Ignore;
            RootObject dummy = JsonConvert.DeserializeObject<RootObject>(strMessage, jss);
            if (null == dummy)
                return false;

            if (true == dummy.IsSuccess())
            {
                dummy.LogMessage(protocol.ToString());

                // Only this sync runs on success; no sound or message follows it.
                GamePlayer.Instance.InvenCommonItemComponent.SyncUsableInven(dummy.Data.Inventory, true);
            }
            else
            {
                ErrorObject err = JsonConvert.DeserializeObject<ErrorObject>(strMessage);

                NetworkHandler.ShowNetworkErrorMessage(protocol, err.S, err.C);
                GamePlayer.Instance.SyncServerTime(err.T);                
            }
            SceneManager.Instance.ShowNetLoading(false);
            return true;
        }
        catch (Exception e)
        {
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            SceneManager.Instance.ShowNetLoading(false);
            return false;
        }
    }
};
