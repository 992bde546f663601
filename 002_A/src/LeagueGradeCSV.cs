using VALMEBEX.GameLogic.Data;
using A;

/// <summary>
/// 콜로세움 등급
/// </summary>
public class LeagueGradeCSV : LocaleCSVData, ISQLiteData, ISQLiteData<int>
{
  public LeagueGradeCSV()
  {
  }

  [SQLite.PrimaryKey]
  public int LeagueGradeId { get; set; }

  /// <summary>
  /// 최소팀전투력
  /// </summary>
  public int min_team_power { get; set; }

  /// <summary>
  /// 칭호
  /// </summary>
  [LocaleText]
  public string title { get; set; }

  /// <summary>
  /// 리그 이름
  /// </summary>
  [LocaleText]
  public string league_name { get; set; }

  /// <summary>
  /// 최소 이동 횟수
  /// </summary>
  public int minimum_npc { get; set; }

  /// <summary>
  /// 개방 여부
  /// </summary>
  public int open { get; set; }

  /// <summary>
  /// 승급(>0.0: 1회 이기면 승급, <1.0:1회 이상 이겨야 승급)
  /// </summary>
  public int promotion { get; set; }

  /// <summary>
  /// 세트전 보상
  /// </summary>
  public int reward_setwin { get; set; }

  /// <summary>
  /// 세트전 2점 획득시 보상
  /// </summary>
  public int reward_setlose { get; set; }

  /// <summary>
  /// 매치전 퍼펙트 승리 보상
  /// </summary>
  public int reward_matchperfectwin { get; set; }

  /// <summary>
  /// 등급별 전투 Raid ID
  /// </summary>
  public int RaidId { get; set; }

  /// <summary>
  /// 맵 ID 리스트
  /// </summary>
  public string map_id { get; set; }

  /// <summary>
  /// 방향 ID 리스트
  /// </summary>
  public string DirectionId { get; set; }

  /// <summary>
  /// 일반 승리 보상
  /// </summary>
  public int Match_win_reward_kind { get; set; }

  public int Match_win_reward_objectid { get; set; }

  public int Match_win_reward_amount { get; set; }

  /// <summary>
  /// 평균 생명력 MINIMUM
  /// </summary>
  public float average_hp_min { get; set; }

  /// <summary>
  /// 평균 생명력 NORMAL
  /// </summary>
  public float average_hp { get; set; }

  /// <summary>
  /// 평균 생명력 MAXIMUM
  /// </summary>
  public float average_hp_max { get; set; }

  /// <summary>
  /// 평균 공격력 MINIMUM
  /// </summary>
  public float average_attack_min { get; set; }

  /// <summary>
  /// 평균 공격력 NORMAL
  /// </summary>
  public float average_attack { get; set; }

  /// <summary>
  /// 평균 공격력 MAXIMUM
  /// </summary>
  public float average_attack_max { get; set; }

  /// <summary>
  /// 평균 방어력 MINIMUM
  /// </summary>
  public float average_defense_min { get; set; }

  /// <summary>
  /// 평균 방어력 NORMAL
  /// </summary>
  public float average_defense { get; set; }

  /// <summary>
  /// 평균 방어력 MAXIMUM
  /// </summary>
  public float average_defense_max { get; set; }

  /// <summary>
  /// 평균 스킬파워 MINIMUM
  /// </summary>
  public float average_skill_min { get; set; }

  /// <summary>
  /// 평균 스킬파워 NORMAL
  /// </summary>
  public float average_skill { get; set; }

  /// <summary>
  /// 평균 스킬파워 MAXIMUM
  /// </summary>
  public float average_skill_max { get; set; }

  public int latest_reward_kind { get; set; }

  public int latest_reward_objectid { get; set; }

  public int latest_reward_amount { get; set; }

  [Battle.Computed]
  [SQLite.Ignore]
  public int PrimaryKey
  {
    get { return LeagueGradeId; }
  }

  [Battle.Computed]
  [SQLite.Ignore]
  public bool IsValid
  {
    get { return LeagueGradeId != (default(int)); }
  }
}
