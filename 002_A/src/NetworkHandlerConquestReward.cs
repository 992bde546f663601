/*
 * Handles the reply to collecting one conquest reward. On success a ConquestResultMessage is
 * triggered with the result, the refreshed conquest list is queued in a ConquestRefreshMessage,
 * and the result's Reward is applied through GamePlayer.SyncCommonObjects. A failure reply is
 * reparsed as an error object and shown. The loading indicator is hidden after success, failure
 * and exceptions, but not after a null parse.
 */
using Assets.GameClient.Script.Network.Handlers;
using Newtonsoft.Json;
using System.Collections.Generic;

public class NetworkHandlerConquestReward : BaseHandler {
  public class RootObject : RootObjectBase {
    public Data Data { get; set; }
  }

  public class Data {
    public A.ConquestRewardResult ConquestResult { get; set; }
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
      if (data == null) {
        return false;
      }

      if (data.IsSuccess()) {
        data.LogMessage(protocol.ToString());
        
        MessagingSystem.Instance.TriggerMessage(new ConquestResultMessage(data.Data.ConquestResult));
        MessagingSystem.Instance.QueueMessage(new ConquestRefreshMessage(data.Data.ConquestList));
        // The reward sync runs after both messaging calls return, so it is skipped if either of
        // them throws.
        GamePlayer.Instance.SyncCommonObjects(data.Data.ConquestResult.Reward);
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
