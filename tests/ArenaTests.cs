using System;
using Newtonsoft.Json.Linq;
using Xunit;

// The Arena part's jobs run as a user runs them (the player with piped commands, LoginTests.Run): friends, the friend battle,
// the arena, raids and the specter chase, on account_friends.json (a friend, Vanguard, and a request from Arcane).
[Collection("player")]
public class ArenaTests
{
	private static string Run(params string[] commands)
	{
		return RunOn("account_friends.json", commands);
	}

	private static string RunOn(string account, params string[] commands)
	{
		return LoginTests.InLobby(account, commands);
	}

	[Fact]
	public void FriendsGetSocialPointsOnceADayAcceptAndAskAndAMissingNameIsSaidSo()
	{
		string output = Run("tap BottomMenu/Button_Friend", "wait 2", "tap Friend_1700003600_2001/SendSocialButton", "screen",
			"tap MsgPopupPanel/Button_Confirm", "tap Tabs/Tab_FriendRequest", "wait 1", "screen",
			"tap ReceivedRoot/ButtonAccept", "wait 1", "tap Tabs/FriendRequestTab_Recommend", "wait 1", "screen",
			"tap RecommendRoot/ButtonRequest", "wait 1", "tap Tabs/FriendRequestTab_Send", "wait 1", "screen",
			"tap Tabs/FriendRequestTab_Recommend", "type FindNameInput Nobody", "wait 1", "screen",
			"tap MsgPopupPanel/Button_Confirm", "tap Tabs/Tab_FriendList", "wait 2", "screen", "tap ButtonSort", "screen",
			"tap Friend_1700003600_2001/RemoveButton", "screen", "tap MsgPopupPanel/Button_Ok", "wait 2", "screen");

		// social points go to Vanguard (10 come back to the sender); its send button gives way to the time until tomorrow
		string sent = LoginTests.Screen(output, 1);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"Social points sent to 1 friend(s).\"", sent);
		Assert.Contains("CurrencyDisplay(Clone)/AmountLabel: label \"10\"", sent);
		Assert.DoesNotContain("Friend_1700003600_2001/SendSocialButton", sent);
		Assert.Matches("Friend_1700003600_2001/SendSocialLeftTime: label \"[^\"]+ left\"", sent);
		// Arcane's request is accepted; Hunters, the one left, is recommended, asked and then listed as asked
		Assert.Contains("Friend_1700007200_2002/PlayerName: label \"Arcane\"", LoginTests.Screen(output, 2));
		string recommended = LoginTests.Screen(output, 3);
		Assert.Contains("Friend_1700010800_2003/PlayerName: label \"Hunters\"", recommended);
		Assert.DoesNotContain("Arcane", recommended);
		Assert.Contains("FriendRequestPanel/FriendCount: label \"Sent 1/20\"", LoginTests.Screen(output, 4));
		// a name that no player has
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"The item you asked for does not exist.\"", LoginTests.Screen(output, 5));
		string friends = LoginTests.Screen(output, 6);
		Assert.Contains("Friend_1700007200_2002/PlayerName: label \"Arcane\"", friends);
		Assert.Contains("FriendListPanel/FriendCount: label \"Friends 2/30\"", friends);
		// the sort button turns the list's name order
		string sorted = LoginTests.Screen(output, 7);
		Assert.True(friends.IndexOf("Friend_1700007200_2002") < friends.IndexOf("Friend_1700003600_2001"));
		Assert.True(sorted.IndexOf("Friend_1700003600_2001") < sorted.IndexOf("Friend_1700007200_2002"));
		// Vanguard is removed once the player confirms (FriendRemove)
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"Remove Vanguard from your friends?\"", LoginTests.Screen(output, 8));
		string removed = LoginTests.Screen(output, 9);
		Assert.Contains("FriendListPanel/FriendCount: label \"Friends 1/30\"", removed);
		Assert.DoesNotContain("Vanguard", removed);
	}

	[Fact]
	public void AFriendBattleIsPlayedAgainstTheFriendsTeamAndReopensItsProfile()
	{
		string output = Run("tap BottomMenu/Button_Friend", "wait 2", "tap Friend_1700003600_2001/InfoButton", "wait 2", "screen",
			"tap FriendInfoPopup/ButtonFriendBattle", "wait 70", "screen", "tap SceneEndingUIRoot/TouchUI", "wait 15", "screen");

		string profile = LoginTests.Screen(output, 1);
		Assert.Contains("FriendInfoPopup/LabelNickname: label \"Vanguard\"", profile);
		Assert.Contains("FriendInfoPopup/LabelBattlepower: label \"2,660\"", profile);
		// the battle library plays the match against Vanguard's five heroes to its end, which waits for a touch
		string battle = LoginTests.Screen(output, 2);
		Assert.StartsWith("SceneBattleFriend", battle);
		Assert.Contains("EnemyTeamNameLabel: label \"Vanguard\"", battle);
		Assert.Contains("SceneEndingUIRoot/TouchUI: button", battle);
		// the result goes to the server, the lobby comes back with the friend popup and the friend's profile
		string back = LoginTests.Screen(output, 3);
		Assert.StartsWith("SceneMain", back);
		Assert.Contains("Panel_Friend/FriendListPanel/FriendCount: label \"Friends 1/30\"", back);
		Assert.Contains("FriendInfoPopup/LabelNickname: label \"Vanguard\"", back);
	}

	[Fact]
	public void AnArenaBattleOfThreeSetsIsPlayedSetBySetAndItsResultShownBackInTheArena()
	{
		string[] set = { "wait 100", "tap SceneEndingUIRoot/TouchUI", "wait 15", "screen" };
		string output = Run(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(new[] { "tap Menus/Arena", "wait 5", "screen",
			"tap Match/RefreshButton", "wait 2", "tap Opponents/TabRank", "wait 2", "tap Rank/Grid/ArenaOpponentElement(Clone)/InfoButton", "wait 2", "screen",
			"tap Opponents/TabFriend", "wait 2", "screen", "tap Opponents/TabMatch", "wait 2",
			"tap Grid/ArenaOpponentElement(Clone)/FightButton", "wait 2", "tap CombatSetup_Arena/NextTeamButton", "tap CombatSetup_Arena/NextTeamButton",
			"tap CombatSetup_Arena/StartCombatButton", "wait 10", "screen", "tap CameraZoomButton" }, System.Linq.Enumerable.Concat(set, System.Linq.Enumerable.Concat(new[] { "tap ArenaStageResult/ButtonNext" },
			System.Linq.Enumerable.Concat(set, System.Linq.Enumerable.Concat(new[] { "tap ArenaStageResult/ButtonNext" }, System.Linq.Enumerable.Concat(set,
			new[] { "tap ArenaStageResult/ButtonFinish", "wait 5", "screen", "tap Grid/ArenaOpponentElement(Clone)/FightButton", "screen", "tap MsgPopupPanel/Button_Confirm", "tap HistoryButton", "wait 2", "screen", "tap RewardButton", "wait 2", "screen" }))))))));

		// the arena: my rank among the other players by arena points, my three teams, the opponents (the best first), 5 tickets
		string arena = LoginTests.Screen(output, 1);
		Assert.Contains("MyArenaInfo/Rank: label \"Rank 4\"", arena);
		Assert.Contains("MyArenaInfo/Team3/TeamName: label \"Team 3\"", arena);
		Assert.Contains("Grid/ArenaOpponentElement(Clone)/Name: label \"Hunters\"", arena);
		Assert.Contains("Opponents/Match/LeftMatchCount: label \"5 / 5\"", arena);
		// the opponents to fight are asked for again (ArenaRecommend) before the cool-down of a battle
		Assert.Contains("150006 arena/", output);
		// the ranking of every player (the top one's teams), and of my friends only
		string ranking = LoginTests.Screen(output, 2);
		Assert.Contains("Rank/Grid/ArenaOpponentElement(Clone)/Name: label \"Tester\"", ranking);
		Assert.Contains("ArenaOpponentInfoPopup/TeamUI/Name: label \"Hunters\"", ranking);
		Assert.Contains("ArenaOpponentInfoPopup/TeamUI/Rank: label \"Rank 1\"", ranking);
		string friends = LoginTests.Screen(output, 3);
		Assert.Contains("Friend/Grid/ArenaOpponentElement(Clone)/Name: label \"Vanguard\"", friends);
		Assert.DoesNotContain("Friend/Grid/ArenaOpponentElement(Clone)/Name: label \"Hunters\"", friends);
		// in the battle the camera's zoom button shows (a tap swaps it for the zoom-off one where the direction has a second profile)
		Assert.Contains("CameraZoomButton: button", LoginTests.Screen(output, 4));
		// the server plays the sets with the battle library; each set is replayed from its match setting and its result shown
		Assert.Contains("ArenaStageResult/SetCount: label \"1 SET\"", LoginTests.Screen(output, 5));
		Assert.Contains("ArenaStageResult/LeftVictoryCount: label \"1\"", LoginTests.Screen(output, 5));
		Assert.Contains("ArenaStageResult/SetCount: label \"2 SET\"", LoginTests.Screen(output, 6));
		string last = LoginTests.Screen(output, 7);
		Assert.Contains("ArenaStageResult/SetCount: label \"3 SET\"", last);
		Assert.Contains("ArenaStageResult/RightVictoryCount: label \"2\"", last);
		Assert.Contains("ArenaStageResult/ButtonFinish: button", last);
		// back in the arena: the battle's result; a new battle waits for the cool-down
		string back = LoginTests.Screen(output, 8);
		Assert.StartsWith("SceneArena", back);
		Assert.Contains("ArenaBattleMatchResultPopup/ResultText: label \"1 won 2 lost\"", back);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"You can fight again after the cool-down.\"", LoginTests.Screen(output, 9));
		// the history lists the battle
		string history = LoginTests.Screen(output, 10);
		Assert.Contains("HistoryGrid/HistoryUnitPrefab(Clone)/Name: label \"Hunters\"", history);
		Assert.Matches("HistoryGrid/HistoryUnitPrefab\\(Clone\\)/BattleTimeText: label \"\\([^)]+\\) ago\"", history);
		// the weekly rewards by arena rank (ArenaWeeklyRewardCSV)
		string rewards = LoginTests.Screen(output, 11);
		Assert.Contains("ArenaRankRewardPopup/InfoText: label \"Weekly rewards by arena rank\"", rewards);
		Assert.Contains("RewardListGrid/RewardUnitPrefab(Clone)/RewardCount: label \"300\"", rewards);
	}

	[Fact]
	public void AnArenaTicketIsBoughtForBluestonesWhenNoneIsLeft()
	{
		// account_arena.json: account_friends.json with no arena ticket; a fight opens the refill, bought through ShopBuy
		string output = RunOn("account_arena.json", "tap Menus/Arena", "wait 5",
			"tap Grid/ArenaOpponentElement(Clone)/FightButton", "wait 1", "screen", "tap ShopBuyPopupCash/PurchaseButton", "wait 2", "screen",
			"tap Grid/ArenaOpponentElement(Clone)/FightButton", "wait 2", "screen", "tap CombatSetup_Arena/ButtonBack", "screen",
			"tap Grid/ArenaOpponentElement(Clone)/FightButton", "wait 2", "tap CombatSetup_Arena/ButtonTeamManage", "wait 2", "tap TeamHeroList/ButtonSortClass", "wait 1", "screen");

		Assert.Contains("Opponents/Match/LeftMatchCount: label \"0 / 5\"", LoginTests.Screen(output, 1));
		Assert.Contains("ShopBuyPopupCash/ContentName: label \"1 arena ticket(s)\"", LoginTests.Screen(output, 1));
		Assert.Contains("ShopBuyPopupCash/PriceValue: label \"20\"", LoginTests.Screen(output, 1));
		Assert.Contains("Opponents/Match/LeftMatchCount: label \"1 / 5\"", LoginTests.Screen(output, 2));
		Assert.Contains("Panel_AccountResource(Clone)/cash: label \"2,480\"", LoginTests.Screen(output, 2));
		// the ticket starts a fight: its set-up reads the formation buffs of the account's team of the other modes (NONE)
		Assert.Contains("CombatSetup_Arena/EnemyTeam/Name: label \"Hunters\"", LoginTests.Screen(output, 3));
		Assert.Contains("CombatSetup_Arena/EnemyTeam/Power: label \"3,773\"", LoginTests.Screen(output, 3));
		// its battle ground: the opponent's first team in its row of five
		Assert.Contains("AnalysisBattleGround/Formation/Enemy/None/Slot2/HeroThumbRoundPrefab(Clone)/Frame: sprite", LoginTests.Screen(output, 3));
		// its back closes it and leaves the opponents on screen
		Assert.DoesNotContain("CombatSetup_Arena/", LoginTests.Screen(output, 4));
		Assert.Contains("Grid/ArenaOpponentElement(Clone)/FightButton: button", LoginTests.Screen(output, 4));
		// its team button opens the arena team popup, whose class button steps the list's filter to its first class: Tor, a tanker, leaves it
		string popup = LoginTests.Screen(output, 5);
		Assert.Contains("ArenaTeamManagePopup/TeamHeroList/ButtonSortClassTextActivated: label \"\"", popup);
		Assert.DoesNotContain("TeamHeroList/HeroListGrid/15", popup);
	}

	[Fact]
	public void TheArenaShopSellsForMedalsAndShowsAHeroTooDearInsteadOfSellingIt()
	{
		string output = Run("tap Menus/Arena", "wait 5", "tap ShopButton", "wait 2", "screen", "tap Common_16", "wait 1",
			"tap ShopBuyPopup/PurchaseButton", "wait 3", "screen", "tap MsgPopupPanel/Button_Confirm", "tap Tabs/Tab_Hero", "wait 1",
			"tap Hero_False_0_17", "wait 2", "screen");

		// the arena's rows of ShopCSV (ShopType 2): 20000 gold for 300 of the account's 500 medals, bought through ShopBuy
		Assert.Contains("ArenaShopPopup/CurrentMedalCount: label \"500\"", LoginTests.Screen(output, 1));
		Assert.Contains("ArenaShopPopup/Grid/Common_16/PriceValue: label \"300\"", LoginTests.Screen(output, 1));
		Assert.Contains("ArenaShopPopup/Grid/Common_16/RestrictionUI/NoRestriction/Label: label \"Any account can buy this.\"", LoginTests.Screen(output, 1));
		string bought = LoginTests.Screen(output, 2);
		Assert.Contains("ArenaShopPopup/CurrentMedalCount: label \"200\"", bought);
		Assert.Contains("Panel_AccountResource(Clone)/gold: label \"140,000\"", bought);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"You got it!\"", bought);
		// Brann costs 2000 medals: no buy popup, the hero's info instead
		string dear = LoginTests.Screen(output, 3);
		Assert.Contains("ArenaShopPopup/Grid/Hero_False_0_17/PriceValue: label \"2,000\"", dear);
		Assert.Contains("CollectionHeroInfoPopup/ButtonBack: button", dear);
		Assert.DoesNotContain("ShopBuyPopup/PurchaseButton", dear);
	}

	[Fact]
	public void TwoArenaTeamsSwapAHeroByADragThatTheServerKeeps()
	{
		string output = Run("tap Menus/Arena", "wait 5", "tap SetTeamButton", "wait 2",
			"drag ArenaTeamManagePopup/Team1/Pos1/HeroThumbPrefab(Clone) ArenaTeamManagePopup/Team2/Pos1/HeroThumbPrefab(Clone)", "wait 2", "screen");

		// the level 10 hero of team 1 and the level 5 one of team 2 change places (ArenaSetTeam), in the popup and the arena
		string teams = LoginTests.Screen(output, 1);
		Assert.Contains("ArenaTeamManagePopup/Team1/Pos1/HeroThumbPrefab(Clone)/levelLabel: label \"Lv.5\"", teams);
		Assert.Contains("ArenaTeamManagePopup/Team2/Pos1/HeroThumbPrefab(Clone)/levelLabel: label \"Lv.10\"", teams);
		Assert.Contains("MyArenaInfo/Team1/Pos1/HeroThumbPrefab(Clone)/levelLabel: label \"Lv.5\"", teams);
		Assert.Contains("150001 arena/set_team -> S=0", output);
		// the team's thumbs get their drag before their hero; the drag item takes the hero when it is set, so the drag starts cleanly
		Assert.DoesNotContain("OnDragDropStart", LoginTests.Errors);
	}

	[Fact]
	public void AHeroFromTheListOfAllHeroesGoesIntoAnArenaTeamByADrag()
	{
		// account_arena.json: a fifth hero (15, level 7) in no team; dragged onto team 1's level 10 hero, they change places
		string output = RunOn("account_arena.json", "tap Menus/Arena", "wait 5",
			"tap SetTeamButton", "wait 2", "screen", "drag TeamHeroList/HeroListGrid/15 ArenaTeamManagePopup/Team1/Pos1/HeroThumbPrefab(Clone)", "wait 3", "screen");

		string list = LoginTests.Screen(output, 1);
		Assert.Contains("ArenaTeamManagePopup/TeamHeroList/HeroListGrid/15/levelLabel: label \"Lv.7\"", list);
		Assert.DoesNotContain("HeroListGrid/11/", list);
		Assert.DoesNotContain("MsgPopupPanel", list);
		string after = LoginTests.Screen(output, 2);
		Assert.Contains("ArenaTeamManagePopup/TeamHeroList/HeroListGrid/11/levelLabel: label \"Lv.10\"", after);
		Assert.DoesNotContain("HeroListGrid/15/", after);
		Assert.Contains("ArenaTeamManagePopup/Team1/Pos1/HeroThumbPrefab(Clone)/levelLabel: label \"Lv.7\"", after);
		Assert.Contains("MyArenaInfo/Team1/Pos1/HeroThumbPrefab(Clone)/levelLabel: label \"Lv.7\"", after);
		Assert.Contains("150001 arena/set_team -> S=0", output);
	}

	[Fact]
	public void ARaidBattleRecordsItsDamageOnTheRaidAndItsRankingAndItsRewardsAreTakenOnce()
	{
		string output = Run("tap Menus/Raid", "wait 5", "screen", "tap raidListPanel/Group2", "wait 3", "screen",
			"tap RankingUI/UpturnHeroButton", "tap RankingUI/ButtonRankingRewards", "tap CurrentRaidBattle/RankRewardButton", "wait 2", "screen", "tap MsgPopupPanel/Button_Confirm",
			"tap CurrentRaidBattle/TeamCompareButton", "wait 2", "tap CombatSetup_Raid/StartCombatButton", "wait 10", "screen",
			"wait 100", "screen", "tap RaidCombatResult/ButtonGoRaid", "wait 5", "tap raidListPanel/Group2", "wait 3", "screen",
			"tap CurrentRaidBattle/ClearRewardButton", "wait 3", "tap CurrentRaidBattle/RankRewardButton", "wait 3",
			"tap CurrentRaidBattle/ClearRewardButton", "wait 3", "screen", "tap MsgPopupPanel/Button_Confirm", "tap Btn_Back", "wait 2",
			"tap raidListPanel/Group1", "wait 3", "tap CurrentRaidBattle/TeamCompareButton", "wait 2", "tap CombatSetup_Raid/ButtonCompare", "screen",
			"tap CombatSetup_Raid/ComparePopup/ButtonClose", "screen", "tap CombatSetup_Raid/ButtonBack", "screen", "tap Btn_Back", "wait 2", "tap Btn_Back", "wait 5", "scene");

		// the raids of the account (two groups), the second one's boss and its ranking: the other players and the account, no damage yet
		Assert.Contains("raidListPanel/Group1/SummonInfo: label \"Dragon raid\"", LoginTests.Screen(output, 1));
		string detail = LoginTests.Screen(output, 2);
		Assert.Contains("CurrentRaidBattle/HPLabel: label \"1,000\"", detail);
		Assert.Contains("CurrentRaidBattle/BattleCountLabel: label \"Battles left: 3/3\"", detail);
		Assert.Contains("RankingUI/MyRank: label \"4\"", detail);
		// the season's upturn hero (the login's UpturnHeroList) in its popup; no ranking reward before a battle
		string refused = LoginTests.Screen(output, 3);
		Assert.Contains("RankingUI/UpturnPopup/HeroName: label \"Mira (Default)\"", refused);
		Assert.Contains("RankingUI/UpturnPopup/UpturnRatio: label \"1.5\"", refused);
		// the ranking rewards by share of the damage (RaidRewardCSV's rate rows)
		Assert.Contains("raidRankRewardInfoPanel/RewardGrid/0.5/RangeLabel: label \"Damage share 50 % to 100 %\"", refused);
		Assert.Contains("raidRankRewardInfoPanel/RewardGrid/item_2_1_6000/Count: label \"6000\"", refused);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"Fight in this raid first to earn its ranking reward.\"", refused);
		// the set-up starts the battle (the server says the raid is on), the battle library plays it to its result
		string fight = LoginTests.Screen(output, 4);
		Assert.StartsWith("SceneBattleRaid", fight);
		// in the fight, the boss's bar and the damage label follow the hits that the battle's frames tell the view
		Assert.Contains("UI_RaidBossHP: slider 0.", fight);
		Assert.Matches("UI_RaidBossTotalDamage: label \"[1-9][0-9]*\"", fight);
		Assert.Matches("RaidCombatResult/ThisCombatDamage: label \"\\+ [1-9][0-9,]*\"", LoginTests.Screen(output, 5));
		// back in the raids: the damage is on the raid (the boss fell), the account first in the ranking
		string after = LoginTests.Screen(output, 6);
		Assert.Contains("CurrentRaidBattle/HPLabel: label \"0\"", after);
		Assert.Contains("RankingUI/MyRank: label \"1\"", after);
		Assert.Contains("RankingUI/MyDamage: label \"1,000\"", after);
		// the fallen boss's reward and the ranking reward are given; the boss's reward a second time is refused
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"This reward was already received.\"", LoginTests.Screen(output, 7));
		// the other raid's set-up: its compare shows both teams' comparison and its close hides it; its back leaves the raid on screen
		Assert.Contains("CombatSetup_Raid/ComparePopup/EnemyTeamCondition: sprite", LoginTests.Screen(output, 8));
		Assert.DoesNotContain("CombatSetup_Raid/ComparePopup/", LoginTests.Screen(output, 9));
		Assert.DoesNotContain("CombatSetup_Raid/", LoginTests.Screen(output, 10));
		Assert.Contains("CurrentRaidBattle/TeamCompareButton: sprite  button", LoginTests.Screen(output, 10));
		// the back button leaves the raids for the lobby
		Assert.StartsWith("SceneMain", LoginTests.Screen(output, 11));
	}

	[Fact]
	public void TheRaidBuildingSaysSoWhenTheAccountHasNoRaid()
	{
		// account_named.json: no raid and no league raid to train on (CanEnterRaidScene)
		string output = RunOn("account_named.json", "tap Menus/Raid", "wait 2", "screen");

		Assert.StartsWith("SceneMain", LoginTests.Screen(output, 1));
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"You cannot start a raid right now.\"", LoginTests.Screen(output, 1));
	}

	[Fact]
	public void ATrainingRaidIsFoughtWithoutTheServerAndItsDamageKeptOnTheClient()
	{
		// account_training.json: no raids, a league raid; the client offers RaidCSV group 1 as the week's training raid. It
		// reckons the training week from the server's date at midnight in the game's zone; the device is in the game's zone.
		string zone = Environment.GetEnvironmentVariable("TZ");
		Environment.SetEnvironmentVariable("TZ", "Asia/Seoul");
		string output;
		try
		{
			output = RunOn("account_training.json", "tap Menus/Raid", "wait 5",
				"tap raidListPanel/Group1", "wait 3", "screen", "tap CurrentRaidBattle/TeamCompareButton", "wait 2", "screen", "tap CardStatusUI/Slot1", "tap StrategyCard_1", "tap ButtonClose",
				"tap CombatSetup_Raid/StartCombatButton", "wait 10", "tap StrategyCards/Card1", "wait 2", "screen", "wait 100", "tap RaidCombatResult/ButtonGoRaid", "wait 5", "tap raidListPanel/Group1", "wait 3", "screen");
		}
		finally
		{
			Environment.SetEnvironmentVariable("TZ", zone);
		}

		string before = LoginTests.Screen(output, 1);
		Assert.Contains("CurrentRaidBattle/TeamCompareLabel: label \"Practice\"", before);
		Assert.Contains("RankingUI/grid/UnitRaidTrainingRecord(Clone)/teamName: label \"My damage (0 tries)\"", before);
		// the set-up's battle ground: the boss in its formation's rear row
		Assert.Contains("AnalysisBattleGround/Formation/Right/Rear/Cell2/HeroThumbRoundPrefab(Clone)/Frame: sprite", LoginTests.Screen(output, 2));
		// the set-up's card (Rally) has its button in the battle (CardAction1 fires card 0): a tap casts it, its popup shows
		Assert.Contains("Panel_TacticsPopup/1/CardName: label \"Rally\"", LoginTests.Screen(output, 3));
		// the battle's damage is kept on the client (no RaidStatus or RaidBattle request) and shown as the training's record
		string after = LoginTests.Screen(output, 4);
		Assert.Contains("RankingUI/grid/UnitRaidTrainingRecord(Clone)/teamName: label \"My damage (1 tries)\"", after);
		Assert.Matches("UnitRaidTrainingRecord\\(Clone\\)/damage: label \"[1-9][0-9,]*\\(", after);
		Assert.DoesNotMatch("10000[23] raid/", output);
	}

	private static readonly string[] ChaseToStage2 = { "tap Menus/Spector", "wait 5", "screen", "tap ResetButton", "screen", "tap MsgPopupPanel/Button_Confirm",
		"tap RewardInfo/ButtonSetup", "wait 2", "tap Enemy/Two_Three/Slot1/HeroThumbRoundPrefab(Clone)", "wait 1", "screen",
		"tap AvailableHeroesGrid/HeroThumbPrefab(Clone)", "wait 1", "tap CombatSetup_SpecterChase/StartCombatButton", "wait 10", "tap Button_Pause", "screen",
		"tap MsgPopupPanel/Button_Ok", "wait 40", "tap SceneEndingUIRoot/TouchUI", "wait 15", "screen", "tap SpecterChaseStageResult/ButtonExit", "wait 5",
		"screen", "tap RewardInfo/ButtonReward", "wait 3", "screen",
		"tap Stage2/SpecterChaseStageUnitPrefab(Clone)", "wait 1", "tap RewardInfo/ButtonSetup", "wait 2", "tap AvailableHeroesGrid/HeroThumbPrefab(Clone)", "wait 1",
		"tap CombatSetup_SpecterChase/StartCombatButton", "wait 60", "screen" };

	[Fact]
	public void ASpecterChaseStageIsClearedItsRewardTakenOnceAndALostStageGivenUp()
	{
		string output = Run(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(ChaseToStage2, new[] {
			"tap ContinuePopup/GiveupButton", "wait 10", "tap SceneEndingUIRoot/TouchUI", "wait 15", "tap SpecterChaseStageResult/ButtonExit", "wait 5", "scene",
			"tap RewardInfo/ButtonSetup", "wait 2", "tap CombatSetup_SpecterChase/ButtonCompare", "screen", "tap CombatSetup_SpecterChase/ComparePopup/ButtonClose", "screen",
			"tap CombatSetup_SpecterChase/ButtonBack", "screen" })));

		// the chase: its stages, the first one's enemy and reward; no reset without a ticket
		string chase = LoginTests.Screen(output, 1);
		Assert.Contains("RewardInfo/RewardItemGrid/item_2_1_500/Count: label \"500\"", chase);
		Assert.Contains("StageUnitPos/Stage3/SpecterChaseStageUnitPrefab(Clone): button", chase);
		Assert.Contains("RewardInfo/HeroCount: label \"Up to 5 heroes\"", chase);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"You have no reset ticket.\"", LoginTests.Screen(output, 2));
		// the set-up's battle ground: a tap on the stage's enemy shows its info (SpecterChaseEnemySetCSV) and its skills
		string enemy = LoginTests.Screen(output, 3);
		Assert.Contains("EnemyInfo/HeroName: label \"Kest\"", enemy);
		Assert.Contains("EnemyInfo/HeroLevel: label \"10\"", enemy);
		Assert.Contains("EnemyInfo/Skills/Skill3/SkillName: label \"Kest Ultimate\"", enemy);
		// the stage's enemy team by its name (SpecterChaseCSV team_name_id)
		Assert.Contains("CombatSetup_SpecterChase/EnemyTeam/Name: label \"Specter Scout\"", enemy);
		// the battle's pause asks whether to leave it (Resume goes on)
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"Leave this battle?\"", LoginTests.Screen(output, 4));
		// one hero picked in the set-up wins the first stage (the battle library's chase), the clear goes to the server
		Assert.Contains("SpecterChaseStageResult/ButtonExit: button", LoginTests.Screen(output, 5));
		// the cleared stage's reward, once: its button goes
		Assert.Contains("RewardInfo/ButtonReward: button", LoginTests.Screen(output, 6));
		Assert.DoesNotContain("RewardInfo/ButtonReward: button", LoginTests.Screen(output, 7));
		// the second stage is lost: the chase asks whether to continue, for 20 bluestones; given up, it ends back in the chase
		string lost = LoginTests.Screen(output, 8);
		Assert.Contains("ContinuePopup/ContinueCost: label \"20\"", lost);
		Assert.Contains("ContinuePopup/GiveupButton: button", lost);
		// the popup waits for the answer (no time limit): its time label counts no further than zero
		Assert.DoesNotContain("ContinuePopup/TimeLeft: label \"-1\"", lost);
		Assert.StartsWith("SceneSpecterChase", LoginTests.Screen(output, 9));
		// its set-up: the compare shows both teams' comparison and its close hides it; the back leaves the chase's stages on screen
		Assert.Contains("CombatSetup_SpecterChase/ComparePopup/EnemyTeamCondition: sprite", LoginTests.Screen(output, 10));
		Assert.DoesNotContain("CombatSetup_SpecterChase/ComparePopup/", LoginTests.Screen(output, 11));
		Assert.DoesNotContain("CombatSetup_SpecterChase/", LoginTests.Screen(output, 12));
		Assert.Contains("RewardInfo/ButtonSetup: button", LoginTests.Screen(output, 12));
	}

	[Fact]
	public void ASpecterChaseIsResetForItsResetTicket()
	{
		// account_arena.json holds one reset ticket: asked to confirm, the reset spends it (SpecterChaseReset)
		string output = RunOn("account_arena.json", "tap Menus/Spector", "wait 5",
			"tap ResetButton", "wait 1", "screen", "tap MsgPopupPanel/Button_Ok", "wait 2", "screen");

		string asked = LoginTests.Screen(output, 1);
		Assert.Contains("ResetTicketCount: label \"1\"", asked);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"Use a reset ticket to start the chase again from its first stage?\"", asked);
		Assert.Contains("220001 specterchase/reset -> S=0", output);
		Assert.Contains("ResetTicketCount: label \"0\"", LoginTests.Screen(output, 2));
	}

	[Fact]
	public void ALostSpecterChaseStageGoesOnAfterAContinue()
	{
		string output = Run(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(ChaseToStage2, new[] { "tap ContinuePopup/ContinueButton", "wait 60", "screen", "wait 5", "screen" })));

		// the continue is paid on the server (SpecterChaseRebirth, no error); the chase's clock goes on from the loss's time to a
		// new ending, where it stands (lost again, the chase asks again; won, its result)
		string lost = LoginTests.Screen(output, 8), after = LoginTests.Screen(output, 9);
		Func<string, string> clock = screen => System.Text.RegularExpressions.Regex.Match(screen, "UI_GameTime: label \"(\\d\\d:\\d\\d)\"").Groups[1].Value;
		Assert.Contains("ContinuePopup/ContinueButton: button", lost);
		Assert.Contains("220004 specterchase/rebirth -> S=0", output);
		Assert.True(string.CompareOrdinal(clock(after), clock(lost)) > 0, clock(lost) + " -> " + clock(after));
		Assert.Equal(clock(after), clock(LoginTests.Screen(output, 10)));
		Assert.DoesNotContain("MsgPopupPanel", after);
		Assert.Contains("SceneEndingUIRoot/TouchUI: button", after);
	}

	[Fact]
	public void ADefenseIsReplayedWithTheAccountOnTheRightShownAsItsOwnSide()
	{
		string output = Run("tap Menus/Arena", "wait 5", "tap HistoryButton", "wait 2", "screen", "tap HistoryUnitPrefab(Clone)/ReplayButton",
			"wait 100", "tap SceneEndingUIRoot/TouchUI", "wait 15", "screen");

		// the seed's defense against Hunters (played by the server when first listed, Hunters on the left of its sets)
		Assert.Contains("HistoryGrid/HistoryUnitPrefab(Clone)/Name: label \"Hunters\"", LoginTests.Screen(output, 1));
		// its replay swaps the sides: the set's result shows the account's own heroes (levels 10 and 8, not Hunters' 15)
		string set = LoginTests.Screen(output, 2);
		Assert.StartsWith("SceneBattleArena", set);
		Assert.Contains("ArenaStageResult/LeftTeamName: label \"Tester\"", set);
		Assert.Contains("trHeroes/HeroUnit_0/levelLabel: label \"Lv.10\"", set);
		Assert.Contains("trHeroes/HeroUnit_1/levelLabel: label \"Lv.8\"", set);
		Assert.Contains("ArenaStageResult/ButtonExit: button", set);
	}

	// The arena's rules on the server stand-in itself.
	[Fact]
	public void AnArenaTeamTakesOnlyTheAccountsOwnHeroesEachOnce()
	{
		GameServer.Account account = LeagueTests.Account("account_friends.json");
		Func<int, string, JObject> send = (protocol, json) => account.Handle(protocol, "arena", string.Empty, JObject.Parse(json), string.Empty);

		JObject set = send(150001, "{team1: '14,13,0,0,0', team2: '12', team3: '11'}");
		Assert.Equal(0, (int)set["S"]);
		Assert.Equal(14, (int)set["Data"]["ArenaTeamList"][0][0]["HeroData"]["Idx"]);
		Assert.Equal(GameServer.Account.ErrorUnknownId, (int)send(150001, "{team1: '14,14', team2: '12', team3: '11'}")["S"]);
		Assert.Equal(GameServer.Account.ErrorUnknownId, (int)send(150001, "{team1: '99', team2: '12', team3: '11'}")["S"]);
		Assert.Equal(14, (int)send(150000, "{}")["Data"]["ArenaTeamList"][0][0]["HeroData"]["Idx"]);
	}

	// A friend's social points go once a game day, whose day starts at midnight UTC+9 (15:00 UTC), as the client counts it.
	[Fact]
	public void SocialPointsGoToAFriendOnceAGameDay()
	{
		GameServer.Account account = LeagueTests.Account("account_friends.json");
		Func<long> clock = GameServer.Account.Clock;
		long utcDay = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400 * 86400;
		Func<long, JToken> send = at =>
		{
			GameServer.Account.Clock = () => at;
			return account.Handle(90008, "friend", "send_social", JObject.Parse("{accountNos: [2001]}"), string.Empty)["Data"]["SendResult"];
		};
		try
		{
			Assert.Single(send(utcDay + 14 * 3600)["Success"]);
			Assert.Single(send(utcDay + 14 * 3600 + 1800)["Duplicate"]);
			Assert.Single(send(utcDay + 15 * 3600 + 60)["Success"]);
		}
		finally
		{
			GameServer.Account.Clock = clock;
		}
	}
}
