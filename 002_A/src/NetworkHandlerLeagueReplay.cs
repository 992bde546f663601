/*
 * Parses a league replay directly as a MatchSetting, with no RootObject or IsSuccess step, and
 * adds UnityVectorConverter so vector values in the JSON can be read. A setting that has both
 * teams goes to OnReceiveMatchSetting. If either team's TeamId equals the player's own team id,
 * the league replay mission count is also updated. Otherwise the same string is read as an error
 * reply, and both paths hide the loading indicator.
 */
using VALMEBEX.GameLogic.Data;
using Newtonsoft.Json;
using System;
using VALMEBEX.Core.IO;

public class NetworkHandlerLeagueReplay : BaseHandler
{
    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.NullValueHandling = NullValueHandling.Ignore;
            
            jss.Converters.Add(new UnityVectorConverter());
            MatchSetting result = JsonConvert.DeserializeObject<MatchSetting>(strMessage, jss);
            
            // A null result, or one without team data, is treated as a server error reply.
            if (null == result || null == result.LeftTeam || null == result.RightTeam)
            {
                ErrorObject err = JsonConvert.DeserializeObject<ErrorObject>(strMessage);

                NetworkHandler.ShowNetworkErrorMessage(protocol, err.S, err.C);
                GamePlayer.Instance.SyncServerTime(err.T);
            }
            else
            {
                GamePlayer.Instance.OnReceiveMatchSetting(result);

                // A replay between two other teams is still received, but only a match involving
                // idMyTeam advances the mission count.
                if (GamePlayer.Instance.LeagueComponent.idMyTeam == result.LeftTeam.TeamId || GamePlayer.Instance.LeagueComponent.idMyTeam == result.RightTeam.TeamId)
                {
                    GamePlayer.Instance.MissionComponent.UpdateLeagueReplayMissionCount();
                }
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
