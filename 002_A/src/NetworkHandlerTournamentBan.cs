/*
 * Handles a tournament ban reply. On success it triggers TournamentBanReceiveMessage with the
 * returned BanCount. Failures show a network error and resync server time, and the loading
 * indicator is hidden whenever parsing succeeds.
 */
using System;
using Newtonsoft.Json;


public class NetworkHandlerTournamentBan : BaseHandler
{
    public class Data
    {
        /// <summary>
        /// Stays 0 when the reply's Data has no BanCount key.
        /// </summary>
        public int BanCount { get; set; }
    }

    public class RootObject : RootObjectBase
    {
        public Data Data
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

                // Reads content.Data directly, so a reply without Data throws here and is reported
                // by the catch block.
                MessagingSystem.Instance.TriggerMessage(new TournamentBanReceiveMessage(content.Data.BanCount));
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
