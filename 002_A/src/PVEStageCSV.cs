/*
 * Holds one row of the PvE stage table, keyed by StageId. Most optional or numeric-looking columns
 * are kept as strings, which PVEStageCSVRepository.Translate later trims and parses. An empty
 * string stands for an absent value: the constructor starts those strings empty, and
 * RemoveNullString resets any that are null. Translate calls RemoveNullString first, so it can
 * call Trim without null checks. Reward columns come in two groups of three slots, clear and
 * special, and each slot has a kind, item, count and probability. Team columns come in ten pairs
 * of team id and formation.
 */
using VALMEBEX.GameLogic.Data;
using SQLite;

/// <summary>
/// CSVData의 Stage관련된 정보를 가짐 
/// </summary>
public class PVEStageCSV : ISQLiteData, ISQLiteData<int>
{
	/// <summary>
	/// Used as PrimaryKey; a StageId of 0 marks the row invalid.
	/// </summary>
	[PrimaryKey]
    public int StageId { get; set; }
    public int AreaId { get; set; }
    /// <summary>
    /// Blank means no previous stage and becomes -1 in the table; otherwise it must parse as an
    /// int, so "1002" gives 1002.
    /// </summary>
    public string prev_stage_id { get; set; }
    /// <summary>
    /// Copied unchanged to openConditionStar.
    /// </summary>
    public int open_condition_star { get; set; }
    public int time_limit1 { get; set; }
    public int time_limit2 { get; set; }
    public int alive_hero1 { get; set; }
    public int alive_hero2 { get; set; }
    /// <summary>
    /// Same rule as prev_stage_id: blank becomes -1, anything else is parsed as an int.
    /// </summary>
    public string next_stage_id { get; set; }
    /// <summary>
    /// Blank becomes -1; otherwise it is parsed as an int.
    /// </summary>
    public string team_name_id { get; set; }
    public int consume_energy { get; set; }
    /// <summary>
    /// Cast to PVEStageTable.StageType, where 0 is NormalStage and 1 is Wave.
    /// </summary>
    public int stage_type { get; set; }
    public int clear_gold { get; set; }
    public int clear_exp { get; set; }
    public int clear_hero_exp { get; set; }
	
    /// <summary>
    /// 클리어 보상 종류별 개수
    /// </summary>
    public string clear_kind_01 { get; set; }
    /// <summary>
    /// A clear reward slot is kept only when its kind, item, count and probability are all
    /// non-blank. Item, count and kind are parsed as int and probability as float.
    /// </summary>
    public string clear_item_01 { get; set; }
    public string clear_item_count_01 { get; set; }
    public string clear_item_prob_01 { get; set; }
    /// <summary>
    /// Neither the constructor nor RemoveNullString sets the kind columns to empty, so they may be
    /// null; Translate checks for that.
    /// </summary>
    public string clear_kind_02 { get; set; }
    public string clear_item_02 { get; set; }
    public string clear_item_count_02 { get; set; }
    public string clear_item_prob_02 { get; set; }
    public string clear_kind_03 { get; set; }
    public string clear_item_03 { get; set; }
    public string clear_item_count_03 { get; set; }
    public string clear_item_prob_03 { get; set; }

    //10팀
    public string team_id_01 { get; set; }
    /// <summary>
    /// Paired with team_id_01 by slot number and cast to FormationTypes; the pair is dropped when
    /// the team id is blank.
    /// </summary>
    public int formation_01 { get; set; }
    public string team_id_02 { get; set; }
    public int formation_02 { get; set; }
    public string team_id_03 { get; set; }
    public int formation_03 { get; set; }
    public string team_id_04 { get; set; }
    public int formation_04 { get; set; }
    public string team_id_05 { get; set; }
    public int formation_05 { get; set; }
    public string team_id_06 { get; set; }
    public int formation_06 { get; set; }
    public string team_id_07 { get; set; }
    public int formation_07 { get; set; }
    public string team_id_08 { get; set; }
    public int formation_08 { get; set; }
    public string team_id_09 { get; set; }
    public int formation_09 { get; set; }
    public string team_id_10 { get; set; }
    public int formation_10 { get; set; }
    /// <summary>
    /// Blank gives a maxTeam of 1; otherwise the value is trimmed and parsed as an int.
    /// </summary>
    public string max_team { get; set; }	// !< 팀의 최대 개수

    public string map_id { get; set; }			//!< 맵 ID table_name_map의 Id( = MapId = resources 파일명 )
    public string direction_id { get; set; }	//!< 카메라 이동 경로 directionID
	
	/// <summary>
	/// 추최 보상 종류 별 개수 
	/// </summary>
	public string special_clear_kind_01 { get; set; }
	/// <summary>
	/// Special reward slots follow the same rule that all four fields must be non-blank, and they
	/// go into SpecialItem instead of ClearItem.
	/// </summary>
	public string special_clear_item_01 { get; set; }
	public string special_clear_item_count_01 { get; set; }
	public string special_clear_item_prob_01 { get; set; }
	public string special_clear_kind_02 { get; set; }
	public string special_clear_item_02 { get; set; }
	public string special_clear_item_count_02 { get; set; }
	public string special_clear_item_prob_02 { get; set; }
	public string special_clear_kind_03 { get; set; }
	public string special_clear_item_03 { get; set; }
	public string special_clear_item_count_03 { get; set; }
	public string special_clear_item_prob_03 { get; set; }


    //! 최대 플레이 횟수
    public int playcount { get; set; }

    //! 횟수 초기화 비용
    public int resetcost { get; set; }

