using System;

/// <summary>
/// Startup task that signs the NPA account in to the game server (Protocol.Auth). It stores the account number, the
/// nickname and the login key the next replies are encrypted with; IsNewAccount tells SceneTitle to go to sign-up.
/// </summary>
internal class GameServerAuthTask : GameServerRequestTask<NetworkHandlerAuth.RootObject>
{
    public bool IsNewAccount { get; private set; }

    protected override int Send (Func<Protocol, string, byte[], bool> handler)
    {
        return SendManager.SendAuth (handler, NPAManager.Instance.qwNPSN, NPAManager.Instance.strNPToken);
    }

    protected override void Apply (NetworkHandlerAuth.RootObject result, string strMessage)
    {
        CommunicationManager.login_key = result.Data.LoginKey;
        // isSignUp is true once the account has finished signup (it chose a starter team).
        IsNewAccount = !result.Data.isSignUp;
        GamePlayer.Instance.AccountId = result.Data.AccountNo;
        GamePlayer.Instance.PlayerName = result.Data.Nickname;
        GamePlayer.Instance.SyncLastLoginTime (result.Data.LastLogin);
        GamePlayer.Instance.ShopComponent.SyncPurchasedProducts (result.Data.BuyList);
    }
}
