/*
 * Handles the team statistics reply and fills the player's team history with its History,
 * favourite heroes and strategy cards, then triggers a StatTeam message. A failure with status S
 * of -1 clears the team history and marks it synced, but sends no message on that path. Other
 * failures show an error and resync server time.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;


public class NetworkHandlerStatTeam : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public GamePlayerHistory.StatTeamData Data
		{
			get;
			set;
		}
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

                SyncStatTeamHistory(content.Data);

                MessagingSystem.Instance.TriggerMessage(new StatTeam());
            }
            else
            {
                NetworkHandler.ErrorObject error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                if (error.S == -1)
                {
                    // SyncStatTeamHistory sets isSyncComplete itself when given null.
                    SyncStatTeamHistory(null);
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
    /// Clears first so that appending the new entries below does not mix them with entries from an
    /// earlier sync.
    /// </summary>
    void SyncStatTeamHistory(GamePlayerHistory.StatTeamData data)
    {
        GamePlayer.Instance.HistoryComponent.ClearTeamHistory();
  
        if (data == null)
        {
            GamePlayer.Instance.HistoryComponent.statTeamData.isSyncComplete = true;
            return;
        }

        // Stores the reply's own History object, with no copy made.
        GamePlayer.Instance.HistoryComponent.statTeamData.History = data.History;

        // FavorHero and StrategyCard are added into the existing stored collections, while History
        // above is replaced outright.
        GamePlayer.Instance.HistoryComponent.statTeamData.FavorHero.AddRange(data.FavorHero);

        foreach (var item in data.StrategyCard)
            GamePlayer.Instance.HistoryComponent.statTeamData.StrategyCard.Add(item.Key, item.Value);

        // Set last, after all three parts are stored.
        GamePlayer.Instance.HistoryComponent.statTeamData.isSyncComplete = true;
    }
}
