using System;

/// <summary>
/// Startup task that fetches the account's holdings (Protocol.AuthGameInfo): usable items, equipment, runes, PvE
/// records, research and conquests, each into its player component.
/// </summary>
internal class GameServerAuthGameInfoTask : GameServerRequestTask<NetworkHandlerAuthGameInfo.RootObject>
{
    protected override int Send (Func<Protocol, string, byte[], bool> handler)
    {
        return SendManager.SendAuthGameInfo (handler);
    }

    protected override void Apply (NetworkHandlerAuthGameInfo.RootObject result, string strMessage)
    {
        GamePlayer.Instance.InvenCommonItemComponent.SyncUsableInven (result.Data.Inventory, true);
        GamePlayer.Instance.InvenEquipComponent.SyncEquipInven (result.Data.EquipmentInventory);
        GamePlayer.Instance.RuneInventoryComponent.SyncRuneList (result.Data.RuneList);
        GamePlayer.Instance.PVEComponent.SyncData (result, true);
        GamePlayer.Instance.ResearchLabComponent.Sync (result.Data.ResearchInfo);
        GamePlayer.Instance.ConquestComponent.SyncConquestInfo (result.Data.ConquestList);
    }
}
