/*
 * Handles a reply that carries further ranking entries. On success it passes the list to
 * UpdateArenaRankingList, then sends ArenaRefreshRankingMoreMessage with the list, or
 * ArenaRefreshRankingNoMoreMessage when the list is null. On a server error it shows the message
 * and syncs server time. The loading indicator is hidden on every path.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using System;
using A;

public class NetworkHandlerArenaRankingMore : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public class Data
    {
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
                // Called before the null check, so UpdateArenaRankingList also receives a null
                // list.
                GamePlayer.Instance.ArenaComponent.UpdateArenaRankingList(root.Data.ArenaRankingList);
                // Only null selects the no-more message; an empty list still sends the more
                // message with zero entries.
                if (root.Data.ArenaRankingList != null)
                {
                    MessagingSystem.Instance.TriggerMessage(new ArenaRefreshRankingMoreMessage(root.Data.ArenaRankingList));
                }
                else
                {
                    MessagingSystem.Instance.TriggerMessage(new ArenaRefreshRankingNoMoreMessage());
                }
            }
            else
            {
                var error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);
                GamePlayer.Instance.SyncServerTime(error.T);
            }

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
