using System.Collections;

/// <summary>
/// Startup task that fetches the account's holdings (Protocol.AuthGameInfo): usable items, equipment, runes, PvE
/// records, research and conquests, each into its player component.
/// </summary>
internal class GameServerAuthGameInfoTask : SessionTask
{
    public GameServerAuthGameInfoTask ()
    {
    }

    protected override IEnumerator ProcessSession ()
    {
        State = TaskState.Started;

        SessionId = SendManager.SendAuthGameInfo (HandleMessage);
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
            NetworkHandlerAuthGameInfo.RootObject result = Newtonsoft.Json.JsonConvert.DeserializeObject<NetworkHandlerAuthGameInfo.RootObject> (strMessage);
            if (result == null)
                return false;

            if (result.IsSuccess ()) {
                GamePlayer.Instance.InvenCommonItemComponent.SyncUsableInven (result.Data.Inventory, true);
                GamePlayer.Instance.InvenEquipComponent.SyncEquipInven (result.Data.EquipmentInventory);
                GamePlayer.Instance.RuneInventoryComponent.SyncRuneList (result.Data.RuneList);
                GamePlayer.Instance.PVEComponent.SyncData (result, true);
                GamePlayer.Instance.ResearchLabComponent.Sync (result.Data.ResearchInfo);
                GamePlayer.Instance.ConquestComponent.SyncConquestInfo (result.Data.ConquestList);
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
