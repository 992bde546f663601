/*
 * Handles the sign-up reply, judging success by whether Data is present rather than by IsSuccess.
 * When Data is present, the account number is stored only if a nickname came back, and a
 * SignupNameMessage reports whether the nickname is empty. Without Data, the text is reparsed and
 * shown as a network error. The loading indicator is hidden on every path except a null parse.
 */
using Assets.GameClient.Script.Network.Handlers;
using Newtonsoft.Json;
using UnityEngine;


public class NetworkHandlerAuthSignup : BaseHandler {

  public class Data {
    public int AccountNo { get; set; }
    public string Nickname { get; set; }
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
      // A null parse returns false and leaves the loading indicator showing.
      if (data == null) {
        return false;
      }

      if (data.Data != null) {

        // Example: a reply with AccountNo 42 and an empty Nickname sets AccountId to 0 and sends
        // SignupNameMessage(true). The same reply with a Nickname stores 42 and sends false.
        if (!string.IsNullOrEmpty(data.Data.Nickname)) {
          GamePlayer.Instance.AccountId = data.Data.AccountNo;
        }
        else {
          GamePlayer.Instance.AccountId = 0;
        }

        data.LogMessage(protocol.ToString());
        MessagingSystem.Instance.TriggerMessage(new SignupNameMessage(string.IsNullOrEmpty(data.Data.Nickname)));
      }
      else {
        // This branch runs when the parse succeeded but Data is null.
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
