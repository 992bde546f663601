/*
 * Handles the reply to checking a league team's record. On success the whole parsed Data is sent
 * out in a LeagueCheckTeamMessage; it carries history stats, favorite heroes and strategy cards.
 * Nothing from the reply is stored on the player. Errors show the server message and sync server
 * time, and both paths hide the loading indicator.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class NetworkHandlerLeagueCheckTeam : BaseHandler
{
    public class HistoryData
    {
        public int Ranking { get; set; }
        public int Score { get; set; }
        public int TotalMatchWin { get; set; }
        public int TotalMatchLose { get; set; }
        public int Perfect { get; set; }
        public int FiveKill { get; set; }
        public int AvgKill { get; set; }
        public int AvgAttack { get; set; }
        public int AvgDefence { get; set; }
        public int AvgHeal { get; set; }
        public int AvgSpecialSkill { get; set; }
    }

    public class Data
    {
        public HistoryData History { get; set; }
        /// <summary>
        /// FavorHero and StrategyCard are public fields, which Json.NET fills like properties. They
        /// start as empty collections, and null values are ignored, so a reply that omits them or
        /// sends null leaves them empty rather than null.
        /// </summary>
        public List<GamePlayerHistory.FavorHeroItem> FavorHero = new List<GamePlayerHistory.FavorHeroItem>();
        /// <summary>
        /// StrategyCard is keyed by the JSON object's property names, kept as strings.
        /// </summary>
        public Dictionary<string, GamePlayerHistory.FavorStrategyCardItem> StrategyCard = new Dictionary<string, GamePlayerHistory.FavorStrategyCardItem>();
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
                MessagingSystem.Instance.TriggerMessage(new LeagueCheckTeamMessage(dummy.Data));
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
