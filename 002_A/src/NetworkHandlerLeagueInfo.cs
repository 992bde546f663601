/*
 * Reads the player's league membership. The season id is always stored. When grade, league number
 * and team number are all nonzero, they are stored on LeagueComponent and a header token key is
 * deleted. Otherwise the league state is set by LeagueStartTime. A failed reply with S other than
 * -1 shows the error and syncs server time. After the loading indicator is hidden, a failed reply
 * or an incomplete league triggers SceneMainStartMessage.
 */
using Newtonsoft.Json;
using System;

public class NetworkHandlerLeagueInfo : BaseHandler
{
    public class Data
    {
        public int SeasonId { get; set; }
        public int LeagueGrade { get; set; }
        public int LeagueNo { get; set; }
        public int MyTeamNo { get; set; }
        public bool IsLeagueOk()
        {
            // All three values must be nonzero: grade 3, league 12, team 0 gives false.
            return (0 != LeagueGrade && 0 != LeagueNo && 0 != MyTeamNo);
        }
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

                GamePlayer.Instance.LeagueComponent.idSeason = dummy.Data.SeasonId;
                
                if((true == dummy.Data.IsLeagueOk()))
                {
                    GamePlayer.Instance.LeagueComponent.currentGrade = dummy.Data.LeagueGrade;
                    GamePlayer.Instance.LeagueComponent.idLeague = dummy.Data.LeagueNo;
                    GamePlayer.Instance.LeagueComponent.idMyTeam = dummy.Data.MyTeamNo;
                    HeaderTokenKeys.DeleteKey(GamePlayer.Instance.AccountId, 0);
                }
                else if(0 == GamePlayer.Instance.LeagueComponent.LeagueStartTime)
                {
                    GamePlayer.Instance.LeagueComponent.eLeagueState = GamePlayerLeague.LeagueState.eLeagueNotJoined;
                }
                else
                {
                    GamePlayer.Instance.LeagueComponent.eLeagueState = GamePlayerLeague.LeagueState.eLeagueWaitingJoin;
                }
            }
            else
            {
                ErrorObject err = JsonConvert.DeserializeObject<ErrorObject>(strMessage);
                // An S of -1 gets no error display and no time sync, yet the main start message
                // below still fires.
                if (err.S != -1)
                {
                    NetworkHandler.ShowNetworkErrorMessage(protocol, err.S, err.C);
                    GamePlayer.Instance.SyncServerTime(err.T);
                    
                }
            }
            SceneManager.Instance.ShowNetLoading(false);
            // This fires after a failed reply or an incomplete league and is skipped for a
            // complete one. The IsSuccess check comes before Data is read, so on failure Data is
            // never touched.
            if ((null == dummy) || (false == dummy.IsSuccess()) || (false == dummy.Data.IsLeagueOk()))
                MessagingSystem.Instance.TriggerMessage(new SceneMainStartMessage());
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
