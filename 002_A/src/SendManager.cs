/*
 * Builds and sends every client request. Each public method packs its arguments into a JSON body,
 * usually an anonymous object whose property names become the keys. Fields then turns protocol,
 * category, action and body into an alternating name/value string array, and Send or SendMeta
 * hands that array to CommunicationManager. The class keeps no state, so the methods may be called
 * in any order. Each one returns CommunicationManager's int result unchanged.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Protocols;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// The one request sender: one method a request. Each request goes through CommunicationManager's queue as the form
/// fields protocol, category, action and json (see README.md, the wire format); the reply goes to the handler given, else to
/// NetworkHandler.HandleMessage, which finds NetworkHandler&lt;Protocol&gt;.
/// </summary>
public static class SendManager
{
	/// <summary>
	/// Builds the form fields as alternating name/value strings. A string json is taken as finished
	/// JSON and sent as written. Any other object is serialized by Json.NET with default settings.
	/// Both null and the empty string become {}. For example, FriendRequest with new { accountNo =
	/// 7 } gives protocol, its enum number, category, friend, action, request, json and
	/// {"accountNo":7}, in that order.
	/// </summary>
	private static string[] Fields(Protocol protocol, string category, string action, object json)
	{
		string text = json as string;
		if (text == null)
		{
			text = json == null ? "{}" : JsonConvert.SerializeObject(json);
		}
		else if (text.Length == 0)
		{
			text = "{}";
		}
		// The protocol goes out as its integer value, not its enum name. The four field names and
		// their order are the same for every request.
		return new string[] { "protocol", ((int)protocol).ToString(), "category", category, "action", action, "json", text };
	}

	/// <summary>
	/// Every request except the two meta ones goes through here. Serialization happens inside this
	/// call, so a lazy sequence argument is enumerated at send time, not when it was built.
	/// </summary>
	private static int Send(Protocol protocol, string category, string action, object json, Func<Protocol, string, byte[], bool> handler = null)
	{
		return CommunicationManager.Instance.SendPacket(protocol, handler ?? NetworkHandler.HandleMessage, Fields(protocol, category, action, json));
	}

	/// <summary>
	/// Unlike Send, this uses SendNoCryptoPacket and passes the handler on as given, with no
	/// fallback to the default handler.
	/// </summary>
	private static int SendMeta(Protocol protocol, string category, string action, object json, Func<Protocol, string, byte[], bool> handler)
	{
		return CommunicationManager.Instance.SendNoCryptoPacket(protocol, handler, Fields(protocol, category, action, json));
	}

	// Auth (login tasks pass their own handler)
	public static int SendMetaInfo(Func<Protocol, string, byte[], bool> handler, string json) { return SendMeta(Protocol.AuthRawData, "meta", "info", json, handler); }
	/// <summary>
	/// Uses the same Protocol.AuthRawData as SendMetaInfo; only the action differs, and the json
	/// string goes out exactly as passed.
	/// </summary>
	public static int SendMetaRawData(Func<Protocol, string, byte[], bool> handler, string json) { return SendMeta(Protocol.AuthRawData, "meta", "rawdata", json, handler); }
	/// <summary>
	/// npsn and token travel in the JSON body, and the ulong npsn is written as a JSON number.
	/// </summary>
	public static int SendAuth(Func<Protocol, string, byte[], bool> handler, ulong npsn, string token) { return Send(Protocol.Auth, "auth", "login", new { npsn = npsn, token = token }, handler); }
	/// <summary>
	/// Has no arguments, so the body is {} and only the protocol, category and action tell requests
	/// like this apart.
	/// </summary>
	public static int SendLogin(Func<Protocol, string, byte[], bool> handler) { return Send(Protocol.Login, "auth", "gamelogin", null, handler); }
	public static int SendAuthGameInfo(Func<Protocol, string, byte[], bool> handler) { return Send(Protocol.AuthGameInfo, "auth", "gameinfo", null, handler); }
	public static int SendAuthSync(Func<Protocol, string, byte[], bool> handler) { return Send(Protocol.AuthSync, "auth", "sync", null, handler); }
	/// <summary>
	/// Takes no handler parameter, so the reply goes to the default handler. teamId is sent under
	/// the key team and defaults to 0.
	/// </summary>
	public static int SendAuthSignup(string nickname, ulong npsn, string token, int teamId = 0) { return Send(Protocol.AuthSignup, "auth", "signup", new { nickname = nickname, team = teamId, npsn = npsn, token = token }); }
	/// <summary>
	/// A new NetworkHandlerEmpty is made for each call, and its HandleMessage receives the reply
	/// instead of the default handler.
	/// </summary>
	public static int SendAuthProfileImage(string url) { return Send(Protocol.AuthProfileImage, "auth", "profile_image", new { url = url }, new NetworkHandlerEmpty().HandleMessage); }
	/// <summary>
	/// The hero index and skin index go out under the keys heroIndex and skinIdx.
	/// </summary>
	public static int SendProfileMainHero(int heroIndex, int skinIdx) { return Send(Protocol.ProfileMainHero, "auth", "profile_main_hero", new { heroIndex = heroIndex, skinIdx = skinIdx }); }

	// Team
	public static int SendTeamUpdate(MatchTypes matchType, IList<int> heroIndexes, int formationTypeId = -1)
	{
		// A dictionary is used instead of an anonymous type because the hero keys and the optional
		// FormationTypeId are decided at run time; Json.NET writes it as one flat object.
		var team = new Dictionary<string, object>();
		// The match type is sent as its enum name, not its number.
		team["MatchType"] = matchType.ToString();
		// The default -1, or any negative id, leaves FormationTypeId out of the body entirely.
		if (formationTypeId >= 0)
		{
			team["FormationTypeId"] = formationTypeId;
		}
		// Heroes get 1-based keys in list order: [12, 7, 30] gives HeroIdx1 = 12, HeroIdx2 = 7 and
		// HeroIdx3 = 30. An empty list adds no hero keys, and a null list throws at Count.
		for (int i = 0; i < heroIndexes.Count; i++)
		{
			team["HeroIdx" + (i + 1)] = heroIndexes[i];
		}
		return Send(Protocol.TeamUpdate, "team", "update", team);
	}
	/// <summary>
	/// The position type goes out as its enum name string, matching how the team update sends
	/// MatchType.
	/// </summary>
	public static int SendTeamLevelUp(FormationBuffPositionType positionType) { return Send(Protocol.TeamLevelUp, "team", "level_up", new { positionType = positionType.ToString() }); }

	// League
	public static int SendLeague(int day, Func<Protocol, string, byte[], bool> handler = null) { return Send(Protocol.League, "auth", "leagueinfo", new { d = day }, handler); }
	/// <summary>
	/// The flag is sent as its integer value, unlike the enum names used by the team requests. The
	/// default is SummaryFlag.Both.
	/// </summary>
	public static int SendLeagueSetSummary(int day, int hour, int set, SummaryFlag flag = SummaryFlag.Both) { return Send(Protocol.LeagueSetSummary, "league", "set_summary", new { day = day, hour = hour, set = set, flag = (int)flag }); }
	public static int SendLeagueTeamInfo(int idAccount, int idNPC, bool detail) { return Send(Protocol.LeagueTeamInfo, "league", "team_info", new { idAccount = idAccount, idNPC = idNPC, detail = detail }); }
	public static int SendLeagueReplay(int day, int hour, int set, int round) { return Send(Protocol.LeagueReplay, "league", "replay", new { day = day, hour = hour, set = set, round = round }); }
	/// <summary>
	/// Unlike SendTeamUpdate, the -1 defaults are sent as values rather than left out.
	/// </summary>
	public static int SendLeagueSchedule(int teamNo, int day = -1, int hour = -1, int set = -1) { return Send(Protocol.LeagueSchedule, "league", "schedule", new { teamNo = teamNo, day = day, hour = hour, set = set }); }
	public static int SendLeagueCheckTeam(int teamNo) { return Send(Protocol.LeagueCheckTeam, "league", "check_team", new { teamNo = teamNo }); }
	public static int SendLeagueInfo() { return Send(Protocol.LeagueInfo, "league", "info", null); }
	/// <summary>
	/// All nine values go out as one flat object whose keys match the parameter names.
	/// </summary>
	public static int SendLeagueSetStrategy(int day, int hour, int set, int card1Code, int card1, int card2Code, int card2, int targetHeroId, int order) { return Send(Protocol.LeagueSetStrategy, "league", "set_strategy", new { day = day, hour = hour, set = set, card1Code = card1Code, card1 = card1, card2Code = card2Code, card2 = card2, targetHeroId = targetHeroId, order = order }); }
	/// <summary>
	/// The three lists go out as JSON arrays in the given order, and a null list becomes JSON null.
	/// </summary>
	public static int SendLeagueBonusInfo(List<int> days, List<int> hours, List<int> sets) { return Send(Protocol.LeagueBonusInfo, "league", "bonus_info", new { days = days, hours = hours, sets = sets }); }

	// PVE
	public static int SendPVEStageClear(int stage, float seconds, string strategyCards, string heroIndexes, string heroDamages, string summary) { return Send(Protocol.PVEStageClear, "pve", "stage_clear", new { stage = stage, seconds = seconds, strategyCards = strategyCards, heroIndexes = heroIndexes, heroDamages = heroDamages, summary = summary }); }
	/// <summary>
	/// The star count is sent together with the area id, exactly as passed.
	/// </summary>
	public static int SendPVEAreaReward(int areaId, int starCount) { return Send(Protocol.PVEAreaReward, "pve", "area_reward", new { areaId = areaId, starCount = starCount }); }
	public static int SendPVEIsPossibleStage(int stage) { return Send(Protocol.PVEIsPossibleStage, "pve", "is_possible_stage", new { stage = stage }); }
	public static int SendPVEResetStage(int stage) { return Send(Protocol.PVEResetStage, "pve", "reset_stage", new { stage = stage }); }
	/// <summary>
	/// seconds is an int here, while SendPVEStageClear sends a float.
	/// </summary>
	public static int SendPVEPauseStage(int stage, int seconds) { return Send(Protocol.PVEPauseStage, "pve", "pause_stage", new { stage = stage, seconds = seconds }); }

	// Equipment
	public static int SendEquipmentEnchant(int itemIndex, params int[] materials) { return Send(Protocol.EquipmentEnchant, "equipment", "enchant", new { itemIndex = itemIndex, materials = materials }); }
	public static int SendEquipmentElevation(int itemIndex) { return Send(Protocol.EquipmentElevation, "equipment", "elevation", new { itemIndex = itemIndex }); }
	/// <summary>
	/// Any IEnumerable is written as a JSON array, so one request covers every listed item and an
	/// empty sequence sends [].
	/// </summary>
	public static int SendEquipmentSell(IEnumerable<int> itemIndexes) { return Send(Protocol.EquipmentSell, "equipment", "sell", new { itemIndexes = itemIndexes }); }
	/// <summary>
	/// isLock is sent as a JSON boolean, so the same request both locks and unlocks.
	/// </summary>
	public static int SendEquipmentLock(int itemIndex, bool isLock) { return Send(Protocol.EquipmentLock, "equipment", "lock", new { itemIndex = itemIndex, isLock = isLock }); }

	// Hero, rune, skin
	public static int SendHeroExpUp(int heroIndex, string objectIds, string amounts) { return Send(Protocol.HeroExpUp, "hero", "exp_up", new { heroIdx = heroIndex, itemIdx = objectIds, count = amounts }); }
	/// <summary>
	/// The skill slot goes out as a plain int.
	/// </summary>
	public static int SendHeroSkillUp(int heroIndex, int skillSlot) { return Send(Protocol.HeroSkillUp, "hero", "skill_up", new { heroIndex = heroIndex, skillSlot = skillSlot }); }
	public static int SendHeroGradeUp(int heroIndex, int count) { return Send(Protocol.HeroGradeUp, "hero", "grade_up", new { heroIndex = heroIndex, count = count }); }
	public static int SendHeroConditionUp(int heroIndex, int objectId) { return Send(Protocol.HeroConditionUp, "hero", "condition_up", new { heroIndex = heroIndex, objectId = objectId }); }
	/// <summary>
	/// The item indexes become a JSON array next to the hero index.
	/// </summary>
	public static int SendHeroSetEquipment(int heroIndex, IEnumerable<int> itemIndexes) { return Send(Protocol.HeroSetEquipment, "hero", "set_equipment", new { heroIndex = heroIndex, itemIndexes = itemIndexes }); }
	public static int SendRunePieceList(int heroIndex) { return Send(Protocol.RunePieceList, "rune", "piece_list", new { heroIndex = heroIndex }); }
	public static int SendRuneAssemble(int heroIndex, int runePieceId, int slot) { return Send(Protocol.RuneAssemble, "rune", "assemble", new { heroIndex = heroIndex, runePieceId = runePieceId, slot = slot }); }
	public static int SendRuneChange(int runeIndex) { return Send(Protocol.RuneChange, "rune", "change", new { runeIndex = runeIndex }); }
	/// <summary>
	/// target is nested in the body in whatever shape the caller passes, serialized by Json.NET
	/// like the rest.
	/// </summary>
	public static int SendResearchRuneChange(int heroIndex, int runePieceId, object target) { return Send(Protocol.ResearchRuneChange, "research", "rune_change", new { heroIndex = heroIndex, runePieceId = runePieceId, target = target }); }
	public static int SendSkinList(int heroIndex) { return Send(Protocol.SkinList, "skin", "list", new { heroIndex = heroIndex }); }
	public static int SendSkinListAll() { return Send(Protocol.SkinListAll, "skin", "list_all", null); }
	public static int SendSkinBuy(int heroIndex, int skinId) { return Send(Protocol.SkinBuy, "skin", "buy", new { heroIndex = heroIndex, skinId = skinId }); }
	/// <summary>
	/// Sends hero, skin index and slot together as one flat object.
	/// </summary>
	public static int SendSkinEnchant(int heroIndex, int skinIdx, int slot) { return Send(Protocol.SkinEnchant, "skin", "enchant", new { heroIndex = heroIndex, skinIdx = skinIdx, slot = slot }); }
	public static int SendSkinSet(int heroIndex, int slot) { return Send(Protocol.SkinSet, "skin", "set", new { heroIndex = heroIndex, slot = slot }); }

	// Inventory, postbox, shop
	public static int SendCash_TicketList() { return Send(Protocol.InventoryList, "inventory", "list", null); }
	/// <summary>
	/// category and lastIdx are passed through unchanged.
	/// </summary>
	public static int SendPostboxList(int category, int lastIdx) { return Send(Protocol.PostboxList, "postbox", "list", new { category = category, lastIdx = lastIdx }); }
	/// <summary>
	/// Sends kind, object id and amount together with the mail index.
	/// </summary>
	public static int SendPostboxReceive(int mailIdx, int kind, int objectId, int amount) { return Send(Protocol.PostboxReceive, "postbox", "receive", new { mailIdx = mailIdx, kind = kind, objectId = objectId, amount = amount }); }
	public static int SendPostboxReceiveEnergy() { return Send(Protocol.PostboxReceiveEnergy, "postbox", "receive_energy", null); }
	public static int SendPostboxReceiveSocial() { return Send(Protocol.PostboxReceiveSocial, "postbox", "receive_social", null); }
	/// <summary>
	/// The shop id goes out under the key id.
	/// </summary>
	public static int SendShopBuy(int shopId) { return Send(Protocol.ShopBuy, "shop", "buy", new { id = shopId }); }
	/// <summary>
	/// The handler is optional here, and null selects the default.
	/// </summary>
	public static int SendShopPurchasingCondition(Func<Protocol, string, byte[], bool> handler = null) { return Send(Protocol.ShopPurchasingCondition, "shop", "purchasing_condition", null, handler); }
	/// <summary>
	/// marketId and stampToken are written as JSON string values.
	/// </summary>
	public static int SendShopBuyProduct(int productId, string marketId, string stampToken) { return Send(Protocol.ShopBuyProduct, "shop", "buy_product", new { productId = productId, marketId = marketId, stampToken = stampToken }); }

	// Friend
	public static int SendFriendList() { return Send(Protocol.FriendList, "friend", "list", null); }
	public static int SendFriendRequestList() { return Send(Protocol.FriendRequestList, "friend", "request_list", null); }
	public static int SendFriendReqReceiveList() { return Send(Protocol.FriendReqReceiveList, "friend", "receive_list", null); }
	/// <summary>
	/// The protocol name is used as it stands, and the action is recommend_list.
	/// </summary>
	public static int SendFriendRecommmendList() { return Send(Protocol.FriendRecommmendList, "friend", "recommend_list", null); }
	public static int SendFriendRequest(int accountNo) { return Send(Protocol.FriendRequest, "friend", "request", new { accountNo = accountNo }); }
	public static int SendFriendAccept(int accountNo) { return Send(Protocol.FriendAccept, "friend", "accept", new { accountNo = accountNo }); }
	public static int SendFriendFind(string nickname) { return Send(Protocol.FriendFind, "friend", "find", new { nickname = nickname }); }
	public static int SendFriendInfo(int accountNo) { return Send(Protocol.FriendInfo, "friend", "info", new { accountNo = accountNo }); }
	/// <summary>
	/// accountNos becomes a JSON array, so one request covers several friends.
	/// </summary>
	public static int SendFriendSendSocial(IEnumerable<int> accountNos) { return Send(Protocol.FriendSendSocial, "friend", "send_social", new { accountNos = accountNos }); }
	public static int SendFriendRemove(int accountNo) { return Send(Protocol.FriendRemove, "friend", "remove", new { accountNo = accountNo }); }
	public static int SendFriendTeamInfo(int accountNo) { return Send(Protocol.FriendTeamInfo, "friend", "team_info", new { accountNo = accountNo }); }
	/// <summary>
	/// seconds is a float, and summary is written as a JSON string value.
	/// </summary>
	public static int SendFriendMissionBattle(int accountNo, float seconds, string summary) { return Send(Protocol.FriendMissionBattle, "friend", "mission_battle", new { accountNo = accountNo, seconds = seconds, summary = summary }); }

	// Raid
	public static int SendRaidList(Func<Protocol, string, byte[], bool> handler = null) { return Send(Protocol.RaidList, "raid", "list", null, handler); }
	public static int SendRaidInfo(int raidNo) { return Send(Protocol.RaidInfo, "raid", "info", new { raidNo = raidNo }); }
	public static int SendRaidStatus(int raidNo) { return Send(Protocol.RaidStatus, "raid", "status", new { raidNo = raidNo }); }
	/// <summary>
	/// Uses Protocol.RaidBattle with action battle. damage is a long, so totals beyond the int
	/// range keep their value.
	/// </summary>
	public static int SendRaidResult(int raidNo, long damage, string summary) { return Send(Protocol.RaidBattle, "raid", "battle", new { raidNo = raidNo, damage = damage, summary = summary }); }
	/// <summary>
	/// rewardState is sent as a plain int.
	/// </summary>
	public static int SendRaidReward(int raidNo, int rewardState) { return Send(Protocol.RaidReward, "raid", "reward", new { raidNo = raidNo, rewardState = rewardState }); }

	// Stat
	public static int SendStatLeague() { return Send(Protocol.StatLeague, "stat", "league", null); }
	public static int SendStatHero() { return Send(Protocol.StatHero, "stat", "hero", null); }
	public static int SendStatHeroDetail(int heroIndex) { return Send(Protocol.StatHeroDetail, "stat", "hero_detail", new { heroIndex = heroIndex }); }
	public static int SendStatTeam() { return Send(Protocol.StatTeam, "stat", "team", null); }
	public static int SendStatSeason() { return Send(Protocol.StatSeason, "stat", "season", null); }
	/// <summary>
	/// type is sent as an int here, while SendStatLeagueCategory sends a string type.
	/// </summary>
	public static int SendStatLeagueTopReward(int type) { return Send(Protocol.StatLeagueTopReward, "stat", "league_top_reward", new { type = type }); }
	/// <summary>
	/// Sends the category string and the count.
	/// </summary>
	public static int SendStatLeagueCategory(string type, int count) { return Send(Protocol.StatLeagueCategory, "stat", "league_category", new { type = type, count = count }); }

	// Mission, event
	public static int SendMissionList(Func<Protocol, string, byte[], bool> handler = null) { return Send(Protocol.MissionList, "mission", "list", null, handler); }
	public static int SendMissionReward(int missionId) { return Send(Protocol.MissionReward, "mission", "reward", new { missionId = missionId }); }
	/// <summary>
	/// Sends the mission id together with the hero index.
	/// </summary>
	public static int SendMissionHeroReward(int missionId, int heroIndex) { return Send(Protocol.MissionHeroReward, "mission", "hero_reward", new { missionId = missionId, heroIndex = heroIndex }); }
	public static int SendMissionGrowPackageReward(int missionId) { return Send(Protocol.MissionGrowPackageReward, "mission", "grow_package_reward", new { missionId = missionId }); }
	public static int SendEventDailyAttendanceReward(int day) { return Send(Protocol.EventDailyAttendanceReward, "event", "daily_attendance_reward", new { day = day }); }
	/// <summary>
	/// The coupon code goes out as a JSON string value.
	/// </summary>
	public static int SendEventCoupon(string code) { return Send(Protocol.EventCoupon, "event", "coupon", new { code = code }); }
	/// <summary>
	/// Uses the category attendevent, which is separate from the event category of the attendance
	/// reward, and sends the body {}.
	/// </summary>
	public static int SendAttendEvent_Attend() { return Send(Protocol.AttendEvent_Attend, "attendevent", "attend", null); }

	// Conquest
	public static int SendConquestList() { return Send(Protocol.ConquestList, "conquest", "list", null); }
	public static int SendConquestFriendList() { return Send(Protocol.ConquestFriendList, "conquest", "friend_list", null); }
	/// <summary>
	/// Hero indexes and friends are sent as two separate JSON arrays.
	/// </summary>
	public static int SendConquestSend(int conquestIdx, List<int> heroIndexes, List<int> friends) { return Send(Protocol.ConquestSend, "conquest", "send", new { conquestIdx = conquestIdx, heroIndexes = heroIndexes, friends = friends }); }
	public static int SendConquestReward(int conquestIdx) { return Send(Protocol.ConquestReward, "conquest", "reward", new { conquestIdx = conquestIdx }); }
	public static int SendConquestRewardAll() { return Send(Protocol.ConquestRewardAll, "conquest", "reward_all", null); }
	/// <summary>
	/// byCash is sent as a JSON boolean.
	/// </summary>
	public static int SendConquestDone(int conquestIdx, bool byCash) { return Send(Protocol.ConquestDone, "conquest", "done", new { conquestIdx = conquestIdx, byCash = byCash }); }

	// Arena
	public static int SendArenaTeam() { return Send(Protocol.ArenaTeam, "arena", "team", null); }
	/// <summary>
	/// Each team is a string and is written as a JSON string value, not as a nested object.
	/// </summary>
	public static int SendArenaSetTeam(string team1, string team2, string team3) { return Send(Protocol.ArenaSetTeam, "arena", "set_team", new { team1 = team1, team2 = team2, team3 = team3 }); }
	public static int SendArenaRankingList() { return Send(Protocol.ArenaRankingList, "arena", "ranking_list", null); }
	public static int SendArenaRankingFriendList() { return Send(Protocol.ArenaRankingFriendList, "arena", "ranking_friend_list", null); }
	public static int SendArenaRankingInfo(int accountNo) { return Send(Protocol.ArenaRankingInfo, "arena", "ranking_info", new { accountNo = accountNo }); }
	/// <summary>
	/// The account numbers become a JSON array.
	/// </summary>
	public static int SendArenaRankingMore(List<int> accountNos) { return Send(Protocol.ArenaRankingMore, "arena", "ranking_more", new { accountNos = accountNos }); }
	public static int SendArenaRecommend() { return Send(Protocol.ArenaRecommend, "arena", "recommend", null); }
	public static int SendArenaHistory() { return Send(Protocol.ArenaHistory, "arena", "history", null); }
	/// <summary>
	/// Sends the opponent, both ranks and all three team strings, each exactly as passed.
	/// </summary>
	public static int SendArenaBattle(int opponentAccountNo, int stance, int opponentRank, int myRank, string team1, string team2, string team3) { return Send(Protocol.ArenaBattle, "arena", "battle", new { opponentAccountNo = opponentAccountNo, stance = stance, opponentRank = opponentRank, myRank = myRank, team1 = team1, team2 = team2, team3 = team3 }); }
	/// <summary>
	/// Sends the account number, battle time and set number exactly as passed.
	/// </summary>
	public static int SendArenaReplay(int accountNo, int battleTime, int setNo) { return Send(Protocol.ArenaReplay, "arena", "replay", new { accountNo = accountNo, battleTime = battleTime, setNo = setNo }); }

	// Tutorial, hero board, research
	public static int SendTutorialUpdate(int tutorialId) { return Send(Protocol.TutorialUpdate, "tutorial", "update", new { id = tutorialId }); }
	/// <summary>
	/// The tutorial id goes out under the key id, as in SendTutorialUpdate.
	/// </summary>
	public static int SendTutorialStartItem(int tutorialId) { return Send(Protocol.TutorialStartItem, "tutorial", "start_item", new { id = tutorialId }); }
	public static int SendHeroBoardList(int heroId, int lastIdx) { return Send(Protocol.HeroBoardList, "heroboard", "list", new { heroId = heroId, lastIdx = lastIdx }); }
	/// <summary>
	/// The post text is written as a JSON string value.
	/// </summary>
	public static int SendHeroBoardWrite(int heroId, string text) { return Send(Protocol.HeroBoardWrite, "heroboard", "write", new { heroId = heroId, text = text }); }
	public static int SendHeroBoardDelete(int threadIdx) { return Send(Protocol.HeroBoardDelete, "heroboard", "delete", new { threadIdx = threadIdx }); }
	public static int SendHeroBoardLike(int threadIdx) { return Send(Protocol.HeroBoardLike, "heroboard", "like", new { threadIdx = threadIdx }); }
	/// <summary>
	/// type is sent as a free string.
	/// </summary>
	public static int SendResearchLevelup(string type) { return Send(Protocol.ResearchLevelup, "research", "levelup", new { type = type }); }
	public static int SendResearchReset() { return Send(Protocol.ResearchReset, "research", "reset", null); }
	public static int SendResearchEnergyReward() { return Send(Protocol.ResearchEnergyReward, "research", "energy_reward", null); }

	// Tournament
	public static int SendTournamentRivalGet() { return Send(Protocol.TournamentSchedule, "tournament", "schedule", null); }
	/// <summary>
	/// Has no arguments, so the body is {}.
	/// </summary>
	public static int SendTournamentScheduleDetail() { return Send(Protocol.TournamentScheduleDetail, "tournament", "schedule_detail", null); }
	/// <summary>
	/// The banned hero ids become a JSON array.
	/// </summary>
	public static int SendTournamentBan(int tournamentNo, List<int> heroIds) { return Send(Protocol.TournamentBan, "tournament", "ban", new { tournamentNo = tournamentNo, heroIds = heroIds }); }
	public static int SendTournamentTeamDetail() { return Send(Protocol.TournamentTeamDetail, "tournament", "team_detail", null); }
	public static int SendTournamentTeamStat(int playerIdx) { return Send(Protocol.TournamentTeamStat, "tournament", "team_stat", new { playerIdx = playerIdx }); }
	public static int SendTournamentHeroList() { return Send(Protocol.TournamentHeroList, "tournament", "hero_list", null); }
	public static int SendTournamentReward(int tournamentNo, int matchNo) { return Send(Protocol.TournamentReward, "tournament", "reward", new { tournamentNo = tournamentNo, matchNo = matchNo }); }
	/// <summary>
	/// Sends both bets together with the tournament number.
	/// </summary>
	public static int SendTournamentBetting(int tournamentNo, int bet1, int bet2) { return Send(Protocol.TournamentBetting, "tournament", "betting", new { tournamentNo = tournamentNo, bet1 = bet1, bet2 = bet2 }); }
	public static int SendTournamentBetList(int tournamentNo) { return Send(Protocol.TournamentBetList, "tournament", "bet_list", new { tournamentNo = tournamentNo }); }
	/// <summary>
	/// Uses the same card and target fields as SendLeagueSetStrategy, but without day, hour and
	/// set.
	/// </summary>
	public static int SendTournamentSetStrategy(int card1Code, int card1, int card2Code, int card2, int targetHeroId, int order) { return Send(Protocol.TournamentSetStrategy, "tournament", "set_strategy", new { card1Code = card1Code, card1 = card1, card2Code = card2Code, card2 = card2, targetHeroId = targetHeroId, order = order }); }
	public static int SendTournamentSummary(int matchId) { return Send(Protocol.TournamentSummary, "tournament", "summary", new { matchId = matchId }); }

	// Specter chase, cheat
	public static int SendSpecterChaseList() { return Send(Protocol.SpecterChaseList, "specterchase", "list", null); }
	public static int SendSpecterChaseReset() { return Send(Protocol.SpecterChaseReset, "specterchase", "reset", null); }
	public static int SendSpecterChaseClear(int stage, List<int> heroIndexes, string summary) { return Send(Protocol.SpecterChaseClear, "specterchase", "clear", new { stage = stage, heroIndexes = heroIndexes, summary = summary }); }
	public static int SendSpecterChaseReward(int stage) { return Send(Protocol.SpecterChaseReward, "specterchase", "reward", new { stage = stage }); }
	/// <summary>
	/// setting is nested in the body in whatever shape the caller passes.
	/// </summary>
	public static int SendSpecterChaseRebirth(int stage, object setting) { return Send(Protocol.SpecterChaseRebirth, "specterchase", "rebirth", new { stage = stage, setting = setting }); }
	public static int SendSpecterChaseRebirthCancel() { return Send(Protocol.SpecterChaseRebirthCancel, "specterchase", "rebirth_cancel", null); }
	/// <summary>
	/// The command string goes out inside the body exactly as passed.
	/// </summary>
	public static int SendCheat(string command) { return Send(Protocol.Cheat, "cheat", "command", new { command = command }); }

	// Shop gacha, collection, mission quest
	/// <summary>
	/// A random draw from shop product shopId; the tutorial's first draw sends tutorial = true.
	/// </summary>
	public static int SendShopGacha(int shopId, bool tutorial = false) { return Send(Protocol.ShopGacha, "shop", "gacha", new { id = shopId, tutorial = tutorial }); }
	/// <summary>
	/// A call with a single int binds to this overload and not the shopId one, because C# prefers
	/// the candidate that needs no default argument. This overload sends the key gachaId instead of
	/// id and tutorial.
	/// </summary>
	public static int SendShopGacha(int gachaId) { return Send(Protocol.ShopGacha, "shop", "gacha", new { gachaId = gachaId }); }
	/// <summary>
	/// Has no arguments, so the body is {}.
	/// </summary>
	public static int SendCollectionInfo() { return Send(Protocol.CollectionInfo, "collection", "info", null); }
	/// <summary>
	/// Uses the mission category with action quest_reward, separate from the plain reward action.
	/// </summary>
	public static int SendMissionQuestReward(int missionId) { return Send(Protocol.MissionQuestReward, "mission", "quest_reward", new { missionId = missionId }); }

	// Shop: shop, gacha, purchases, postbox, missions, attendance, events, coupon
	public static int SendEventDailyAttendanceList() { return Send(Protocol.EventDailyAttendanceList, "event", "daily_attendance_list", null); }

	// League: joining, the season's rewards
	public static int SendLeagueStartJoin() { return Send(Protocol.LeagueStartJoin, "league", "start_join", null); }
}
