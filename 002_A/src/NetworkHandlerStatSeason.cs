/*
 * Handles the season statistics reply and rebuilds the player's season history from it, then
 * triggers StatSeasonMessage. A failure with status S of -1 clears the season history, marks it
 * synced and still fires the message. Other failures show an error and resync server time.
 * SyncStatSeasonHistory copies each nested dictionary level into new dictionaries, and it re-sorts
 * seasons within each year on the way.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;


public class NetworkHandlerStatSeason : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public GamePlayerHistory.StatSeasonData Data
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

                SyncStatSeasonHistory(content.Data);

                MessagingSystem.Instance.TriggerMessage(new StatSeasonMessage());
            }
            else
            {
                NetworkHandler.ErrorObject error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                if (error.S == -1)
                {
                    SyncStatSeasonHistory(null);

                    MessagingSystem.Instance.TriggerMessage(new StatSeasonMessage());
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
    /// Clears first, and on null data marks the data synced and returns, so listeners still get a
    /// finished, empty state.
    /// </summary>
    void SyncStatSeasonHistory(GamePlayerHistory.StatSeasonData data)
    {
        GamePlayer.Instance.HistoryComponent.ClearSeasonHistory();
  
        if (data == null)
        {
            GamePlayer.Instance.HistoryComponent.statSeasonData.isSyncComplete = true;
            return;
        }

        // Created fresh even when the reply has no Season, so SortedSeason ends up as an empty
        // dictionary rather than null in that case.
        GamePlayer.Instance.HistoryComponent.statSeasonData.SortedSeason = new Dictionary<int, SortedDictionary<int, GamePlayerHistory.SeasonStatistics>>();
        if (data.Season != null)
        {
            // Only the inner level is a SortedDictionary, so within a year seasons iterate by
            // ascending key: entries keyed 3, 1, 2 come out as 1, 2, 3. The outer dictionary keeps
            // no defined order.
            foreach (KeyValuePair<int, Dictionary<int, GamePlayerHistory.SeasonStatistics>> annualEntry in data.Season)
            {
                GamePlayer.Instance.HistoryComponent.statSeasonData.SortedSeason.Add(annualEntry.Key, new SortedDictionary<int, GamePlayerHistory.SeasonStatistics>());
                
                foreach (KeyValuePair<int, GamePlayerHistory.SeasonStatistics> seasonEntry in annualEntry.Value)
                {
                    GamePlayer.Instance.HistoryComponent.statSeasonData.SortedSeason[annualEntry.Key].Add(seasonEntry.Key, seasonEntry.Value);
                }
            }
        }

        
        // Replaced only when the reply has ChampBest. Otherwise the field keeps whatever the clear
        // step left.
        if (data.ChampBest != null)
        {
            GamePlayer.Instance.HistoryComponent.statSeasonData.ChampBest = new Dictionary<int, Dictionary<string, int>>();
            foreach (KeyValuePair<int, Dictionary<string, int>> entry in data.ChampBest)
            {
                // Each inner dictionary is rebuilt, so the stored data does not share dictionary
                // objects with the parsed reply.
                GamePlayer.Instance.HistoryComponent.statSeasonData.ChampBest.Add(entry.Key, new Dictionary<string, int>());
                
                foreach (KeyValuePair<string, int> entry2 in entry.Value)
                {
                    GamePlayer.Instance.HistoryComponent.statSeasonData.ChampBest[entry.Key].Add(entry2.Key, entry2.Value);
                }
            }
        }

        // Copied three levels deep the same way: a new dictionary is built at each level before
        // its int values are added.
        if (data.ChampLast != null)
        {
            GamePlayer.Instance.HistoryComponent.statSeasonData.ChampLast = new Dictionary<int, Dictionary<int, Dictionary<int, int>>>();
            foreach (KeyValuePair<int, Dictionary<int, Dictionary<int, int>>> entry in data.ChampLast)
            {
                GamePlayer.Instance.HistoryComponent.statSeasonData.ChampLast.Add(entry.Key, new Dictionary<int, Dictionary<int, int>>());
                foreach (KeyValuePair<int, Dictionary<int, int>> entry2 in entry.Value)
                {
                    GamePlayer.Instance.HistoryComponent.statSeasonData.ChampLast[entry.Key].Add(entry2.Key, new Dictionary<int, int>());
                    foreach (KeyValuePair<int, int> entry3 in entry2.Value)
                    {
                        GamePlayer.Instance.HistoryComponent.statSeasonData.ChampLast[entry.Key][entry2.Key].Add(entry3.Key, entry3.Value);
                    }
                }
            }
        }
     
     
        // Set only after all three structures are copied.
        GamePlayer.Instance.HistoryComponent.statSeasonData.isSyncComplete = true;
    }
}
