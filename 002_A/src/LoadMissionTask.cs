/*
 * Fetches the mission list as a session task and succeeds only when the session ends Finished. On
 * a success reply the handler stores the login key, syncs the mission component with the list,
 * syncs the mission node, then broadcasts GrowMissionListUpdatedMessage. Non-success replies show
 * a network error popup.
 */
using System.Collections;
using UnityEngine;

internal class LoadMissionTask : SessionTask
{
    public LoadMissionTask ()
    {
    }

    protected override IEnumerator ProcessSession ()
    {
        State = TaskState.Started;
		
        SessionId = SendMissionList ();
        yield return new WaitUntil (() => {
            return SessionFinished;
        });
        State = (SessionState == SessionState.Finished) ? TaskState.Success : TaskState.Failed;
        yield return null;
    }
	
    private int SendMissionList ()
    {
        return SendManager.SendMissionList(HandleMessage);
    }
	
    private bool HandleMessage (Protocol p, string strMessage, byte[] bytes)
    {
        PrintReceivedMessage (strMessage);

        try {
            NetworkHandlerMissionList.RootObject result = Newtonsoft.Json.JsonConvert.DeserializeObject<NetworkHandlerMissionList.RootObject> (strMessage);
			
            // No null check precedes this call, so a reply that deserializes to null throws here
            // and is handled by the catch block.
            if (result.IsSuccess ()) {
                CommunicationManager.login_key = result.LoginKey;
                GamePlayer.Instance.MissionComponent.SyncData (result.Data.MissionList, true);
                GamePlayer.Instance.SyncMissionNode (result.Mission, false, false);
                // The message is triggered after both syncs, so listeners read the updated mission
                // data.
                MessagingSystem.Instance.TriggerMessage(new GrowMissionListUpdatedMessage());
                return true;
            }
            //error
            NetworkHandler.ErrorObject error = Newtonsoft.Json.JsonConvert.DeserializeObject<NetworkHandler.ErrorObject> (strMessage);
            NetworkHandler.ShowNetworkErrorMessage(p, error.S, error.C);

            return false;
        }catch (System.Exception e){
            // An exception shows a popup and hides the loading indicator, then the handler reports
            // failure.
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            SceneManager.Instance.ShowNetLoading (false, false);
            return false;
        }
    }
}
