/*
 * Handles the friend arena ranking reply. On success it stores the list under ArenaMode.Friend and
 * then triggers ArenaRefreshRankingMessage. On a server error it shows the message and syncs
 * server time. The loading indicator is hidden on every path, and an exception shows a popup and
 * returns false.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using A;

public class NetworkHandlerArenaRankingFriendList : BaseHandler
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

                // Makes the same call as the Vs3on3 handler, but passes ArenaMode.Friend, so the
                // mode argument decides which ranking is set.
                GamePlayer.Instance.ArenaComponent.SetArenaRankingList(GamePlayerArena.ArenaMode.Friend, root.Data.ArenaRankingList);
                MessagingSystem.Instance.TriggerMessage(new ArenaRefreshRankingMessage());
            }
            else
            {
                // S and C come from the error payload for display, and T is used for the server
                // time sync.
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
