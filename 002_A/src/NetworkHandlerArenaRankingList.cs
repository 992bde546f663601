/*
 * Handles the Vs3on3 arena ranking reply. On success it stores the list on the arena component and
 * then triggers ArenaRefreshRankingMessage. On a server error it shows the message and syncs
 * server time. The loading indicator is hidden on every path, and an exception returns false.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using A;
using System;

public class NetworkHandlerArenaRankingList : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public class Data
    {
        public int ArenaRank { get; set; }
        public List<A.ArenaRankerInfo> ArenaRankingList { get; set; }
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            var settings = new JsonSerializerSettings();
            settings.NullValueHandling = NullValueHandling.Ignore;

            RootObject root = JsonConvert.DeserializeObject<RootObject>(strMessage);

            if (root.IsSuccess())
            {
                root.LogMessage(protocol.ToString());

                // Uses SetArenaRankingList with ArenaMode.Vs3on3, while
                // NetworkHandlerArenaRankingMore hands its list to UpdateArenaRankingList instead.
                GamePlayer.Instance.ArenaComponent.SetArenaRankingList(GamePlayerArena.ArenaMode.Vs3on3, root.Data.ArenaRankingList);
                MessagingSystem.Instance.TriggerMessage(new ArenaRefreshRankingMessage());
            }
            else
            {
                var error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);
                GamePlayer.Instance.SyncServerTime(error.T);
            }

            // Hidden after either branch, so the UI does not keep waiting after an error.
            SceneManager.Instance.ShowNetLoading(false);
            return true;
        }
        catch (System.Exception ex)
        {
            SceneManager.Instance.ShowExceptionPopup(ToString(), ex);

            SceneManager.Instance.ShowNetLoading(false);
            return false;
        }
    }
}
