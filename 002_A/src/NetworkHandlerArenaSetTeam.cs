/*
 * Handles the reply to saving arena teams. On success ArenaTeamList, one inner list of hero slots
 * per team, is passed to ArenaComponent.SyncArenaTeam and an ArenaRefreshInfoMessage is triggered.
 * A failure reply is reparsed as an error object and shown. The loading indicator is hidden after
 * success, failure and exceptions.
 */
using Assets.GameClient.Script.Network.Handlers;
using Newtonsoft.Json;
using System.Collections.Generic;

public class NetworkHandlerArenaSetTeam : BaseHandler {
  public class RootObject : RootObjectBase {
    public Data Data { get; set; }
  }

  public class Data {
    public List<List<A.HeroSlotInfo>> ArenaTeamList { get; set; }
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

        // The teams are synced before the refresh message is triggered, so the sync has run by the
        // time the message goes out.
        GamePlayer.Instance.ArenaComponent.SyncArenaTeam(data.Data.ArenaTeamList);

        MessagingSystem.Instance.TriggerMessage(new ArenaRefreshInfoMessage());
      } else {
        NetworkHandler.ErrorObject error = JsonConvert.DeserializeObject<NetworkHandler.ErrorObject>(strMessage);
        NetworkHandler.ShowNetworkErrorMessage(protocol, error.S, error.C);
        GamePlayer.Instance.SyncServerTime(error.T);
      }

      // This shared hide covers both branches. The catch block repeats it because an exception
      // jumps past this line.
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
