using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The body of the login tasks that send one game server request and wait for its reply: Send passes HandleMessage
/// as the reply handler, a successful reply of shape TRoot goes to Apply, an error reply shows its message and
/// fails the task.
/// </summary>
internal abstract class GameServerRequestTask<TRoot> : SessionTask where TRoot : RootObjectBase
{
    protected abstract int Send (Func<Protocol, string, byte[], bool> handler);

    protected abstract void Apply (TRoot result, string strMessage);

    protected override IEnumerator ProcessSession ()
    {
        State = TaskState.Started;

        SessionId = Send (HandleMessage);
        yield return new WaitUntil (() => {
            return SessionFinished;
        });
        State = (SessionState == SessionState.Finished) ? TaskState.Success : TaskState.Failed;
        yield return null;
    }

    private bool HandleMessage (Protocol p, string strMessage, byte[] bytes)
    {
        PrintReceivedMessage (strMessage);

        try {
            TRoot result = Newtonsoft.Json.JsonConvert.DeserializeObject<TRoot> (strMessage);
            if (result == null)
                return false;

            if (result.IsSuccess ()) {
                Apply (result, strMessage);
                return true;
            }
            NetworkHandler.ErrorObject error = Newtonsoft.Json.JsonConvert.DeserializeObject<NetworkHandler.ErrorObject> (strMessage);
            NetworkHandler.ShowNetworkErrorMessage (p, error.S, error.C);
            return false;
        } catch (System.Exception e) {
            SceneManager.Instance.ShowExceptionPopup (ToString (), e);
            SceneManager.Instance.ShowNetLoading (false, false);
            return false;
        }
    }
}
