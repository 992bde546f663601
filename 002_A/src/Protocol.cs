/// <summary>
/// Message ids grouped by feature into numeric bands: auth starts at 10000, team at 11000 and
/// league at 20000, with one band per feature after that, up to specter chase at 220000 and cheat
/// at 300000. Within a band, ids count up one by one from the band's first value. Most bands start
/// exactly at their base, but hero board starts at 180001 and research at 190001. None is 0. Every
/// value is explicit, so reordering members never changes any number.
/// </summary>
public enum Protocol
{
	None = 0,

	Auth = 10000,
	Login = 10001,
	AuthRawData = 10002,
	AuthSync = 10003,
	AuthPing = 10004,
	AuthProfileImage = 10005,
	AuthSignup = 10006,
	AuthGameInfo = 10007,
	ProfileMainHero = 10008,
	AuthIRCInfo = 10009,

	TeamUpdate = 11000,
	TeamLevelUp = 11001,
	TeamSync = 11002,

	League = 20000,
	LeagueSetSummary = 20001,
	LeagueTeamInfo = 20002,
	LeagueReplay = 20003,
	LeagueRewards = 20004,
	LeagueSchedule = 20005,
	LeagueCheckTeam = 20006,
	LeagueInfo = 20007,
	LeagueSetStrategy = 20008,
	LeagueBonusInfo = 20009,
	LeagueStartJoin = 20010,

	PVEStageClear = 30000,
	PVEAreaReward = 30001,
	PVEIsPossibleStage = 30002,
	PVEResetStage = 30003,
	PVEPauseStage = 30004,

	EquipmentEnchant = 40000,
	EquipmentElevation = 40001,
	EquipmentSell = 40002,
	EquipmentLock = 40003,
	EquipmentMaxEnchantUp = 40004,

	HeroExpUp = 50000,
	HeroSkillUp = 50001,
	HeroGradeUp = 50002,
	HeroConditionUp = 50003,
	HeroSetEquipment = 50004,
	HeroList = 50005,
	HeroSetRune = 50006,
	HeroReleaseRune = 50007,

	RunePieceList = 51000,
	RuneAssemble = 51001,
	RuneChange = 51002,

	SkinList = 52000,
	SkinBuy = 52001,
	SkinEnchant = 52002,
	SkinSet = 52003,
	SkinListAll = 52004,

	InventorySell = 60000,
	InventoryList = 60001,

	PostboxList = 70000,
	PostboxReceive = 70001,
	PostboxReceiveEnergy = 70002,
	PostboxReceiveSocial = 70003,

	ShopBuy = 80000,
	ShopGacha = 80001,
	ShopPurchasingCondition = 80002,
	ShopBuyProduct = 80003,
	ShopBuyGrowPackage = 80004,
	ShopBuyBluestone = 80005,

	FriendList = 90000,
	FriendRequestList = 90001,
	FriendReqReceiveList = 90002,
	FriendRecommmendList = 90003,
	FriendRequest = 90004,
	FriendAccept = 90005,
	FriendFind = 90006,
	FriendInfo = 90007,
	FriendSendSocial = 90008,
	FriendRemove = 90009,
	FriendTeamInfo = 90010,
	FriendMissionBattle = 90011,

	RaidList = 100000,
	RaidInfo = 100001,
	RaidBattle = 100002,
	RaidStatus = 100003,
	RaidReward = 100004,

	StatLeague = 110000,
	StatHero = 110001,
	StatHeroDetail = 110002,
	StatTeam = 110003,
	StatSeason = 110004,
	StatLeagueTopReward = 110005,
	StatLeagueCategory = 110006,

	MissionReward = 120000,
	MissionList = 120001,
	MissionHeroReward = 120002,
	MissionQuestReward = 120003,
	MissionGrowPackageReward = 120004,

	EventDailyAttendanceReward = 130000,
	EventCoupon = 130001,
	EventDailyAttendanceList = 130002,

	ConquestList = 140000,
	ConquestDetail = 140001,
	ConquestFriendList = 140002,
	ConquestSend = 140003,
	ConquestReward = 140004,
	ConquestRewardAll = 140005,
	ConquestDone = 140006,

	ArenaTeam = 150000,
	ArenaSetTeam = 150001,
	ArenaRankingList = 150002,
	ArenaRankingFriendList = 150003,
	ArenaRankingInfo = 150004,
	ArenaRankingMore = 150005,
	ArenaRecommend = 150006,
	ArenaHistory = 150007,
	ArenaBattle = 150008,
	ArenaReplay = 150009,

	TutorialUpdate = 160000,
	TutorialStartItem = 160001,

	CollectionInfo = 170000,

	HeroBoardList = 180001,
	HeroBoardWrite = 180002,
	HeroBoardDelete = 180003,
	HeroBoardLike = 180004,

	ResearchInfo = 190001,
	ResearchLevelup = 190002,
	ResearchReset = 190003,
	ResearchEnergyReward = 190004,
	ResearchRuneChange = 190005,
	ResearchRunePieceListAll = 190006,

	TournamentSchedule = 200000,
	TournamentScheduleDetail = 200001,
	TournamentBan = 200002,
	TournamentTeamDetail = 200003,
	TournamentTeamStat = 200004,
	TournamentHeroList = 200005,
	TournamentReplay = 200006,
	TournamentReward = 200007,
	TournamentBetting = 200008,
	TournamentBetList = 200009,
	TournamentSetStrategy = 200010,
	TournamentSummary = 200011,

	AttendEvent_Attend = 210000,

	SpecterChaseList = 220000,
	SpecterChaseReset = 220001,
	SpecterChaseClear = 220002,
	SpecterChaseReward = 220003,
	SpecterChaseRebirth = 220004,
	SpecterChaseRebirthCancel = 220005,

	Cheat = 300000,
}