    //! +1 비용
    public int addcost { get; set; }


    /// <summary>
    /// Starts every string column except the kind columns as empty, so a row built in code passes
    /// Translate's Trim calls.
    /// </summary>
    public PVEStageCSV()
    {
        prev_stage_id = string.Empty;
        open_condition_star = 0;
        next_stage_id = string.Empty;
        team_name_id = string.Empty;
        clear_item_01 = string.Empty;
        clear_item_count_01 = string.Empty;
        clear_item_prob_01 = string.Empty;
        clear_item_02 = string.Empty;
        clear_item_count_02 = string.Empty;
        clear_item_prob_02 = string.Empty;
        clear_item_03 = string.Empty;
        clear_item_count_03 = string.Empty;
        clear_item_prob_03 = string.Empty;
        team_id_01 = string.Empty;
        team_id_02 = string.Empty;
        team_id_03 = string.Empty;
        team_id_04 = string.Empty;
        team_id_05 = string.Empty;
        team_id_06 = string.Empty;
        team_id_07 = string.Empty;
        team_id_08 = string.Empty;
        team_id_09 = string.Empty;
        team_id_10 = string.Empty;
        max_team = string.Empty;
        map_id = string.Empty;
        direction_id = string.Empty;
		special_clear_item_01 = string.Empty;
		special_clear_item_count_01 = string.Empty;
		special_clear_item_prob_01 = string.Empty;
		special_clear_item_02 = string.Empty;
		special_clear_item_count_02 = string.Empty;
		special_clear_item_prob_02 = string.Empty;
		special_clear_item_03 = string.Empty;
		special_clear_item_count_03 = string.Empty;
		special_clear_item_prob_03 = string.Empty;
    }

    /// <summary>
    /// Rows with StageId 0 count as invalid; the SQLite mapping ignores this property.
    /// </summary>
    [CreateOnLoadAttribute(CreateOnLoad.Lifecycle.RUNTIME_STATIC, CreateOnLoad.Hierarchy.PARENT_SECOND_ONLY)]
    [IgnoreAttribute]
    public bool IsValid
    {
        get { return StageId != 0; }
    }

    /// <summary>
    /// Gives StageId as the repository key without adding a column.
    /// </summary>
    [IgnoreAttribute]
    [CreateOnLoadAttribute(CreateOnLoad.Lifecycle.RUNTIME_STATIC, CreateOnLoad.Hierarchy.PARENT_SECOND_ONLY)]
    public int PrimaryKey
    {
        get { return StageId; }
    }

    /// <summary>
    /// Replaces null with empty for the same columns the constructor sets. Translate calls it
    /// before any Trim, because Trim on null would throw a NullReferenceException.
    /// </summary>
    public void RemoveNullString()
    {
        if (prev_stage_id == null) { prev_stage_id = string.Empty; }
        if (next_stage_id == null) { next_stage_id = string.Empty; }
        if (team_name_id == null) { team_name_id = string.Empty; }
        if (clear_item_01 == null) { clear_item_01 = string.Empty; }
        if (clear_item_count_01 == null) { clear_item_count_01 = string.Empty; }
        if (clear_item_prob_01 == null) { clear_item_prob_01 = string.Empty; }
        if (clear_item_02 == null) { clear_item_02 = string.Empty; }
        if (clear_item_count_02 == null) { clear_item_count_02 = string.Empty; }
        if (clear_item_prob_02 == null) { clear_item_prob_02 = string.Empty; }
        if (clear_item_03 == null) { clear_item_03 = string.Empty; }
        if (clear_item_count_03 == null) { clear_item_count_03 = string.Empty; }
        if (clear_item_prob_03 == null) { clear_item_prob_03 = string.Empty; }
        if (team_id_01 == null) { team_id_01 = string.Empty; }
        if (team_id_02 == null) { team_id_02 = string.Empty; }
        if (team_id_03 == null) { team_id_03 = string.Empty; }
        if (team_id_04 == null) { team_id_04 = string.Empty; }
        if (team_id_05 == null) { team_id_05 = string.Empty; }
        if (team_id_06 == null) { team_id_06 = string.Empty; }
        if (team_id_07 == null) { team_id_07 = string.Empty; }
        if (team_id_08 == null) { team_id_08 = string.Empty; }
        if (team_id_09 == null) { team_id_09 = string.Empty; }
        if (team_id_10 == null) { team_id_10 = string.Empty; }
        if (max_team == null) { max_team = string.Empty; }
        if (map_id == null) { map_id = string.Empty; }
        if (direction_id == null) { direction_id = string.Empty; }
        // The special slot strings get the same treatment; the special_clear_kind columns are left
        // as they are.
        if (special_clear_item_01 == null) { special_clear_item_01 = string.Empty; }
        if (special_clear_item_count_01 == null) { special_clear_item_count_01 = string.Empty; }
        if (special_clear_item_prob_01 == null) { special_clear_item_prob_01 = string.Empty; }
        if (special_clear_item_02 == null) { special_clear_item_02 = string.Empty; }
        if (special_clear_item_count_02 == null) { special_clear_item_count_02 = string.Empty; }
        if (special_clear_item_prob_02 == null) { special_clear_item_prob_02 = string.Empty; }
        if (special_clear_item_03 == null) { special_clear_item_03 = string.Empty; }
        if (special_clear_item_count_03 == null) { special_clear_item_count_03 = string.Empty; }
        if (special_clear_item_prob_03 == null) { special_clear_item_prob_03 = string.Empty; }
    }
}
