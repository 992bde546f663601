/*
 * Applies claimed league rewards. On success the new objects go through SyncCommonObjects, and the
 * reward list is synced into LeagueComponent with false as its flag. The cash sound then plays,
 * and one LeagueSetStrategyUpdateMessage is triggered per reward, carrying that reward's Day, Hour
 * and Set. Errors show the server message and sync server time; both paths hide the loading
 * indicator.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class NetworkHandlerLeagueRewards : BaseHandler
{
    public class Data
    {
        public List<CommonObjectInfo> NewObjectList { get; set; }
        public List<A.LeagueRewardInfo> LeagueReward { get; set; }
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
                // New objects and the reward list are both synced before any per-reward message
                // goes out.
                GamePlayer.Instance.SyncCommonObjects(dummy.Data.NewObjectList, 0);

                GamePlayer.Instance.LeagueComponent.SyncLeagueRewards(dummy.Data.LeagueReward, false);
                SoundEffectManager.Instance.PlayClip("sfx_cash");
                // Each reward triggers its own message, so three rewards trigger three updates and
                // an empty list triggers none.
                foreach (A.LeagueRewardInfo leagueReward in dummy.Data.LeagueReward)
                {
                    MessagingSystem.Instance.TriggerMessage(new LeagueSetStrategyUpdateMessage(leagueReward.Day, leagueReward.Hour, leagueReward.Set));
                }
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
