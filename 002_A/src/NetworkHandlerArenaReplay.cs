/*
 * Handles an arena replay reply whose body is a MatchSetting itself rather than a RootObjectBase
 * wrapper, so the handler judges success by whether both teams parsed. A complete setting goes to
 * GamePlayer.OnReceiveMatchSetting, and anything else is reread as an error object. The loading
 * indicator is hidden on every path, including exceptions.
 */
using Assets.GameClient.Script.Network.Handlers;
using VALMEBEX.Core.IO;
using VALMEBEX.GameLogic.Data;
using Newtonsoft.Json;

public class NetworkHandlerArenaReplay : BaseHandler {
  public override bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes) {
    try
    {
      var setting = new JsonSerializerSettings
      {
        NullValueHandling = NullValueHandling.Ignore
      };
      // UnityVectorConverter is registered so vector-typed members of MatchSetting are read
      // through it and not through the default reader.
      setting.Converters.Add(new UnityVectorConverter());
      MatchSetting data = JsonConvert.DeserializeObject<MatchSetting>(strMessage, setting);

      // A null result, or one without team data, means the text held no settings, so it is read again as an error object.
      if (data == null || data.LeftTeam == null || data.RightTeam == null)
      {
        NetworkHandler.ErrorObject Error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
        NetworkHandler.ShowNetworkErrorMessage(protocol, Error.S, Error.C);
        GamePlayer.Instance.SyncServerTime(Error.T);
      }
      else
      {
        GamePlayer.Instance.OnReceiveMatchSetting(data);
      }

      // This single hide call serves both branches. The catch block repeats it because an
      // exception skips this line.
      SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
      return true;
    }
    catch (System.Exception e)
    {
      SceneManager.Instance.ShowExceptionPopup(ToString(), e);
      SceneManager.Instance.ShowNetLoading(false, false, string.Empty);
      return false;
    }
  }
}
