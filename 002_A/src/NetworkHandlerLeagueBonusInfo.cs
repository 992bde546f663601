/*
 * Stores the league reward bonus tables from the server in the league component and then queues a
 * LeagueBonusInfoMessage. Errors show the server message and sync server time; both paths hide the
 * loading indicator and return true.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class NetworkHandlerLeagueBonusInfo : BaseHandler
{
    public class Data
    {
        /// <summary>
        /// Three levels of int keys lead to each bonus entry; Json.NET converts the JSON object
        /// keys, which are strings, into int.
        /// </summary>
        public Dictionary<int, Dictionary<int, Dictionary<int, A.LeagueRewardBonusInfo>>> LeagueRewardBonus { get; set; }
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

                GamePlayer.Instance.LeagueComponent.SyncLeageRewardBonusInfo(dummy.Data.LeagueRewardBonus);
                // Unlike the other handlers here, this one uses QueueMessage instead of
                // TriggerMessage, and it does so only after the bonus data is stored.
                MessagingSystem.Instance.QueueMessage(new LeagueBonusInfoMessage());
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
