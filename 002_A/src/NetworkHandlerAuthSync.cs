/*
 * Declares the JSON shape of a sync reply. RootObject wraps a Data payload with the account
 * number, heroes, hero grade-up progress keyed by int, teams, friends, friend requests and owned
 * strategy cards. The league, mission and raw data info classes are separate shapes that Data does
 * not reference.
 */
using Assets.GameClient.Script.Network.Handlers;
using Newtonsoft.Json;
using System.Collections.Generic;


public class NetworkHandlerAuthSync {

  public class LeagueInfo {
    public int GRADE { get; set; }
    public int LEAGUE_NO { get; set; }
  }

  public class LeagueTeam {
    public int TEAM_NO { get; set; }
    public string TEAM_NAME { get; set; }
    public int ACCOUNT_NO { get; set; }
    public int NPC_NO { get; set; }
    public int RANKING { get; set; }
  }

  public class MissionListRaw {
    public int MissionId { get; set; }
    public int HeroIdx { get; set; }
    public int Count { get; set; }
    public int PrevComplete { get; set; }
    /// <summary>
    /// IsReward is a string, not a bool, so its text is kept as sent and is not turned into true or
    /// false.
    /// </summary>
    public string IsReward { get; set; }
  }

  public class RawDataInfo {
    public string NAME { get; set; }
    public int NO { get; set; }
  }

  public class Data {

    public int AccountNo { get; set; }

    public List<GameData.HeroData> HeroList { get; set; } //히어로
    /// <summary>
    /// Each key arrives as a JSON property name and is converted to int during parsing, so a
    /// non-numeric key makes the parse throw.
    /// </summary>
    public Dictionary<int, GameData.GradeUpInfo> HeroGradeUpProgress { get; set; }
    public List<TcpJson.FormationInfo> TeamList { get; set; } //팀
    public List<FriendInfo> FriendList { get; set; } // 친구리스트
    public List<FriendInfo> FriendReceiptList { get; set; } // 친구 신청리스트
    public List<StrategyCardUnlock> StrategycardList { get; set; } //보유 전략카드
  }

  public class RootObject : RootObjectBase {
    public Data Data { get; set; }
  }
}
