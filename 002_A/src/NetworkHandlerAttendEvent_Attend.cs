/*
 * Handles the reply to an attendance check for the special attend event. On success the returned
 * AttendEvent is passed to EventComponent.SyncAttendEvent and an AttendEventAttendMessage is
 * triggered. A failure reply is reparsed as an error object and shown. Every exit, including a
 * null parse and an exception, hides the loading indicator.
 */
using Assets.GameClient.Script.Network.Handlers;
using Newtonsoft.Json;

public class NetworkHandlerAttendEvent_Attend : BaseHandler {
  public class RootObject : RootObjectBase {
    public Data Data { get; set; }
  }

  public class Data {
    public AttendEvent SpecialAttend { get; set; }
  }

  public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes) {
    try
    {
      var setting = new JsonSerializerSettings
      {
        NullValueHandling = NullValueHandling.Ignore
      };

      // With NullValueHandling.Ignore, null values in the JSON are skipped, so those properties
      // keep their default values.
      var data = JsonConvert.DeserializeObject<RootObject>(strMessage, setting);
      // Returns false here after hiding the loading indicator.
      if (data == null) {
        SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
        return false;
      }

      if (data.IsSuccess()) {
        // The event state is synced before AttendEventAttendMessage is triggered.
        GamePlayer.Instance.EventComponent.SyncAttendEvent(data.Data.SpecialAttend);
        MessagingSystem.Instance.TriggerMessage(new AttendEventAttendMessage());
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
