using System.Linq;
using Xunit;

// The explore campaign run as a user runs it: the player with piped commands, logged in with account_named.json (LoginTests.InLobby).
[Collection("player")]
public class ExploreTests
{
	// From the lobby to a stage's team setup: the Explore menu, area 1001's entry, the stage, its start button.
	private static string[] ToSetup(string stage, params string[] then)
	{
		return new[] { "tap Menus/Explore", "wait 2", "tap chapter1/Area1", "tap " + stage, "tap Panel_Stage/ButtonStart", "wait 2" }.Concat(then).ToArray();
	}

	[Fact]
	public void AnExploreBattleIsWonAndItsClearReachesTheBook()
	{
		string output = LoginTests.InLobby("account_named.json",
			"tap Menus/Team", "wait 3", "tap PVETeam/Slot3/Hero_2", "wait 2", "tap ButtonExpUp", "wait 2", "tap HeroInfoExpUpIcon_1",
			"tap HeroInfoExperienceAdd/ButtonApply", "wait 2", "tap HeroInfoPopup(Clone)/ButtonClose", "tap TeamManagePanel/ButtonBack", "wait 3",
			"tap Menus/Explore", "wait 2", "screen", "tap chapter1/Area1", "tap Stage_100103", "tap Panel_Stage/ButtonStart", "wait 2",
			"tap ButtonStartStage", "wait 10", "screen", "wait 50", "tap SceneEndingUIRoot/TouchUI", "wait 7.5", "screen", "wait 2.5", "tap HeroThumbGrid/HeroTitleUnitPrefab(Clone)", "screen",
			"tap ButtonExit", "wait 5", "screen",
			"tap Rewards/Star2/AreaRewardUnitPrefab(Clone)", "tap RewardInfoPopup/Btn_Active", "wait 3", "screen");

		// the book: area 1001 has 5 of its 9 stars (stages 100101 and 100102), area 1002 is closed
		string book = LoginTests.Screen(output, 1);
		Assert.StartsWith("SceneExploreBook", book);
		Assert.Contains("chapter1/Area1/name/star_count: label \"5/9\"", book);
		Assert.DoesNotContain("chapter1/Area2/name/star_count", book);
		// stage 100103's battle runs in the battle library and is won; its result offers the next stage
		Assert.Contains("UI_Title: label \"Green Plains - 3\"", LoginTests.Screen(output, 2));
		// Mira, given a 500-xp book first (1,760 of level 6's 1,800), levels up: her thumb shows level 5 until her gauge's loop counts it up
		Assert.Contains("PVEStageResult/Heroes/Hero3/levelLabel: label \"Lv.5\"", LoginTests.Screen(output, 3));
		string result = LoginTests.Screen(output, 4);
		Assert.Contains("PVEStageResult/Heroes/Hero3/levelLabel: label \"Lv.6\"", result);
		Assert.Contains("PVEStageResult/Buttons/ButtonNext: button", result);
		// each hero gets the stage's 60 xp and the research lab's 5 % (the result's "63(+3)"): Yuria's 450 + 63 of 810
		Assert.Contains("PVEStageResult/trWinSecond/HeroExp/value: label \"63(+3)\"", result);
		Assert.Contains("PVEStageResult/Heroes/Hero4/label_exp: label \"63%\"", result);
		// its gold and account xp count up to the stage's 300 and 30
		Assert.Contains("trWinSecond/reward/reward_gold/outputLabel: label \"300\"", result);
		Assert.Contains("trWinSecond/reward/reward_exp/outputLabel: label \"30\"", result);
		// a hero's title, touched, shows its description as a tooltip
		Assert.Contains("Panel_Tooltip(Clone)/text: label \"Heroes still standing\"", result);
		// back in the book: the clear's stars, gold and a play of the stage are counted, its energy spent, area 1002 opened
		string back = LoginTests.Screen(output, 5);
		Assert.StartsWith("SceneExploreBook", back);
		Assert.Contains("Stage_100103/RemainStageCount: label \"[FFFFFF]9[-] / 10\"", back);
		Assert.Contains("energy: label \"54/70\"", back);
		Assert.Contains("gold: label \"120,300\"", back);
		Assert.Contains("chapter1/Area2/name/star_count: label \"0/9\"", back);
		// two stars: in time, but with 4 heroes alive of the 5 that the third asks (TimeLogicUtility); the area's 6-star reward
		// (PVEAreaRewardCSV: 20 bluestones) is taken once: the slot shows it taken
		Assert.Contains("AreaRewardInfo/StarCount: label \"7 / 9\"", back);
		string reward = LoginTests.Screen(output, 6);
		Assert.Contains("cash: label \"2,520\"", reward);
		Assert.DoesNotContain("RewardInfoPopup/Btn_Active", reward);
		Assert.DoesNotContain("Star2/AreaRewardUnitPrefab(Clone)/RewardStarCount", reward);
	}

