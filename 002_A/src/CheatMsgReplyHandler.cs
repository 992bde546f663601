/*
 * Handles the reply to a cheat request by parsing it only as a RootObjectBase. A failure reply is
 * reparsed as an error object and shown. A success hides the loading indicator and triggers an
 * empty CheatMessage for subscribers.
 */
using Assets.GameClient.Script.Network.Handlers;
using Newtonsoft.Json;

public class CheatMessage : BaseMessage {
}

public class NetworkHandlerCheat : BaseHandler {
  public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes) {
    try {
      var setting = new JsonSerializerSettings
      {
        NullValueHandling = NullValueHandling.Ignore
      };

      var data = JsonConvert.DeserializeObject<RootObjectBase>(strMessage, setting);
      // A null parse result, such as from a JSON null, returns false and leaves the loading
      // indicator as it was.
      if (data == null) {
        return false;
      }

      if (data.IsSuccess() == false) {
        NetworkHandler.ErrorObject error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
        NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);
        // Only the failure branch resyncs server time, and that branch does not hide the loading
        // indicator.
        GamePlayer.Instance.SyncServerTime(error.T);
      }
      else {
        data.LogMessage(protocol.ToString());
        SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
        DebugTools.Log("OK");
        MessagingSystem.Instance.TriggerMessage(new CheatMessage());
      }

      return true;
    }
    catch (System.Exception e) {
      SceneManager.Instance.ShowExceptionPopup(ToString(), e);
      return false;
    }
  }
}
