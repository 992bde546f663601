/*
 * Handles the reward reply for a specter chase stage. On success it adds the new objects to
 * GamePlayer and records the stage's reward in SpecterChaseComponent. It then looks up the stage's
 * team name text and shows the received-objects cutscene with it, and finally triggers
 * SpecterChaseRewardReceivedMessage. Server errors show the error and sync server time.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;


public class NetworkHandlerSpecterChaseReward : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }
    public class Data
    {
        public List<CommonObjectInfo> NewObjectList {get; set;}
        public int StageId {get; set;}
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            RootObject rootObject = JsonConvert.DeserializeObject<RootObject>(strMessage, jsonSettings);
            if (rootObject == null)
            {
                return false;
            }

            if (rootObject.IsSuccess() == true)
            {                
                rootObject.LogMessage(protocol.ToString());
                // Objects are synced before the cutscene is shown with the same list.
                GamePlayer.Instance.SyncCommonObjects(rootObject.Data.NewObjectList);
                GamePlayer.Instance.SpecterChaseComponent.SyncReward(rootObject.Data.StageId);
                // Stays empty unless the stage row below is found.
                string teamName = string.Empty;
                // A stage id with no CSV row returns null, and the cutscene is then shown with an
                // empty team name.
                var data = SpecterChaseCSVRepository.Instance.Find(rootObject.Data.StageId);
                if(data != null)
                {
                    // The row's team_name_id is turned into display text through UITextRepository.
                    teamName = GameData.UITextRepository.Instance.GetText(data.team_name_id);
                }
                // Passes 28002 as the cutscene's button string index, together with the team name.
                SceneManager.Instance.ShowReceivedObjectsCutscenes(rootObject.Data.NewObjectList, 28002, teamName);
                // Triggered after the reward sync and the cutscene request.
                MessagingSystem.Instance.TriggerMessage(new SpecterChaseRewardReceivedMessage());
            }
            else
            {                
                NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
                GamePlayer.Instance.SyncServerTime(errorObject.T);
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
}
