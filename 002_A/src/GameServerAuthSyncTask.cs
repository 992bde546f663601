using System;

/// <summary>
/// Startup task that fetches the account's heroes, teams, friends and strategy cards (Protocol.AuthSync) into the player.
/// </summary>
internal class GameServerAuthSyncTask : GameServerRequestTask<NetworkHandlerAuthSync.RootObject>
{
    protected override int Send (Func<Protocol, string, byte[], bool> handler)
    {
        return SendManager.SendAuthSync (handler);
    }

    protected override void Apply (NetworkHandlerAuthSync.RootObject result, string strMessage)
    {
        GamePlayer.Instance.SyncData (result);
    }
}
