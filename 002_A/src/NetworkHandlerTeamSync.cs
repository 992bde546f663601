/*
 * Handles a team sync reply by writing each listed team's five hero indexes into the player's team
 * slots. No message is sent after the update, and UI blocking is not cancelled here. Errors show a
 * network error and resync server time.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

using VALMEBEX.GameLogic.Data;

public class NetworkHandlerTeamSync : BaseHandler
{
    #region CHILD_CLASS
    public class RootObject : RootObjectBase
    {
        public Data Data
        {
            get;
            set;
        }
    }
    
    public class Data
    {
        public List<TcpJson.FormationInfo> TeamList
        {
            get;
            set;
        }
    }
    #endregion
    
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

                // Every entry writes into the League team's slots, so when the list holds several
                // teams, a later entry overwrites the heroes set by an earlier one.
                foreach (TcpJson.FormationInfo teamData in content.Data.TeamList)
                {
                    // Starts as League, and a "LEAGUE" category keeps it League.
                    MatchTypes mType = MatchTypes.League;
                    if (teamData.Category.Equals("LEAGUE"))
                    {
                        mType = MatchTypes.League;
                    }
                    
                    // Slots 0 to 4 take HeroIdx1 to HeroIdx5 in order.
                    GamePlayer.Instance.TeamComponent.ChangePlayerTeamHero(mType, 0, teamData.HeroIdx1);
                    GamePlayer.Instance.TeamComponent.ChangePlayerTeamHero(mType, 1, teamData.HeroIdx2);
                    GamePlayer.Instance.TeamComponent.ChangePlayerTeamHero(mType, 2, teamData.HeroIdx3);
                    GamePlayer.Instance.TeamComponent.ChangePlayerTeamHero(mType, 3, teamData.HeroIdx4);
                    GamePlayer.Instance.TeamComponent.ChangePlayerTeamHero(mType, 4, teamData.HeroIdx5);
                }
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
