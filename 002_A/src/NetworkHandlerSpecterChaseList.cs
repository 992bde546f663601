using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using VALMEBEX.GameLogic.Data;

public class NetworkHandlerSpecterChaseList : BaseHandler
{
    public class RootObject : RootObjectBase
    {
        public Data Data { get; set; }
    }
    public class Data
    {
        public List<A.StageClearInfo> ClearList { get; set; }
        // 첫 도착? 1이면 첫 도착, 0이면 재입장
        public int SpecterInit { get; set; }
        // 현재 단계 서버가 알고 있음.
        public int EnemyGroupId { get; set; }
        public int SpecterResetTicket { get; set; }        
    }

    public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        try
        {
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore
            };

            // Splitting text that has no separator yields one element, so strMessages[0] is then
            // the whole reply.
            string[] strMessages = strMessage.Split(new char[] { '\u0002' });
            string strJsonMessage = string.Empty;
            MatchSetting matchSetting = null;
            if (strMessages.Length > 1)
            {
                // The inner try only logs: a bad setting part leaves matchSetting null, and
                // because strJsonMessage was assigned first, the reply part is still parsed.
                try
                {
                    strJsonMessage = strMessages[1];
                    // The setting part must be URL-unescaped before it can be parsed as JSON.
                    string escapedString = WWW.UnEscapeURL(strMessages[0]);
                    matchSetting = JsonConvert.DeserializeObject<MatchSetting>(escapedString, jsonSettings);
                }
                catch(Exception e)
                {
                    DebugTools.Log(e.Message);
                    DebugTools.Log(e.StackTrace);
                }
            }
            else
            {
                strJsonMessage = strMessages[0];
            }

            RootObject rootObject = JsonConvert.DeserializeObject<RootObject>(strJsonMessage, jsonSettings);
            if (rootObject == null)
            {
                return false;
            }

            if (rootObject.IsSuccess() == true)
            {               
                rootObject.LogMessage(protocol.ToString());
                GamePlayer.Instance.SpecterChaseComponent.SyncResetTicketCount(rootObject.Data.SpecterResetTicket);
                GamePlayer.Instance.SpecterChaseComponent.SyncClearInfo(rootObject.Data.ClearList, rootObject.Data.EnemyGroupId);
                // Team heroes are added only when a setting part was parsed; each
                // SquadWithFormationSlot entry adds its HeroIndex.
                if(matchSetting != null)
                {
                    foreach(var data in matchSetting.LeftTeam.SquadWithFormationSlot)
                    {
                        GamePlayer.Instance.SpecterChaseComponent.AddCurrentStageTeamHero(data.Value.HeroIndex);                        
                    }
                }
                // True on a first arrival (SpecterInit 1) or when EnemyGroupId is 0; SpecterInit 0
                // with EnemyGroupId 5 gives false.
                bool needAnimation = rootObject.Data.SpecterInit == 1 || rootObject.Data.EnemyGroupId == 0;
                // Triggered after the syncs above, so listeners see the new clear list, ticket
                // count and team heroes.
                MessagingSystem.Instance.TriggerMessage(new SpecterChaseListReceivedMessage(needAnimation, matchSetting));
            }
            else
            {               
                // The error is parsed from the reply part.
                NetworkHandler.ErrorObject errorObject = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strJsonMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, errorObject.S, errorObject.C);
                GamePlayer.Instance.SyncServerTime(errorObject.T);
            }

            SceneManager.Instance.ShowNetLoading(false);

            return true;
        }
        catch(Exception e)
        {
            // Any exception, including one from parsing the reply part, shows a popup, hides the
            // loading indicator and returns false.
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            SceneManager.Instance.ShowNetLoading(false);
            
            return false;
        }
    }
}
