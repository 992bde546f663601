/*
 * Handles the reply to finishing a conquest. On success the single ConquestRewardResult is sent at
 * once in a ConquestResultMessage, the updated conquest list is queued in a
 * ConquestRefreshMessage, and the result's Reward is applied through GamePlayer.SyncCommonObjects.
 * A failure reply is shown as a network error. The loading indicator is hidden after success,
 * failure and exceptions, but not after a null parse.
 */
using Assets.GameClient.Script.Network.Handlers;
using Newtonsoft.Json;
using System.Collections.Generic;

public class NetworkHandlerConquestDone : BaseHandler {
  public class RootObject : RootObjectBase {
    public Data Data { get; set; }
  }

  public class Data {
    public int ConquestIdx { get; set; }
    public bool UseCash { get; set; }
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
      // A null parse returns false before the hide call, so the loading indicator stays as it was.
      if (data == null) {
        return false;
      }

      if (data.IsSuccess()) {
        data.LogMessage(protocol.ToString());

        MessagingSystem.Instance.TriggerMessage(new ConquestResultMessage(data.Data.ConquestResult));
        MessagingSystem.Instance.QueueMessage(new ConquestRefreshMessage(data.Data.ConquestList));
        // The Reward synced here comes from the same ConquestResult object already sent in the
        // message above.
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
