/*
 * Handles a ping reply. RootObject adds nothing to RootObjectBase, so only IsSuccess and
 * LogMessage are used. A success is logged, and a failure is reparsed as an error object, shown
 * and used to resync server time. The loading indicator is hidden in every case except a null
 * parse.
 */
using Assets.GameClient.Script.Network.Handlers;
using Newtonsoft.Json;

public class NetworkHandlerAuthPing : BaseHandler {
  public class RootObject : RootObjectBase {
  }

  public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes) {
    try
    {
      var setting = new JsonSerializerSettings
      {
        NullValueHandling = NullValueHandling.Ignore
      };

      var data = JsonConvert.DeserializeObject<RootObject>(strMessage, setting);

      // A null parse returns false before the hide call, so the loading indicator stays as it was.
      if (data == null) {
        return false;
      }

      if (data.IsSuccess()) {
        data.LogMessage(protocol.ToString());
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
