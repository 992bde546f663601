/*
 * Holds game-wide tuning values, resource paths and lookup tables on a MonoBehaviour whose members
 * are all read statically. The const members are fixed at compile time and copied into the code
 * that uses them. The static int, string, Color and array fields are mutable statics, shared by
 * every reader, that can be reassigned at runtime. The parallel id arrays are read by index. Two
 * read-only properties derive the render frame rate and the frame duration from
 * Application.targetFrameRate.
 */
using UnityEngine;

public class GlobalConstants : MonoBehaviour
{//변경불가능한 상수 변수
    public const string MapResourcePath ="Prefab_Map/";
    public const string HeroResourcePath = "Prefab_Hero/";
    //for tool
    public const string ToolDataPath = "../../csvdata/";
    public const string LocalizeDataPath = "../../csvdata/localization/";
    public const string ToolPatchPath = "../../patch/";
    public const string AIFilePath = "Assets/GamePatch/Resources/AI/";
    public const string DBFileName = "csvdb.db";
    public const string DBVersionFileName = "dbversion.txt";
    public const string RDMVersionFileName = "version.txt";

    public const int RDMDownloadMaxBytes = 300000; // 30만 바이트

    public const int dwTeamHeroSize = 5;
    public const int dwItemSlotCount = 5;
    public const int dwSkillSlotCount = 3;
    public const int dwCardSlotCount = 2;
    public const int dwHeroMaxGrade = 6;
    public const int dwItemMaxGrade = 6;
    public const int dwItemEnchantMaterialSelectMax = 5;
    public const float itemEnchantExpBonusForSameSlot = 1.5f;
    public const int MaxSkillLevel = 10;
    public const int MaxFriendCount = 30;
    public const int dwCompareCat = 5;
    public const int dwStagesPerNormalArea = 10;
    public const int dwStageClearStars = 3;
    public const int ChanceToUseStrategyCardinPVEStage = 100;
    public const float PVEStrategyCardSelectTime = 3.5f;
    public const int MaxCardsWithSameGroup = 3;
	#region Property
	public const int dwPropertyCheck			= 256;
    // 사회포인트
    public const int dwSocialPointMax = 900;
	// 행동력
	public const int dwEnergyMax = 999;
	// Gold
	public const int dwGoldMax = 999999999;
	// Cash
	public const int dwCashMax = 999999;
	//자유소환권
	public const int dwTreasureGachaMax = 99999;
	// 아레나 포인트
	public const int dwArenaMedalMax = 999999;
	//마법석
	public const int dwMagicStoneMax = 999999999;
    #endregion Property

    // 아레나 랭크 이상으로 보상가능
    public const int dwArenaJoinRank = 40;
    // 정복전 랭킹 이상으로 보상가능
    public const int dwConquestJoinRank = 10;
    //보스전 랭크 이상으로 보상가능
    public const int dwSpecialDungeonJoinRank = 13;
    //아레나에 사용중인 팀 개수
    public const int dwArenaTeamCount = 3;
    public const int RaidListRequestMinimumIntervalInSeconds = 180; // 3분

    public const int HeroInfoTabGroupId = 24;
    public const int dwResearchJoinRank = 15;
    public const int dwResearchResetGoldPerPoint = 1000;

    //아이템 강화
    public const int dwItemGradeHigh = 4;

    /// <summary>
    /// From here many values are static fields rather than const, so a change made at runtime is
    /// seen by every later reader.
    /// </summary>
    public static int dwEnergyInterval = 5;

    public static int HalfConditionRank = 7;
    public static int FullConditionRank = 10;
    public static int ConditionStartFullHour = 3;
    public static int dwLeagueMatchSetCount = 3;
    public static int dwLeagueMembersCount = 24;
    public static int dwLeagueMatchPerDay = 4;
    public static int dwLeagueDays = 6;
    public static int dwLeagueSetEndTime = 5;
    public static int dwLeagueBalancingDay = 0;
    public static int dwLeagueBalancingPre = 30 ;
    public static int dwLeagueBalancingHour = 22;
    public static int dwLeagueBalancingDuration = 10;
    public static int dwLeagueUpdateInterval = 30;
    public static int dwLeagueLatestRewardAvailableMin = 120; // minute
    public static int dwLeagueRankForTournament = 6;

