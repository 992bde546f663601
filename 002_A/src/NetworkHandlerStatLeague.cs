/*
 * Handles a reply with the league's top-three lists for six categories plus reward info. It
 * rebuilds the player's league statistics from that reply and then triggers StatLeagueMessage. A
 * failure with status S of -1 is handled like an empty reply: the league history is cleared,
 * marked synced and the message still fires. Other failures show an error and resync server time.
 * SyncLeagueHistory always clears first and sets isSyncComplete last on both of its paths, so
 * listeners reacting to the message see a finished state.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;



public class NetworkHandlerStatLeague : BaseHandler
{
    /// <summary>
    /// The lists start empty, so a category missing from the reply gives an empty list. With nulls
    /// ignored, a JSON null leaves that empty list in place too.
    /// </summary>
    public class NetworkHandlerStatLeagueData
    {
        public NetworkHandlerStatLeagueData()
        {
        }
		
        public List<GamePlayerHistory.TopInfo>  KillTop = new List<GamePlayerHistory.TopInfo>();
        public List<GamePlayerHistory.TopInfo>  AttackTop = new List<GamePlayerHistory.TopInfo>();
        public List<GamePlayerHistory.TopInfo>  DefenceTop = new List<GamePlayerHistory.TopInfo>();
        public List<GamePlayerHistory.TopInfo>  SurvivalTop = new List<GamePlayerHistory.TopInfo>();
        public List<GamePlayerHistory.TopInfo>  HealTop = new List<GamePlayerHistory.TopInfo>();
        public List<GamePlayerHistory.TopInfo>  SkillTop = new List<GamePlayerHistory.TopInfo>();
        /// <summary>
        /// Has no initializer, so it stays null when the reply has no Top3Reward.
        /// </summary>
        public GamePlayerHistory.Top3RewardInfo Top3Reward { get; set; }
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

                SyncLeagueHistory(content.Data);

                MessagingSystem.Instance.TriggerMessage(new StatLeagueMessage());
            }
            else
            {
                NetworkHandler.ErrorObject error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                // Unlike the hero handler, no extra flag assignment is needed here, because
                // SyncLeagueHistory sets isSyncComplete itself when given null.
                if (error.S == -1)
                {
                    SyncLeagueHistory(null);

                    MessagingSystem.Instance.TriggerMessage(new StatLeagueMessage());
                }
                else
                {
                    NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);

                    GamePlayer.Instance.SyncServerTime(error.T);
                }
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

    /// <summary>
    /// Clears first so lists from an earlier sync do not stay behind. The null path still marks the
    /// data as synced, so waiting code can go on with an empty state.
    /// </summary>
    void SyncLeagueHistory(NetworkHandlerStatLeagueData _data)
    {
        GamePlayer.Instance.HistoryComponent.ClearLeagueHistory();

        if (_data == null)
        {
            GamePlayer.Instance.HistoryComponent.statLeagueData.isSyncComplete = true;
            return;
        }

        // Each category is stored under its own TopStatisticsTypes key only when its list is
        // non-null, so a null list adds no entry for that type.
        if (_data.KillTop != null)
        {
            GamePlayer.Instance.HistoryComponent.statLeagueData.Top3Statistics.Add(GamePlayerHistory.StatLeagueData.TopStatisticsTypes.Kill, _data.KillTop);
        }

        if (_data.AttackTop != null)
        {
            GamePlayer.Instance.HistoryComponent.statLeagueData.Top3Statistics.Add(GamePlayerHistory.StatLeagueData.TopStatisticsTypes.Attack, _data.AttackTop);
        }

        if (_data.DefenceTop != null)
        {
            GamePlayer.Instance.HistoryComponent.statLeagueData.Top3Statistics.Add(GamePlayerHistory.StatLeagueData.TopStatisticsTypes.Defence, _data.DefenceTop);
        }

        if (_data.SurvivalTop != null)
        {
            // SurvivalTop from the reply is stored under the Survive key.
            GamePlayer.Instance.HistoryComponent.statLeagueData.Top3Statistics.Add(GamePlayerHistory.StatLeagueData.TopStatisticsTypes.Survive, _data.SurvivalTop);
        }

        if (_data.HealTop != null)
        {
            GamePlayer.Instance.HistoryComponent.statLeagueData.Top3Statistics.Add(GamePlayerHistory.StatLeagueData.TopStatisticsTypes.Heal, _data.HealTop);
        }

        if (_data.SkillTop != null)
        {
            GamePlayer.Instance.HistoryComponent.statLeagueData.Top3Statistics.Add(GamePlayerHistory.StatLeagueData.TopStatisticsTypes.Skill, _data.SkillTop);
        }

        // Assigned without a null check, so a reply without Top3Reward leaves this null.
        GamePlayer.Instance.HistoryComponent.statLeagueData.Top3Reward = _data.Top3Reward;

        // Set last, after every category and the reward have been stored.
        GamePlayer.Instance.HistoryComponent.statLeagueData.isSyncComplete = true;
    }
}
