/*
 * Parses a server reply of per-hero stat history, copies it into the player's history component
 * and then queues a StatHeroMessage so listeners can refresh. A failure reply with status S of -1
 * counts as "no data": history is cleared, marked synced and the message is still queued. Other
 * failures show an error and resync server time instead. After a successful parse the loading
 * indicator is hidden and true is returned; a null parse returns false without hiding it, and an
 * exception shows a popup and returns false.
 */
using System;
using Newtonsoft.Json;


public class NetworkHandlerStatHero : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public GamePlayerHistory.StatHeroData Data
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
            // Ignoring nulls leaves a property at its default when the JSON holds null, instead of
            // overwriting it.
            deserializeSettings.NullValueHandling = NullValueHandling.Ignore;

            RootObject content = JsonConvert.DeserializeObject<RootObject>(strMessage, deserializeSettings);
            if (content == null)
                return false;

            if (content.IsSuccess())
            {
                content.LogMessage(protocol.ToString());

                SyncHeroHistory(content.Data);

                MessagingSystem.Instance.QueueMessage(new StatHeroMessage());
            }
            else
            {
                // The same raw text is parsed again as an ErrorObject to read its status S, code C
                // and time T.
                NetworkHandler.ErrorObject error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                if (error.S == -1)
                {
                    SyncHeroHistory(null);

                    // Set here as well because SyncHeroHistory returns before reaching its own
                    // flag assignment when given null.
                    GamePlayer.Instance.HistoryComponent.statHeroData.isSyncComplete = true;

                    MessagingSystem.Instance.QueueMessage(new StatHeroMessage());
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
    /// Clears before the null check, so a null argument still leaves the hero history cleared and
    /// returns before the sync flag is set.
    /// </summary>
    void SyncHeroHistory(GamePlayerHistory.StatHeroData _data)
    {
        GamePlayer.Instance.HistoryComponent.ClearHeroHistory();

        if (_data == null)
            return;

        foreach (var item in _data.Hero)
        {
            GamePlayer.Instance.HistoryComponent.statHeroData.Hero.Add(item.Key, item.Value);

            // Runs on each hero's value after it has been added to the stored map.
            item.Value.ArrangeMap();
        }

        // Called only after every hero has been added, so it sees the full set.
        GamePlayer.Instance.HistoryComponent.statHeroData.CheckMaxValue();

        GamePlayer.Instance.HistoryComponent.statHeroData.isSyncComplete = true;
    }
}
