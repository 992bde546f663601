/*
 * Handles the raid list reply. It passes the current and the before-data raid dictionaries to
 * SyncRaidList, then broadcasts RaidUpdateListMessage. Failures show the server error and resync
 * server time. A null reply returns false before any UI update.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class NetworkHandlerRaidList : BaseHandler
{
    public class Data
    {
        public int SeasonId { get; set; }
        /// <summary>
        /// JSON object keys deserialize as strings, so both raid dictionaries are keyed by string
        /// here.
        /// </summary>
        public Dictionary<string, RaidGroupInfo> RaidList { get; set; }
        public Dictionary<string, RaidGroupInfo> RaidListBeforeData { get; set; }
    }

    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            JsonSerializerSettings setting = new JsonSerializerSettings();
            setting.NullValueHandling = NullValueHandling.Ignore;

            var root = JsonConvert.DeserializeObject<RootObject>(strMessage);
            if (root == null)
            {
                return false;
            }
            if (root.IsSuccess() == true)
            {
                root.LogMessage(protocol.ToString(), true, false);
                // The lists are synced before RaidUpdateListMessage is sent, so listeners read the
                // new data.
                GamePlayer.Instance.RaidComponent.SyncRaidList(root.Data.RaidList, root.Data.RaidListBeforeData);
                MessagingSystem.Instance.TriggerMessage(new RaidUpdateListMessage());
            }
            else
            {
                var error = JsonConvert.DeserializeObject<ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);
                GamePlayer.Instance.SyncServerTime(error.T);
            }
            SceneManager.Instance.ShowNetLoading(false, false);
            return true;
        }
        catch (System.Exception ex)
        {
            SceneManager.Instance.ShowExceptionPopup(this.ToString(), ex);
            SceneManager.Instance.ShowNetLoading(false, false);
            return false;
        }
    }

}
