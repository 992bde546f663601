using System.Collections;

/// <summary>
/// Startup task that logs the signed-in account in to the game (Protocol.Login): the player's name, tutorials, daily
/// attendance, feature switches and chat server from Data, and the account's figures (UserInfo, inventory, postbox)
/// from the reply's top level (TcpJson.LoginResult).
/// </summary>
internal class GameServerLoginTask : SessionTask
{
    public GameServerLoginTask ()
    {
    }

    protected override IEnumerator ProcessSession ()
    {
        State = TaskState.Started;

        SessionId = SendManager.SendLogin (HandleMessage);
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
            NetworkHandlerLogin.RootObject result = Newtonsoft.Json.JsonConvert.DeserializeObject<NetworkHandlerLogin.RootObject> (strMessage);
            if (result == null)
                return false;

            if (result.IsSuccess ()) {
                CommunicationManager.login_key = result.LoginKey;
                GamePlayer.Instance.SyncLoginData (result);
                TutorialManager.Instance.SetFinishedTutorialIdList (result.Data.TutorialIdList);
                TutorialManager.Instance.SyncLeagueStartTutorialFinishTime (result.Data.LeagueStartTutorialDoneTime);
                FeatureManager.Instance.SyncDenyFeature (result.Data.DenyFeatureList);
                IrcChatManager.Instance.SetIRCInfo (ChatType.Default, result.Data.IRCInfo);
                GamePlayer.Instance.EventComponent.SyncAttendEvent (result.Data.SpecialAttend);

                TcpJson.LoginResult login = Newtonsoft.Json.JsonConvert.DeserializeObject<TcpJson.LoginResult> (strMessage);
                GamePlayer.Instance.SyncUserInfo (p.ToString (), login.UserInfo);
                GamePlayer.Instance.SyncInventory (login.InventoryUpdate);
                GamePlayer.Instance.SyncPostBox (login.PostBoxLastIdx);
                GamePlayer.Instance.SyncCurrentLoginTime ();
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
