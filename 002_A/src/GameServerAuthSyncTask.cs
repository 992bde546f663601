using System.Collections;

/// <summary>
/// Startup task that fetches the account's heroes, teams, friends and strategy cards (Protocol.AuthSync) into the player.
/// </summary>
internal class GameServerAuthSyncTask : SessionTask
{
    public GameServerAuthSyncTask ()
    {
    }

    protected override IEnumerator ProcessSession ()
    {
        State = TaskState.Started;

        SessionId = SendManager.SendAuthSync (HandleMessage);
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
            NetworkHandlerAuthSync.RootObject result = Newtonsoft.Json.JsonConvert.DeserializeObject<NetworkHandlerAuthSync.RootObject> (strMessage);
            if (result == null)
                return false;

            if (result.IsSuccess ()) {
                GamePlayer.Instance.SyncData (result);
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
