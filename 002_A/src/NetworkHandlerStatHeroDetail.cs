/*
 * Deserializes one reply with per-hero detail stats (name, level, this-season totals, past-season
 * totals and recent matches). On success the parsed Data goes straight to listeners through
 * StatHeroDetailMessage and is not stored on the player. Failures show a network error and resync
 * server time, and no status code gets special handling. A successful parse hides the loading
 * indicator and returns true, a null parse returns false, and exceptions show a popup and return
 * false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;


public class NetworkHandlerStatHeroDetail : BaseHandler
{
    /// <summary>
    /// Lower-case property names still bind to JSON keys, because Json.NET matches names
    /// case-insensitively by default.
    /// </summary>
    public class HeroDetailHistoryInfoMatchInfo
    {
        public int match { get; set; }
        public int set { get; set; }
        public int team { get; set; }
        public int join { get; set; }
    }

    /// <summary>
    /// Public fields such as these are filled by Json.NET just like properties, and any key missing
    /// from the reply leaves its field at 0 or null.
    /// </summary>
    public class HeroDetailHistoryThisSeasonInfo
    {
        public string Season;
        public int LeagueGrade;
        public int TotalSet;
        public int Join;
        public int FirstKill;
        public int FiveKill;
        public int Kill;
        public int Attack;
        public int Defence;
        public int Heal;
        public int Skill;
    }

    public class HeroDetailHistoryLastSeasonInfo
    {
        public int TotalSeason;
        public int FirstJoinLeague;
        public int TotalSet;
        public int Join;
        public int FirstKill;
        public int FiveKill;
        public int Kill;
        public int Attack;
        public int Defence;
        public int Heal;
        public int Skill;
    }

    public class HeroDetailHistoryInfo
    {
        public HeroDetailHistoryInfo()
        {
        }

        public string Name { get; set; }
        public int Level { get; set; }
        public HeroDetailHistoryThisSeasonInfo ThisSeason { get; set; }
        public HeroDetailHistoryLastSeasonInfo LastSeason { get; set; }
        /// <summary>
        /// Starts as an empty list, so a reply without LatestMatch, or with it set to null under
        /// the ignore-null setting, gives an empty list rather than null.
        /// </summary>
        public List<HeroDetailHistoryInfoMatchInfo> LatestMatch = new List<HeroDetailHistoryInfoMatchInfo>();
    }

    public class Data
    {
        /// <summary>
        /// Keyed by int; stays null if the reply has no Hero key.
        /// </summary>
        public Dictionary<int, HeroDetailHistoryInfo> Hero { get; set; }
    }

    public class RootObject : RootObjectBase
    {
        public RootObject()
        {
        }

        public Data Data { get; set; }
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

                // Data is passed on as parsed, so listeners receive null if the reply had no Data.
                MessagingSystem.Instance.TriggerMessage(new StatHeroDetailMessage(content.Data));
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
