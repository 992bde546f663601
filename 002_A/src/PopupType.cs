public enum PopupType
{
	None = 0,

	// Battle popup
	TeamCompare = 1,
	TeamCompareExplore = 2,
	TeamCompareRaid = 3,
	TeamCompareLeague = 4,
	TeamCompareSpecterChase = 5,
	TeamAnalysisLeaugeInfo = 6,

	// Inventory popup
	Inventory = 7,
	InventorySellFilter = 8,

	ItemInfoGeneral = 9,
	ItemElevation = 10,
	FullyEnchanted = 11,
	LimitBreak = 12,

	// Stage popup
	StageResultPVE = 13,
	StageResultLeague = 14,
	StageResultTournament = 15,
	StageResultArena = 16,
	StageResultSpecterChase = 17,

	// Cutscene popup
	RankUpCutscene = 18,
	GetStrategyCardCutscene = 19,
	GetItemCutscene = 20,
	PostboxGachaOpenCutscene = 21,
	InventoryExpandCutscene = 22,
	RunePieceConversion = 23,
	RunePieceConversionResult = 24,

	// Friend popup
	Friend = 25,
	FriendInfo = 26,

	// Mission popup
	Mission = 27,

	// Help popup
	CombatStarHelp = 28,

	// Event popup
	DailyAttendance = 29,

	// Town popup
	FormationLevelUp = 30,
	QuestPopup = 31,
	QuestComplete = 32,
	GrowthPackage = 33,
	DailyBluestonePackage = 34,
	AttendEvent = 35,

	// Arena popup
	ArenaBattleMatchResult = 36,
	ArenaDefenseInfo = 37,
	ArenaHistory = 38,
	ArenaOpponentInfo = 39,
	ArenaRankReward = 40,
	ArenaShop = 41,
	ArenaTeamManage = 42,

	// League popup
	LeagueApplication = 43,
	HelpInfoPopup = 44,

	// Hero popup
	HeroInfo_ExpUp = 45,
	HeroInfo_GradeUp = 46,
	HeroInfo_Condition = 47,
	HeroInfo_SkillDetail = 48,
	HeroInfo_EquipPreset = 49,
	StatLeagueCategory = 50,

	// UserInfo popup
	AccountInfoPopup		= 51,
    AccountUnregister       = 52,

	// COL popup
	Collection = 53,
	/// <summary>
	/// These three take the implicit values 54, 55 and 56, so RuneAssemble at 57 must stay above
	/// them.
	/// </summary>
	CollectionEquipment,
	CollectionHero,
	CollectionHeroSkillInfo,

	// Rune
	RuneAssemble = 57,
	/// <summary>
	/// Implicit values 58 to 61 follow, and SkinEnchant's explicit 62 depends on RuneRelease ending
	/// at 61.
	/// </summary>
	RuneAssembleResult,
	RuneChange,
	RuneChangeResult,
	RuneRelease,

	// Skin
	SkinEnchant = 62,

	// League
	LeagueInfo = 63,


	// 옵션 팝업
	Option = 64,
	Postbox,
	Coupon,
	Cheat,
	Mail,
	SelectTicket,
	ShopBuyPopup,
	CustomerService,
	// add below
	MarathonEventShopPopup,
	Max
}
