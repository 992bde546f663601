/*
 * Handles the arena history reply. On success it stores the list on the arena component and then
 * triggers ArenaHistoryRefreshMessage. On a server error it shows the message and syncs server
 * time. The loading indicator is hidden on every path, and the method returns false only after an
 * exception.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Assets.GameClient.Script.Network.Handlers;
using A;

public class NetworkHandlerArenaHistory : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }

    public class Data
    {
        public List<ArenaBattleHistory> ArenaHistoryList { get; set; }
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

                // Stored before the refresh message is triggered, so its listeners can read the
                // new list.
                GamePlayer.Instance.ArenaComponent.SetArenaBattleHistory(root.Data.ArenaHistoryList);
                MessagingSystem.Instance.TriggerMessage(new ArenaHistoryRefreshMessage());
            }
            else
            {
                var error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);
                GamePlayer.Instance.SyncServerTime(error.T);
            }

            // Runs after both the success and the error branch; the catch block hides the
            // indicator separately.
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
