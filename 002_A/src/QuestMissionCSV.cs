/*
 * Holds one quest mission row, keyed by MissionId, which MissionCSVRepository.Translate turns into
 * a MissionTable. Title and Description are marked LocaleText; when no locale entry exists, the
 * repository's DefaultLocaleText builds a "<QuestMissionCSV:column.id>" text instead.
 */
using VALMEBEX.GameLogic.Data;
using SQLite;

/// <summary>
/// CSVData의 Mission 관련된 정보를 가짐 
/// </summary>
public class QuestMissionCSV : LocaleCSVData, ISQLiteData<int>
{   
    [PrimaryKey]
    public int MissionId { get; set; }
	public int SortingOrder { get; set; }
	
    [LocaleText]
    public string Title { get; set; }        
    public string QuestGoal { get; set; }
    [LocaleText]
    public string Description { get; set; }

    public int PrevMissionId { get; set; }        
    public int Category { get; set; }
    public int groupid { get; set; }
	public int GoalType { get; set; }
    /// <summary>
    /// IsHero and IsCountType become true only when greater than 0.
    /// </summary>
    public int IsHero { get; set; }
    public int IsCountType { get; set; }
    public int GoalCount { get; set; }
	/// <summary>
	/// When this is not greater than 0, the table's GoalCount is 1 whatever GoalCount holds.
	/// </summary>
	public int IsDisplayGoalCount { get; set; }
	public int TutorialId { get; set; }
	public string RunDay { get; set; }
		
    /// <summary>
    /// A reward slot is added only when its kind is greater than 0.
    /// </summary>
    public int RewardKind1 { get; set; }
    public int RewardObjectId1 { get; set; }
    public int RewardAmount1 { get; set; }

    public int RewardKind2 { get; set; }
    public int RewardObjectId2 { get; set; }
    public int RewardAmount2 { get; set; }

    public int RewardKind3 { get; set; }
    public int RewardObjectId3 { get; set; }
	public int RewardAmount3 { get; set; }

	[IgnoreAttribute]
	[CreateOnLoadAttribute( CreateOnLoad.Lifecycle.RUNTIME_STATIC, CreateOnLoad.Hierarchy.PARENT_SECOND_ONLY )]
    public int PrimaryKey { get { return MissionId; } }

	[CreateOnLoadAttribute( CreateOnLoad.Lifecycle.RUNTIME_STATIC, CreateOnLoad.Hierarchy.PARENT_SECOND_ONLY )]
    [IgnoreAttribute]
    public bool IsValid { get { return MissionId != 0; } }
}
