/*
 * Handles the arena opponent recommendation reply. On success it syncs the recommended list into
 * the arena component and then sends the list in ArenaRecommendOpponentsMessage. On a server error
 * it shows the message and syncs server time. The loading indicator is hidden on every path, and
 * an exception returns false.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using System;
using A;

public class NetworkHandlerArenaRecommend : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public class Data
    {
        public int BattleCoolTime { get; set; }
        public int Ticket { get; set; }
        public int TicketPerDay { get; set; }
        public List<A.ArenaOpponentInfo> ArenaRecommendList { get; set; }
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
                // Synced before the message is sent, so the arena component is already updated
                // when listeners run.
                GamePlayer.Instance.ArenaComponent.SyncRecommendTeam(root.Data.ArenaRecommendList);

                MessagingSystem.Instance.TriggerMessage(new ArenaRecommendOpponentsMessage(root.Data.ArenaRecommendList));
            }
            else
            {
                var error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);
                GamePlayer.Instance.SyncServerTime(error.T);
            }

            // Runs after both the success and the error branch.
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
