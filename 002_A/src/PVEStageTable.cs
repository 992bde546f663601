using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// Stage csv의 정보를 담은 자료구조
/// </summary>
public class PVEStageTable
{
	/// <summary>
	/// Values are cast straight from the integer stage_type column, so NormalStage must stay 0 and
	/// Wave 1.
	/// </summary>
	public enum StageType
    {
        NormalStage,    //일반 스테이지
        Wave,			//환수 스테이지        
    }

    /// <summary>
    /// One possible reward on clearing a stage: the item with its kind and amount, and the chance
    /// of getting it.
    /// </summary>
    public class StageClearItem
    {
        /// <summary>
        /// 보상 아이템
        /// </summary>
        public CommonItemObject Item = new CommonItemObject();

        /// <summary>
        /// 획득 확률
        /// </summary>
        public float Probability { get; set; }
    }

    /// <summary>
    /// Filled from up to three clear_item columns; only slots with all four fields set are added.
    /// </summary>
    public List<StageClearItem> ClearItem = new List<StageClearItem>();   //획득 가능한 아이템 테이블
    /// <summary>
    /// Filled the same way as ClearItem, from the special_clear_* columns.
    /// </summary>
    public List<StageClearItem> SpecialItem = new List<StageClearItem>();   //획득 가능한 아이템 테이블


	/// <summary>
	/// teamId and formations are parallel lists: index n of one pairs with index n of the other,
	/// and both grow together.
	/// </summary>
	public List<int>		teamId		= new List<int>();
	/// <summary>
	/// Only slots with a non-blank team id add a formation, so gaps in the table close up here.
	/// </summary>
	public List<FormationTypes>	formations	= new List<FormationTypes>();
	/// <summary>
	/// Stage ID
	/// </summary>
	public int idStage { get; set; }

	/// <summary>
	/// Area ID
	/// </summary>
	public int idArea { get; set; }	

	/// <summary>
	/// 선행 스테이지
	/// </summary>
	public int	idPrevStage		{ get; set; }

	/// <summary>
	/// 필요 별 개수
	/// </summary>
	public int	openConditionStar	{ get; set; }

    /// <summary>
    /// 제한 시간1
    /// </summary>
	public int	timeLimit1			{ get; set; }

	/// <summary>
	/// 제한 시간2
	/// </summary>
	public int	timeLimit2			{ get; set; }

	/// <summary>
	/// 1성 조건: 클리어 시 생존한 아군 영웅 수
	/// </summary>
	public int	aliveHero1			{ get; set; }

	/// <summary>
	/// 2성 조건: 클리어 시 생존한 아군 영웅 수
	/// </summary>
	public int	aliveHero2			{ get; set; }

	/// <summary>
	/// 다음 Stage
	/// </summary>
	public int	next_stage_id { get; set; }

	/// <summary>
	/// 전투 영웅 조합의 Name TID
	/// NPC_TEAM_INFO에서 매칭된다.
	/// </summary>
	public int	team_name_id { get; set; }
	
	/// <summary>
	/// 필요 피로도
	/// </summary>
	public int	consume_energy { get; set; }

	/// <summary>
	/// 스테이지 타입 ( 일반, 웨이브 )
	/// </summary>
	public StageType stage_type { get; set; }
	
	/// <summary>
	/// 클리어 시 획득 골드
	/// </summary>
	public int	clear_gold { get; set; }

	/// <summary>
	/// 클리어 시 획득 경험치
	/// </summary>
	public int	clear_exp { get; set; }

	/// <summary>
	/// 클리어 시 획득 영웅 경험치
	/// </summary>
	public int	clear_hero_exp { get; set; }

	/// <summary>
	/// 최대 팀 개수
	/// </summary>
	public int	maxTeam	{ get; set; }

	/// <summary>
	/// MapId
	/// </summary>
	public string			mapId				{ get; set; }

	/// <summary>
	/// 카메라 이동 경로 DirectionId
	/// </summary>
	public string			directionId			{ get; set; }

	/// <summary>
	/// 최대 플레이 횟수
	/// </summary>
	public int	maxPlayCount { get; set; }

	/// <summary>
	/// 횟수 초기화 비용
	/// </summary>
	public int resetcost { get; set; }

	/// <summary>
	/// +1 비용
	/// </summary>
	public int addcost { get; set; }	
}
