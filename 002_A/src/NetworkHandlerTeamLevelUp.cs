/*
 * Handles a formation level-up reply. The first team in TeamList updates the team component's
 * front, rear and common formation buffs, the whole list is synced as formation buffs, and then
 * FormationLevelUpMessage is queued. Unlike most handlers, the message is trimmed and parsed
 * without the ignore-null setting. Both the success and error paths also end the UI interaction
 * block.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;

public class NetworkHandlerTeamLevelUp : BaseHandler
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
            RootObject content = JsonConvert.DeserializeObject<RootObject>(strMessage.Trim());
            if (content == null)
                return false;

            if (content.IsSuccess())
            {
                content.LogMessage(protocol.ToString());

                // FirstOrDefault returns null for an empty list, and the buff update is then
                // skipped.
                TcpJson.FormationInfo mainTeam = content.Data.TeamList.FirstOrDefault();
                if (mainTeam != null)
                {
                    GamePlayer.Instance.TeamComponent.UpdateFormationBuff(mainTeam.FormationBuffFront, mainTeam.FormationBuffRear, mainTeam.FormationBuffCommon);
                }

                // Runs even when the list is empty, after the first team's buffs have been
                // applied.
                GamePlayer.Instance.SyncFormationBuff(content.Data.TeamList);

                MessagingSystem.Instance.QueueMessage(new FormationLevelUpMessage());
            }
            else
            {
                NetworkHandler.ErrorObject error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
                NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);

                GamePlayer.Instance.SyncServerTime(error.T);
            }

            SceneManager.Instance.ShowNetLoading(false);
            // Runs after success or error, but not on the exception path, which only hides the
            // loading indicator.
            SceneManager.Instance.CancelBlockUIInteraction();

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
