/*
 * Handles the reply to a top-three reward claim. It syncs the returned reward objects into the
 * player's holdings and then queues a StatLeagueReward message. Failures show a network error and
 * resync server time. Loading, return values and exception handling follow the same pattern as the
 * other handlers.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;


public class NetworkHandlerStatLeagueTopReward : BaseHandler
{
    public class NetworkHandlerStatLeagueData
    {
        public List<CommonObjectInfo> RewardList { get; set; }
    }

    public class RootObject : RootObjectBase
    {
        public RootObject()
        {
        }

        public NetworkHandlerStatLeagueData Data { get; set; }
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            JsonSerializerSettings deserializeSettings = new JsonSerializerSettings();
            deserializeSettings.NullValueHandling = NullValueHandling.Ignore;

            RootObject content = JsonConvert.DeserializeObject<RootObject>(strMessage, deserializeSettings);
            if (content == null)
                return false;

            if (content.IsSuccess())
            {
                content.LogMessage(protocol.ToString());

                // The reward list goes to SyncCommonObjects with a second argument of 0. The call
                // reads content.Data directly, so a reply without Data throws here and is reported
                // by the catch block.
                GamePlayer.Instance.SyncCommonObjects(content.Data.RewardList, 0);

                MessagingSystem.Instance.QueueMessage(new StatLeagueReward());
            }
            else
            {
                NetworkHandler.ErrorObject error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);

                GamePlayer.Instance.SyncServerTime(error.T);
            }

            SceneManager.Instance.ShowNetLoading(false);

            return true;
        }
        catch (Exception exception)
        {
            SceneManager.Instance.ShowExceptionPopup(ToString(), exception);
            SceneManager.Instance.ShowNetLoading(false);

            return false;
        }
    }
}
