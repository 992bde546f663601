/*
 * Handles the reply for one raid's details. It stores the group info and the group ranking under
 * the reply's RaidNo in the raid component, then broadcasts RaidRefreshInfoMessage with that
 * number so views of that raid refresh. Failures show the server error and resync server time, and
 * exceptions show a popup and return false.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class NetworkHandlerRaidInfo : BaseHandler
{
    public class Data
    {
        public int RaidNo { get; set; }
        public RaidGroupInfo GroupInfo { get; set; }
        /// <summary>
        /// Ranking entries for the raid group, passed as a whole list to SetRaidRanking.
        /// </summary>
        public List<RaidRanking> GroupRanking { get; set; }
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
                // Group and ranking are both stored before the refresh message, so a listener
                // reacting to it finds both for the same RaidNo.
                GamePlayer.Instance.RaidComponent.SetRaidGroup(root.Data.RaidNo, root.Data.GroupInfo);
                GamePlayer.Instance.RaidComponent.SetRaidRanking(root.Data.RaidNo, root.Data.GroupRanking);
                MessagingSystem.Instance.TriggerMessage(new RaidRefreshInfoMessage(root.Data.RaidNo));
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
