/*
 * Handles the chat server info reply. On success the returned info is set for ChatType.Default on
 * IrcChatManager, and the manager reconnects. A failure reply is shown as a network error. This
 * handler never touches the loading indicator. On an exception it shows a popup with a number
 * instead of its own name and leaves a login-error breadcrumb.
 */
using Assets.GameClient.Script.Network.Handlers;
using Newtonsoft.Json;

public class NetworkHandlerAuthIRCInfo : BaseHandler {
  public class Data {
    public A.ChatServerInfo IRCInfo { get; set; }
  }

  public class RootObject : RootObjectBase {
    public Data Data { get; set; }
  }

  public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes) {
    try
    {
      var setting = new JsonSerializerSettings
      {
        NullValueHandling = NullValueHandling.Ignore
      };

      var data = JsonConvert.DeserializeObject<RootObject>(strMessage, setting);
      if (data == null) {
        return false;
      }

      if (data.IsSuccess()) {
        data.LogMessage(protocol.ToString());

        // SetIRCInfo runs before Reconnect, so the reconnect starts after this reply's info has
        // been set.
        IrcChatManager.Instance.SetIRCInfo(ChatType.Default, data.Data.IRCInfo);
        IrcChatManager.Instance.Reconnect();
      } else {
        NetworkHandler.ErrorObject error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
        NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);
        GamePlayer.Instance.SyncServerTime(error.T);
      }

      return true;
    }
    catch (System.Exception e) {
      // The popup receives the number 12000 here, where other handlers pass ToString().
      SceneManager.Instance.ShowExceptionPopup(12000, e);
      Crittercism.LeaveBreadcrumb("Login Error Detected.");
      return false;
    }
  }
}
