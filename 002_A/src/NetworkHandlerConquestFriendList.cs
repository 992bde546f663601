/*
 * Handles the conquest friend list reply. On success the list of ints in ConquestFriend is passed
 * directly to listeners in a ConquestFriendMessage, and nothing is stored on GamePlayer. A failure
 * reply is shown and used to resync server time. The loading indicator is hidden after success,
 * failure and exceptions, but not after a null parse.
 */
using Assets.GameClient.Script.Network.Handlers;
using Newtonsoft.Json;
using System.Collections.Generic;

public class NetworkHandlerConquestFriendList : BaseHandler {
  public class RootObject : RootObjectBase {
    public Data Data { get; set; }
  }

  public class Data {
    public List<int> ConquestFriend { get; set; }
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

        // Listeners receive the list object from the reply itself. An empty JSON array arrives as
        // an empty list, and a missing field arrives as null.
        MessagingSystem.Instance.TriggerMessage(new ConquestFriendMessage(data.Data.ConquestFriend));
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
