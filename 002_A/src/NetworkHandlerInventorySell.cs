/*
 * Handles the reply to selling inventory items. On success it plays the cash sound and triggers a
 * ConsumableSellMessage carrying the currency gained. Errors show the server message and sync
 * server time, and both paths hide the loading indicator before returning true.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class NetworkHandlerInventorySell : BaseHandler
{
    public class Data
    {
        public GainInfo GainCurrency { get; set; }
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

                SoundEffectManager.Instance.PlayClip("sfx_cash");
                // The gain is passed on as received; this handler itself makes no change to the
                // player's inventory or currency.
                MessagingSystem.Instance.TriggerMessage(new ConsumableSellMessage(dummy.Data.GainCurrency));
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
