/*
 * Requests league data for day 0 as a session task and waits until the session reports finished.
 * The task succeeds only when the session ended in the Finished state. The response handler parses
 * the league payload, stores the returned login key and pushes the data into the player's league
 * component, or shows a network error popup on a non-success reply.
 */
using Newtonsoft.Json.Linq;
using System.Collections;
using UnityEngine;

internal class GameServerAuthLeagueInfoTask : SessionTask
{
    public GameServerAuthLeagueInfoTask ()
    {
    }

    protected override IEnumerator ProcessSession ()
    {
        State = TaskState.Started;
		
        SessionId = SendAuthLeagueInfo (0);
        yield return new WaitUntil (() => {
            return SessionFinished;
        });
        // SessionState separates a normal finish from other endings, so a session that ended any
        // other way marks the task Failed.
        State = (SessionState == SessionState.Finished) ? TaskState.Success : TaskState.Failed;
        yield return null;
    }
	
    private int SendAuthLeagueInfo (int day)
    {
        
        JObject req = new JObject (
                          new JProperty ("d", day)
                      );
        return SendManager.SendLeague(day, HandleMessage);
    }

    private bool HandleMessage (Protocol p, string strMessage, byte[] bytes)
    {
        PrintReceivedMessage (strMessage);

        try {
            NetworkHandlerLeague.RootObject result = Newtonsoft.Json.JsonConvert.DeserializeObject<NetworkHandlerLeague.RootObject> (strMessage);
            if (result == null)
                return false;

            if (result.IsSuccess ()) {
                CommunicationManager.login_key = result.LoginKey;
                GamePlayer.Instance.LeagueComponent.SyncData (result);
                return true;
            }
            //error
            NetworkHandler.ErrorObject error = Newtonsoft.Json.JsonConvert.DeserializeObject<NetworkHandler.ErrorObject> (strMessage);
            // A non-success reply is parsed again from the same text as an error object, and its S
            // and C values are passed to the popup.
            NetworkHandler.ShowNetworkErrorMessage(p, error.S, error.C);
            return false;
        }catch (System.Exception e){
            // Any parse or sync exception shows an exception popup and hides the network loading
            // indicator before the handler reports failure.
            SceneManager.Instance.ShowExceptionPopup(ToString(), e);
            SceneManager.Instance.ShowNetLoading (false, false);
            return false;
        }
    }
}