	[Fact]
	public void AChosenStrategyCardIsCastInTheBattle()
	{
		string output = LoginTests.InLobby("account_named.json", ToSetup("Stage_100103",
			"tap CardStatusUI/Slot1", "screen", "tap StrategyCard_1", "tap ButtonClose", "screen",
			"tap ButtonStartStage", "wait 6", "screen", "tap StrategyCards/Card1", "wait 2", "screen"));

		// the card list shows the account's card of the red tab (Rally, from AuthSync's StrategycardList); the chosen one fills slot 1
		Assert.Contains("CardListGrid/StrategyCard_1/CardName: label \"Rally\"", LoginTests.Screen(output, 1));
		Assert.Contains("CardStatusUI/Slot1/StrategyCard_1/CardName: label \"Rally\"", LoginTests.Screen(output, 2));
		// the battle gives it a button; a tap casts it: its info shows and the used card's button goes
		Assert.Contains("StrategyCards/Card1/name: label \"Rally\"", LoginTests.Screen(output, 3));
		string cast = LoginTests.Screen(output, 4);
		Assert.Contains("CardInfoPanel/Card/desc: label \"Raises the attack of every ally.\"", cast);
		Assert.DoesNotContain("StrategyCards/Card1", cast);
	}

	[Fact]
	public void TheTargetingPopupSetsAnAllysTargetAmongTheEnemies()
	{
		string output = LoginTests.InLobby("account_named.json", ToSetup("Stage_100103",
			"tap ButtonStartStage", "wait 6", "tap Button_Targeting", "wait 1", "screen",
			"tap thumbParent/1000002", "tap thumbParent/1000009", "tap targetingSettingPopup/ButtonProceed", "wait 2", "screen"));

		// the popup (its first title) lists the four heroes and the stage's four enemies (their default skins' models), named by entity id
		string popup = LoginTests.Screen(output, 1);
		Assert.Contains("targetingSettingPopup/TitleLabel: label \"Pick the enemy to attack first\"", popup);
		Assert.Contains("targetingSettingPopup/thumbParent/1000002: button", popup);
		Assert.Contains("targetingSettingPopup/thumbParent/1000009: button", popup);
		Assert.Contains("targetingSettingPopup/thumbParent/100000A: button", popup);
		Assert.Contains("UI_GameTime: label \"00:06\"", popup);
		// the hero picked, then the enemy: the pair is set in the battle (SetTargetForPvE), which runs on, and the targeting
		// cool-down (90 s) runs
		Assert.Contains("Changed Pair = hero_1001_1#2 -> hero_1003_1#9", output);
		string set = LoginTests.Screen(output, 2);
		Assert.DoesNotContain("targetingSettingPopup/ButtonProceed", set);
		Assert.Contains("UI_GameTime: label \"00:08\"", set);
		Assert.Matches("ChangeTargetRemainLabel: label \"8[0-9]\"", set);
	}