    public static int DefaultSetNo = 1; // 진행중인 이벤트가 없을때 본선토너먼트 세트번호
    public static int dwLeagueTeamInfoInterval_Summary = 30;
    public static int dwLeagueTeamInfoInterval_Compare = 1;
    //리그 유틸에서 사용할것들
    public static int TimeZoneOffsetHour = 9; // 타임존은 서버랑 맞춰야함
    public static int TimeZoneOffsetMin = 0;

    public const int LogicFPS = 30; 

    public const float StrategyCardAnimationDuration = 1.8f;


    public static string GetCSVDataFilePath()
    {
        // Appends \GameClient\Data\csv\ with a trailing separator to Application.dataPath, so
        // callers only need to add a file name. The separators are backslashes on every platform.
        return Application.dataPath + "\\GameClient\\Data\\csv\\";
    }

    public const string ResourcePrefix = "Assets/GamePatch/Resources/";
    public const int SkillPresetCastingProbabiltyBiasItemId = 999;
    [System.Obsolete]
    public const int MaxRuneCount = 100;
    public const float RuneAssembleGoodPercent = 0.8f;
    public const float RuneAssembleBetterPercent = 0.9f;
    public const int MaxRuneCountToEquipSameType = 3;
    public const int RuneSlotCount = 9;

    public const string TagUIResourcePath = "Prefab/UI/Scene/SceneCommon/HeroInfoPopup/TagUI";

    //토너먼트
    public const float TournamentBanPickingMinutes = 60f;
    public const float TournamentTeamSettingMinutes = 60f;

    public const int BanChangeCountMax = 3;
    public const int AvailableBanCountMax = 2;

    public const int TournamentBetCountMax = 3;
    public const int MaxSellSelectCount = 16;

    public const int ChaseContinuePopupLifeTimeInSeconds = 0; //0이면 자동으로 닫히지 않고 계속 캡쳐함

    //색표현!
    public static string[] GradeColorInString = {
    "F2E4DC"
    ,"5CC633"
    ,"2B9BFA"
    ,"8F1CE7"
    ,"EA0000"
    ,"FFD52D"

    };
    /// <summary>
    /// Color counterpart of GradeColorInString in the same order. Each channel is written as a byte
    /// over 255 to give Unity's 0 to 1 range, for example 242f / 255f ≈ 0.949, with alpha fixed at
    /// 1.
    /// </summary>
    public static Color[] GradeColor = {
new Color(242f / 255f, 228f / 255f, 220f / 255f, 1)
,new Color(92f / 255f, 198f / 255f, 51f / 255f, 1)
,new Color(43f / 255f, 155f / 255f, 250f / 255f, 1)
,new Color(143f / 255f, 28f / 255f, 231f / 255f, 1)
,new Color(234f / 255f, 0/ 255f, 0/ 255f, 1) //red
,new Color(255f / 255f, 213f / 255f, 45f / 255f, 1)

    };

    public static Color FmWhite = Color.white;
    public static string FmWhiteString = "FFFFFF";
    /// <summary>
    /// Wraps the same six hex digits as FmWhiteString in square brackets for embedding in text.
    /// </summary>
    public static string FmWhiteStringTag = "[FFFFFF]";
    //===================================League


    public static int[] LeagueStatisticsFieldNameId = { 30031, 30032, 30033, 30034, 30035, 30036 };//리그전용 승무패리그승점
    public static int[] LeagueStatisticsFieldTextId = { 30101, 30102, 30103, 30104, 30105, 30106 };
    public static int[] LeagueStatisticsUnitTextIds = { 30004, 0, 0, 30003, 0, 30002 }; //승리는 승리, 패배는 앙물 ㅠ_ㅠ, 무승부는 무승부, 리그는 리그전, 승점, 는 경기수



    /// <summary>
    /// Five string ids, one per equip slot, a count equal to the value of dwItemSlotCount.
    /// </summary>
    public static int[] EquipSlotStringId = { 10121, 10122, 10123, 10124, 10125 };

    /// <summary>
    /// Both formation arrays hold 0 at index 0, so only indices 1 to 3 yield a text id.
    /// </summary>
    public static int[] FormationBuffNameTextId = { 0, 17031, 17032, 17033 };
    public static int[] FormationBuffValueTextId = { 0, 17034, 17035, 17036 };




    public static int RenderFPS { get { return Application.targetFrameRate; } }
    /// <summary>
    /// Inverts the target frame rate, so a target of 30 gives 1 / 30 ≈ 0.0333 seconds per frame.
    /// </summary>
    public static float RenderSecondPerFrame { get { return ((float)1.0 / (float)RenderFPS); } }
}
