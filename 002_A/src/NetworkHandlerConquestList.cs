/*
 * Handles the conquest list reply. On success the ConquestList is sent to listeners at once in a
 * ConquestRefreshMessage and is not stored on GamePlayer. A failure reply is reparsed as an error
 * object and shown. The loading indicator is hidden after success, failure and exceptions.
 */
using Assets.GameClient.Script.Network.Handlers;
using Newtonsoft.Json;
using System.Collections.Generic;

public class NetworkHandlerConquestList : BaseHandler {
  public class RootObject : RootObjectBase {
    public Data Data { get; set; }
  }

  public class Data {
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

      if (data.IsSuccess()) {
        data.LogMessage(protocol.ToString());

        // The reward handlers queue this message, but here it is triggered immediately.
        MessagingSystem.Instance.TriggerMessage(new ConquestRefreshMessage(data.Data.ConquestList));
      } else {
        NetworkHandler.ErrorObject error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
        NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);
        GamePlayer.Instance.SyncServerTime(error.T);
      }

      SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
      return true;
    }
    catch (System.Exception e) {
      // An exception shows this handler's ToString() in a popup, hides the loading indicator and
      // returns false.
      SceneManager.Instance.ShowExceptionPopup(ToString(), e);
      SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
      return false;
    }
  }
}
