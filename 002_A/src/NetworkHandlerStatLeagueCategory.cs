/*
 * Fetches top-three lists for the six league stat categories and passes them to listeners through
 * StatLeagueTopCategoryMessage, without storing them on the player. Errors go through
 * SceneManager's error display with the whole error object, and server time is not resynced on
 * this path.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;


public class NetworkHandlerStatLeagueCategory : BaseHandler
{
    /// <summary>
    /// Unlike the StatLeague handler's class of the same name, these properties have no
    /// initializers, so any category missing from the reply stays null.
    /// </summary>
    public class NetworkHandlerStatLeagueData
    {
        public List<GamePlayerHistory.TopInfo> KillTop { get; set; }
        public List<GamePlayerHistory.TopInfo> AttackTop { get; set; }
        public List<GamePlayerHistory.TopInfo> DefenceTop { get; set; }
        public List<GamePlayerHistory.TopInfo> SurvivalTop { get; set; }
        public List<GamePlayerHistory.TopInfo> HealTop { get; set; }
        public List<GamePlayerHistory.TopInfo> SkillTop { get; set; }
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
                // Listeners get the parsed Data as it is, including null categories.
                MessagingSystem.Instance.TriggerMessage(new StatLeagueTopCategoryMessage(content.Data));
            }
            else
            {
                NetworkHandler.ErrorObject error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                // Every failure status, -1 included, is shown as an error here.
                SceneManager.Instance.ShowNetworkErrorMsg(error);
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