	[Fact]
	public void ARepeatedStageStartsItsNextRunByItselfUntilAPopupOrTheCancelStopsIt()
	{
		string output = LoginTests.InLobby("account_named.json", ToSetup("Stage_100101",
			"tap ToggleStageRepeat", "tap ButtonStartStage", "wait 60", "tap SceneEndingUIRoot/TouchUI", "wait 40", "screen",
			"tap MsgPopupPanel/Button_Confirm", "tap Panel_Guide(Clone)/BackAlpha", "wait 2", "tap ButtonReplay", "wait 3",
			"tap ButtonStartStage", "wait 60", "tap SceneEndingUIRoot/TouchUI", "wait 40", "screen", "tap StageRepeatPanel/ButtonCancel", "screen"));

		// stage 100101 has 3 stars, so its setup offers the repeat; the first clear under 3 stars brings its hint, which stops it
		string stopped = LoginTests.Screen(output, 1);
		Assert.Contains("StageRepeatPanel/RemainCount: label \"Repeat 1/10\"", stopped);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"The repeat stopped: something needs your attention.\"", stopped);
		// started again (the toggle is kept): the clear's result opens the setup, which starts the stage's next run by itself
		string next = LoginTests.Screen(output, 2);
		Assert.Contains("StageRepeatPanel/RemainCount: label \"Repeat 2/10\"", next);
		Assert.Equal(3, output.Split("pve/is_possible_stage").Length - 1);
		Assert.DoesNotContain("StageRepeatPanel", LoginTests.Screen(output, 3));
	}

	[Fact]
	public void TheCardListsChosenCardOpensItsInfoPopup()
	{
		string output = LoginTests.InLobby("account_named.json", ToSetup("Stage_100103",
			"tap CardStatusUI/Slot1", "tap StrategyCard_1", "tap CardListUIPrefab(Clone)/1", "screen", "tap StrategyCardInfoPopup(Clone)/ButtonClose", "screen"));

		// the chosen card (Rally, id 1) drawn large in the list: a tap opens its info popup with how it is got and its weekly uses
		string info = LoginTests.Screen(output, 1);
		Assert.Contains("StrategyCardInfoPopup(Clone)/StrategyCardPos/1/CardName: label \"Rally\"", info);
		Assert.Contains("StrategyCardInfoPopup(Clone)/cardInfoText: label \"Given at the start.\"", info);
		Assert.Contains("StrategyCardInfoPopup(Clone)/weeklyUseCount: label \"Uses left this week: 0 / 0\"", info);
		Assert.DoesNotContain("StrategyCardInfoPopup(Clone)", LoginTests.Screen(output, 2));
	}

	[Fact]
	public void AnAreaRewardsCardIsUnlockedWithItsCutsceneAndFillsASlot()
	{
		string output = LoginTests.InLobby("account_named.json",
			"tap Menus/Explore", "wait 2", "tap chapter1/Area1", "tap Rewards/Star1/AreaRewardUnitPrefab(Clone)", "tap RewardInfoPopup/Btn_Active", "wait 3", "screen",
			"tap GetStrategyCardCutscene/TouchToFinish", "wait 2", "tap Stage_100103", "tap Panel_Stage/ButtonStart", "wait 2",
			"tap CardStatusUI/Slot1", "tap Tabs/Blue", "tap StrategyCard_2", "tap ButtonClose", "screen");

		// area 1001's 3-star reward (PVEAreaRewardCSV) is the blue card Meteor: its cutscene shows it
		Assert.Contains("GetStrategyCardCutscene/2/CardName: label \"Meteor\"", LoginTests.Screen(output, 1));
		// unlocked, it is no longer refused: chosen in the card list's blue tab, it fills the slot
		Assert.Contains("CardStatusUI/Slot1/StrategyCard_2/CardName: label \"Meteor\"", LoginTests.Screen(output, 2));
	}

	[Fact]
	public void AClearedStagesStoryPlaysOnItsResultFromItsTitleToItsLastPage()
	{
		// account_named.json's copy with 999 xp: the stage's 20 take it past rank 6's 1,000 (AccountRankCSV)
		string account = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "explore-test-rank-" + System.Guid.NewGuid().ToString("N") + ".json");
		System.IO.File.WriteAllText(account, System.IO.File.ReadAllText(System.IO.Path.Combine(LoginTests.Root(), "stubs", "GameServer", "account_named.json")).Replace("\"XP\": 800", "\"XP\": 999"));
		string output = LoginTests.InLobby(account, ToSetup("Stage_100102",
			"tap ButtonStartStage", "wait 60", "tap SceneEndingUIRoot/TouchUI", "wait 30", "screen", "tap RankUPCutscene/TouchArea", "wait 3", "screen",
			"tap Panel_StoryTitle(Clone)", "wait 2", "screen", "tap Panel_Guide(Clone)/BackAlpha", "wait 2", "screen",
			"tap Panel_Guide(Clone)/BackAlpha", "wait 5", "screen"));

		// the clear raises the account to rank 6: the result shows its rank-up cutscene first, and a touch ends it
		Assert.Contains("RankUPCutscene/RankLabel: label \"6\"", LoginTests.Screen(output, 1));
		// stage 100102's after-clear story (StoryCSV key 1001023) opens with its title (StoryTitleCSV), then its two pages
		string title = LoginTests.Screen(output, 2);
		Assert.Contains("Panel_StoryTitle(Clone)/TitleText: label \"Chapter 1\"", title);
		Assert.Contains("Panel_StoryTitle(Clone)/DescText: label \"The road east\"", title);
		Assert.Contains("GuideRightObject/TextPanel0/Text: label \"The slimes are gone from the road, Tester.\"", LoginTests.Screen(output, 3));
		Assert.Contains("GuideLeftObject/TextPanel0/Text: label \"A guard still holds the crossing ahead. Shall we clear it?\"", LoginTests.Screen(output, 4));
		// its end hands on to the result's next popup (the first clear under 3 stars: its hint)
		Assert.Contains("GuideLeftObject/TextPanel0/Text: label \"Clear faster and keep more heroes standing to earn all three stars.\"", LoginTests.Screen(output, 5));
	}

	[Fact]
	public void ThePauseResumesOrLeavesTheBattleForPartOfItsEnergy()
	{
		string output = LoginTests.InLobby("account_named.json", ToSetup("Stage_100103",
			"tap ButtonStartStage", "wait 5", "tap Button_Pause", "screen", "tap MsgPopupPanel/Button_Ok", "wait 2", "screen",
			"tap Button_Pause", "tap MsgPopupPanel/Button_Cancel", "wait 5", "screen"));

		// the pause stops the battle's clock and asks; leaving costs GameConstantCSV's Pve_Pause_Rate (50%) of the stage's 6 energy
		string paused = LoginTests.Screen(output, 1);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"Leave this battle? Leaving costs 3 of the energy the stage took.\"", paused);
		Assert.Contains("UI_GameTime: label \"00:05\"", paused);
		Assert.Contains("UI_GameTime: label \"00:08\"", LoginTests.Screen(output, 2));
		// leaving (PVEPauseStage) goes back to the stage panel: 3 of the 6 energy come back, the stage's plays are not counted
		string left = LoginTests.Screen(output, 3);
		Assert.StartsWith("SceneExploreBook", left);
		Assert.Contains("energy: label \"57/70\"", left);
		Assert.Contains("Stage_100103/RemainStageCount: label \"[FFFFFF]10[-] / 10\"", left);
		// the stage panel's clear stars: stage 100101's three (account_named.json's record), none for the uncleared 100103
		Assert.Equal(new[] { 3, 0 }, new[] { "Stage_100101", "Stage_100103" }.Select(stage => System.Text.RegularExpressions.Regex.Matches(left, stage + "/Stars/Star\\d: sprite star").Count));
	}

	[Fact]
	public void TheTimeStopCardPutFirstInAnExploreBattleStopsTheChosenEnemyForThreeSeconds()
	{
		// as SceneBattlePvE puts it: card 45003 (002_A/Data's CardDataJson, read by the battle library) before the team's own cards
		VALMEBEX.GameLogic.Data.MatchSetting setting = Tests.BattleTests.Setting(VALMEBEX.GameLogic.Data.MatchTypes.PvE);
		setting.LeftTeam.StrategyCards.Insert(0, 45003);
		Battle.ReplayBattle battle = new Battle.ReplayBattle(setting);
		Assert.Equal(new[] { 45003, 1, 2 }, battle.LeftTeam.Slots.Select(c => c.Id));
		Battle.Hero2 enemy = battle.RightTeam.Members.Last();
		while (battle.CurrentFrame < 30)
		{
			battle.Update();
		}
		Assert.True(battle.HardCastCard(45003, enemy.EntityId));
		battle.Update();
		Assert.True(enemy.HasStatus(VALMEBEX.GameLogic.Character.HeroStatus.Stasis));
		while (battle.CurrentFrame < 125)
		{
			battle.Update();
		}
		Assert.False(enemy.HasStatus(VALMEBEX.GameLogic.Character.HeroStatus.Stasis));
	}

	[Fact]
	public void TheWonBattlesCombatAnalysisReadsItsSummary()
	{
		string output = LoginTests.InLobby("account_named.json", ToSetup("Stage_100103",
			"tap ButtonStartStage", "wait 8", "screen", "wait 52", "tap SceneEndingUIRoot/TouchUI", "wait 10", "tap ButtonAnalyze", "wait 2", "screen"));

		// in the fight, the team bars (full at the start) follow the hit points that the battle's frames tell the view
		string battle = LoginTests.Screen(output, 1);
		Assert.Contains("UI Root/MyTeamHP: slider 0", battle);
		Assert.Contains("UI Root/EnemyTeamHP: slider 0", battle);
		// the analysis of the battle library's summary: the stage, both teams, the stage's gold, the battle's time on the graph
		string analysis = LoginTests.Screen(output, 2);
		Assert.Contains("Panel_CombatAnalysisPVE/CommonInfo/Title: label \"Green Plains / Slime Guard\"", analysis);
		Assert.Contains("Panel_CombatAnalysisPVE/CombatAnalysisTeam_Left/TeamName: label \"Tester\"", analysis);
		Assert.Contains("Panel_CombatAnalysisPVE/CombatAnalysisTeam_Right/TeamName: label \"Slime Guard\"", analysis);
		Assert.Contains("Panel_CombatAnalysisPVE/CommonInfo/RewardGold: label \"300\"", analysis);
		// (the heroes walk from their formations' places to each other: 20 to 22 s)
		Assert.Matches("TimeHpGraph/TimeLabel: label \"00:2[0-9]\"", analysis);
		// each team's attack (its hits before the defence) and defence (what the other's defence took off them)
		Assert.Matches("CombatAnalysisTeam_Left/TeamAttackValue: label \"[1-9][0-9,]*\"", analysis);
		Assert.Matches("CombatAnalysisTeam_Left/TeamDefenseValue: label \"[1-9][0-9,]*\"", analysis);
		Assert.Matches("CombatAnalysisTeam_Right/TeamAttackValue: label \"[1-9][0-9,]*\"", analysis);
		Assert.Matches("CombatAnalysisTeam_Right/TeamDefenseValue: label \"[1-9][0-9,]*\"", analysis);
	}

	[Fact]
	public void ALostBattleShowsTheLossAndItsRetryMeetsTheEnergyCheck()
	{
		string output = LoginTests.InLobby("account_explore.json", ToSetup("Stage_100101",
			"tap ButtonStartStage", "wait 90", "tap SceneEndingUIRoot/TouchUI", "wait 10", "tap PVEStageResult/GuideButtonObj", "screen",
			"tap ButtonReplay", "wait 3", "tap ButtonStartStage", "wait 2", "screen"));

		// one weak hero loses stage 100101: the loss result offers a retry but no next stage, and the first loss's advice
		string lost = LoginTests.Screen(output, 1);
		Assert.Contains("PVEStageResult/Buttons/ButtonReplay: button", lost);
		Assert.DoesNotContain("ButtonNext", lost);
		// its guide button opens the guide's balloon with a tip
		Assert.Matches("GuidePopupPos/CombatGuidePopup\\(Clone\\)/DescText: label \"[^\"]+\"", lost);
		// the retry opens the stage's setup again; 4 energy are left of the 6 it takes, which the client's own check refuses
		string retry = LoginTests.Screen(output, 2);
		Assert.Contains("energy: label \"4\"", retry);
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"You do not have enough energy.\"", retry);
	}

	[Fact]
	public void AStageWithNoPlaysLeftOffersItsRefillForCash()
	{
		string output = LoginTests.InLobby("account_explore.json", ToSetup("Stage_100102", "screen", "tap ShopBuyPopupCash/PurchaseButton", "wait 3", "screen"));

		// stage 100102's 10 plays are used up: its start offers PVEStageCSV's refill (resetcost 50 bluestones) instead of the setup
		string offer = LoginTests.Screen(output, 1);
		Assert.Contains("Stage_100102/RemainStageCount: label \"[FF0000]0[-] / 10\"", offer);
		Assert.Contains("ShopBuyPopupCash/PriceValue: label \"50\"", offer);
		// the refill (PVEResetStage) gives the plays back for the cash
		string refilled = LoginTests.Screen(output, 2);
		Assert.Contains("Stage_100102/RemainStageCount: label \"[FFFFFF]10[-] / 10\"", refilled);
		Assert.Contains("cash: label \"2,450\"", refilled);
	}

	[Fact]
	public void ASpecialDungeonChecksItsEntryLimitAndPlaysItsStage()
	{
		string output = LoginTests.InLobby("account_explore.json",
			"tap Menus/SpecialDungeon", "wait 3", "screen", "tap Areas/Challenge", "wait 2", "screen",
			"tap PanelStage/ButtonStart", "wait 2", "tap ButtonStartStage", "wait 2", "screen",
			"tap MsgPopupPanel/Button_Confirm", "tap ButtonBack", "wait 1", "tap PanelStage/ButtonClose", "tap Areas/Daily", "wait 2",
			"tap PanelStage/ButtonStart", "wait 2", "tap ButtonStartStage", "wait 30", "screen",
			"tap SceneEndingUIRoot/TouchUI", "wait 10", "tap ButtonExit", "wait 5", "screen");

		// the lobby's SpecialDungeon menu (rank 13) lists the dungeon types; the challenge type's area asks for heroes of grade 6
		Assert.Contains("Areas/Daily/AreaName: label \"Daily Dungeon\"", LoginTests.Screen(output, 1));
		Assert.Contains("PanelStage/ChallengeInfo/ChallegeInfoLabel: label \"Entry limit: Hero grade : 6\"", LoginTests.Screen(output, 2));
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"Your team does not meet this area's entry limit.\"", LoginTests.Screen(output, 3));
		// the daily type's area has no limit: its stage's battle runs, and its end goes back to the special dungeons' panel
		Assert.Contains("UI_Title: label \"Gold Mine - 1\"", LoginTests.Screen(output, 4));
		string back = LoginTests.Screen(output, 5);
		Assert.StartsWith("SceneExploreSpecial", back);
		Assert.Contains("PanelStage/StageUnitGrid/Stage_200101: button", back);
		Assert.Contains("energy: label \"4\"", back);
	}

	[Fact]
	public void ANewAccountsTutorialLeadsToItsFirstExploreBattleAndItsSkipEndsIt()
	{
		// the prologue, its talk and the account's creation (as LoginTests runs them), then the lobby's tutorial
		string[] prologue = { "wait 3", "tap UI Root/Button_Login", "wait 3", "tap UI Root/MsgPopupPanel/Button_Ok", "wait 20", "tap ButtonSkip", "wait 10",
			"tap tutorialBalloon/back_alpha", "wait 120", "tap SceneEndingUIRoot/TouchUI", "wait 10", "tap tutorialBalloon/back_alpha", "wait 120",
			"tap tutorialBalloon/back_alpha", "wait 10" };
		string[] account = { "type nicknameLabel Rookie", "tap NicknamePanel/ButtonEnter", "tap MsgPopupPanel/Button_Ok", "wait 8",
			"tap TeamGrid/Team1", "tap TeamListPanel/ButtonSelect", "wait 2", "tap TeamSelectionPanel/ConfirmSelectButton", "wait 30", "screen",
			"tap Panel_Guide(Clone)/BackAlpha", "wait 5", "screen", "tap tutorialBalloon/back_alpha", "wait 2" };
		string[] battle = { "tap ButtonStartStage", "wait 60", "tap SceneEndingUIRoot/TouchUI", "wait 15", "screen",
			"tap Panel_Guide(Clone)/ButtonSkipTutorial", "tap MsgPopupPanel/Button_Confirm", "wait 5", "tap UI Root/Button_Login", "wait 40", "screen" };
		string[] talk = Enumerable.Repeat(new[] { "tap BackAlpha", "wait 2" }, 5).SelectMany(t => t).ToArray();
		string output = LoginTests.Run("account.json", prologue.Concat(talk).Concat(account).Concat(ToSetup("Stage_100101", battle)).ToArray());

		// the lobby starts the tutorial (TutorialStartItem): its talk leads to the explore book, whose balloon marks the tutorial
		// done on the server (TutorialUpdate)
		Assert.Contains("Panel_Guide(Clone)/GuideLeftObject/TextPanel0/Text: label \"Commander, the heroes are ready.", LoginTests.Screen(output, 1));
		string book = LoginTests.Screen(output, 2);
		Assert.StartsWith("SceneExploreBook", book);
		Assert.Contains("tutorialBalloon/textLabel: label \"Tap Green Plains, pick a stage and start its battle.\"", book);
		Assert.Contains("/g.php 160001 tutorial/start_item -> S=0", output);
		Assert.Contains("/g.php 160000 tutorial/update -> S=0", output);
		// the first stage's clear (PVEStageClear, the step's awaited reply) brings the last talk over the result (the new heroes wear
		// their free skins, whose models the battle shows); its skip sends the cheat, which
		// the server stand-in carries out, and logs in again: the lobby has no tutorial left
		string won = LoginTests.Screen(output, 3);
		Assert.Contains("TextPanel0/Text: label \"A fine first victory!", won);
		Assert.Contains("PVEStageResult/Buttons/ButtonExit: button", won);
		Assert.Contains("/g.php 300000 cheat/command -> S=0", output);
		string lobby = LoginTests.Screen(output, 4);
		Assert.StartsWith("SceneMain", lobby);
		Assert.DoesNotContain("Panel_Guide(Clone)/GuideLeftObject/TextPanel0/Text", lobby);
		// no exception on the way (the prologue raid's ending left the time scale frozen for the battle's actors)
		Assert.DoesNotContain("Exception", LoginTests.Errors);
	}
}
