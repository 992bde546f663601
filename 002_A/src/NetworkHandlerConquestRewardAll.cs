/*
 * Handles the reply to collecting all conquest rewards at once, where Data carries a list of
 * ConquestRewardResult rather than one. The whole list is sent in a ConquestResultAllMessage and
 * the refreshed conquest list is queued in a ConquestRefreshMessage. Each result's Reward is then
 * applied in list order. A failure reply is shown as a network error, and the loading indicator is
 * hidden after success, failure and exceptions.
 */
using Assets.GameClient.Script.Network.Handlers;
using Newtonsoft.Json;
using System.Collections.Generic;

public class NetworkHandlerConquestRewardAll : BaseHandler {
  public class RootObject : RootObjectBase {
    public Data Data { get; set; }
  }

  public class Data {
    public List<A.ConquestRewardResult> ConquestResult { get; set; }
    public List<A.ConquestInfo> ConquestList { get; set; }
  }

  public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes) {
    try
    {
      var setting = new JsonSerializerSettings
      {
        NullValueHandling = NullValueHandling.Ignore
      };      

      var data = JsonConvert.DeserializeObject<RootObject>(strMessage);
      // A null parse returns false while the loading indicator is still showing.
      if (data == null) {
        return false;
      }

      if (data.IsSuccess()) {
        data.LogMessage(protocol.ToString());

        MessagingSystem.Instance.TriggerMessage(new ConquestResultAllMessage(data.Data.ConquestResult));
        MessagingSystem.Instance.QueueMessage(new ConquestRefreshMessage(data.Data.ConquestList));
        // Each Reward is synced separately. With three results, SyncCommonObjects runs three times
        // for indexes 0, 1 and 2, and an empty list makes no calls.
        for (int i=0; i<data.Data.ConquestResult.Count; i++) {
          GamePlayer.Instance.SyncCommonObjects(data.Data.ConquestResult[i].Reward);
        }
      } else {
        NetworkHandler.ErrorObject error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
        NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);
        GamePlayer.Instance.SyncServerTime(error.T);
      }

      SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
      return true;
    }
    catch (System.Exception e) {
      SceneManager.Instance.ShowExceptionPopup(ToString(), e);
      SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
      return false;
    }
  }
}
