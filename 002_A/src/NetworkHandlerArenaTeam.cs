/*
 * Handles the full arena info reply. On success the Data object becomes
 * ArenaComponent.MyArenaInfo, and its parts feed the reward info, the team sync and the
 * recommended opponent sync. Two messages are then triggered, and a third carrying the defense
 * info is queued. A failure reply is shown as a network error. The loading indicator is hidden on
 * success, failure and exceptions.
 */
using Assets.GameClient.Script.Network.Handlers;
using Newtonsoft.Json;
using System.Collections.Generic;

public class NetworkHandlerArenaTeam : BaseHandler {
  public class RootObject : RootObjectBase {
    public Data Data { get; set; }
  }

  /// <summary>
  /// Data extends ArenaInfo, so the parsed object can be stored directly as MyArenaInfo while
  /// carrying the extra lists this reply adds.
  /// </summary>
  public class Data : ArenaInfo {
    public List<List<A.HeroSlotInfo>> ArenaTeamList { get; set; }
    public List<A.ArenaOpponentInfo> ArenaRecommendList { get; set; }
    public ArenaWeeklyRewardCSV WeeklyRewardInfo { get; set; }
    public A.ArenaRankRewardInfo DefenseInfo { get; set; }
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

        // Data is a class, so the component keeps a reference to this parsed object, not a copy.
        GamePlayer.Instance.ArenaComponent.MyArenaInfo = data.Data;
        GamePlayer.Instance.ArenaComponent.MyArenaRewardInfo = data.Data.WeeklyRewardInfo;
        GamePlayer.Instance.ArenaComponent.SyncArenaTeam(data.Data.ArenaTeamList);
        // The same ArenaRecommendList object is passed to SyncRecommendTeam and then to
        // ArenaRecommendOpponentsMessage.
        GamePlayer.Instance.ArenaComponent.SyncRecommendTeam(data.Data.ArenaRecommendList);
        
        MessagingSystem.Instance.TriggerMessage(new ArenaRefreshInfoMessage());
        MessagingSystem.Instance.TriggerMessage(new ArenaRecommendOpponentsMessage(data.Data.ArenaRecommendList));
        // Unlike the two messages above, the defense info goes through QueueMessage instead of
        // TriggerMessage.
        MessagingSystem.Instance.QueueMessage(new ShowDefenseInfoMessage(data.Data.DefenseInfo));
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
