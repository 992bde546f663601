using System;

/// <summary>
/// Startup task that logs the signed-in account in to the game (Protocol.Login): the player's name, tutorials, daily
/// attendance, feature switches and chat server from Data, and the account's figures (UserInfo, inventory, postbox)
/// from the reply's top level (TcpJson.LoginResult).
/// </summary>
internal class GameServerLoginTask : GameServerRequestTask<NetworkHandlerLogin.RootObject>
{
    protected override int Send (Func<Protocol, string, byte[], bool> handler)
    {
        return SendManager.SendLogin (handler);
    }

    protected override void Apply (NetworkHandlerLogin.RootObject result, string strMessage)
    {
        CommunicationManager.login_key = result.LoginKey;
        GamePlayer.Instance.SyncLoginData (result);
        TutorialManager.Instance.SetFinishedTutorialIdList (result.Data.TutorialIdList);
        TutorialManager.Instance.SyncLeagueStartTutorialFinishTime (result.Data.LeagueStartTutorialDoneTime);
        FeatureManager.Instance.SyncDenyFeature (result.Data.DenyFeatureList);
        IrcChatManager.Instance.SetIRCInfo (ChatType.Default, result.Data.IRCInfo);
        GamePlayer.Instance.EventComponent.SyncAttendEvent (result.Data.SpecialAttend);

        TcpJson.LoginResult login = Newtonsoft.Json.JsonConvert.DeserializeObject<TcpJson.LoginResult> (strMessage);
        GamePlayer.Instance.SyncUserInfo (Protocol.Login.ToString (), login.UserInfo);
        GamePlayer.Instance.SyncInventory (login.InventoryUpdate);
        GamePlayer.Instance.SyncPostBox (login.PostBoxLastIdx);
        GamePlayer.Instance.PostBoxComponent.AddMailList (result.Data.PostBoxLoginOpen, false);
        GamePlayer.Instance.SyncEventTasks (login.EventTask);
        GamePlayer.Instance.SyncCurrentLoginTime ();
    }
}
