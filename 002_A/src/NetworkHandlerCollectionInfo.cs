/*
 * Handles the collection info reply. On success the whole Data payload of hero, strategy card and
 * equipment id lists goes to GamePlayer.SyncEquipGainHistory, a CollectionEquipRefreshMessage is
 * triggered, and the reply is logged. A failure reply is shown as a network error. The loading
 * indicator is hidden in a finally block, so every exit hides it.
 */
using Assets.GameClient.Script.Network.Handlers;
using Newtonsoft.Json;
using System.Collections.Generic;

public class NetworkHandlerCollectionInfo : BaseHandler {
  public class RootObject : RootObjectBase {
    public  Data Data{ get; set; }
  }

  public class Data {
    public List<int> HeroList { get; set; }
    public List<int> StrategyCardxList { get; set; }
    public List<int> EquipmentHold { get; set; }
    public List<int> EquipmentDel { get; set; }
  }

  public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes) {
    try
    {
      var setting = new JsonSerializerSettings
      {
        NullValueHandling = NullValueHandling.Ignore
      };

      var data = JsonConvert.DeserializeObject<RootObject>(strMessage, setting);

      // Because of the finally block, this early return still hides the loading indicator.
      if (data == null) {
        return false;
      }

      if (data.IsSuccess()) {
        GamePlayer.Instance.SyncEquipGainHistory(data.Data);
        MessagingSystem.Instance.TriggerMessage(new CollectionEquipRefreshMessage());

        // Logging comes after the sync and the trigger, so if either of them throws, the reply is
        // not logged.
        data.LogMessage(protocol.ToString());
      } else {
        NetworkHandler.ErrorObject error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
        NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);
        GamePlayer.Instance.SyncServerTime(error.T);
      }

      return true;
    }
    catch (System.Exception e) {
      SceneManager.Instance.ShowExceptionPopup(ToString(), e);
      return false;
    }
    finally {
      // This also runs after the catch block has shown its popup.
      SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
    }
  }
}
