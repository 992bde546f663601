/*
 * Forwards the league schedule from a server reply in a LeagueScheduleMessage without storing it
 * on the player. A failed reply shows the server error and syncs server time. Both paths hide the
 * loading indicator and return true, while an exception shows a popup and returns false.
 */
using Newtonsoft.Json;
using System;

public class NetworkHandlerLeagueSchedule : BaseHandler
{
    public class Data
    {
        public GameData.LeagueSchedule Schedule { get; set; }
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
				dummy.LogMessage (protocol.ToString ());

                // The schedule goes out as parsed, so a reply without Schedule sends the message
                // with null.
                MessagingSystem.Instance.TriggerMessage(new LeagueScheduleMessage(dummy.Data.Schedule));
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
