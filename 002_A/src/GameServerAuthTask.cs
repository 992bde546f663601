using System.Collections;

/// <summary>
/// Startup task that signs the NPA account in to the game server (Protocol.Auth). It stores the account number, the
/// nickname and the login key the next replies are encrypted with; IsNewAccount tells SceneTitle to go to sign-up.
/// </summary>
internal class GameServerAuthTask : SessionTask
{
    public bool IsNewAccount { get; private set; }

    public GameServerAuthTask ()
    {
    }

    protected override IEnumerator ProcessSession ()
    {
        State = TaskState.Started;

        SessionId = SendManager.SendAuth (HandleMessage, NPAManager.Instance.qwNPSN, NPAManager.Instance.strNPToken);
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
            NetworkHandlerAuth.RootObject result = Newtonsoft.Json.JsonConvert.DeserializeObject<NetworkHandlerAuth.RootObject> (strMessage);
            if (result == null)
                return false;

            if (result.IsSuccess ()) {
                CommunicationManager.login_key = result.Data.LoginKey;
                // isSignUp is true once the account has signed up (it has a nickname).
                IsNewAccount = !result.Data.isSignUp;
                GamePlayer.Instance.AccountId = result.Data.AccountNo;
                GamePlayer.Instance.PlayerName = result.Data.Nickname;
                GamePlayer.Instance.SyncLastLoginTime (result.Data.LastLogin);
                GamePlayer.Instance.ShopComponent.SyncPurchasedProducts (result.Data.BuyList);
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
