using System.Linq;
using Xunit;

// The lobby's jobs run as a user runs them: the player with piped commands, logged in with account_named.json (LoginTests.Run).
[Collection("player")]
public class LobbyTests
{
	// The screen shows each of the lines.
	private static void Shows(string screen, params string[] lines)
	{
		foreach (string line in lines)
		{
			Assert.Contains(line, screen);
		}
	}

	[Fact]
	public void OptionsKeepTheirTogglesAndTheUnregisterAsksForItsWordThenLogsOut()
	{
		string install = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "lobby-test-" + System.Guid.NewGuid().ToString("N"));
		string output = LoginTests.RunIn(install, "account_named.json", LoginTests.FromLobby(
			"tap Button_Option", "screen", "tap KillEffect/Button_On", "tap FPS/Button_Off", "tap Push_Energy/Button_On", "drag VolumeSlider 0.3", "drag VolumeSlider_BGM 0.55",
			"tap Button_Close", "tap Button_Option", "screen"));
		// the next start on the install: the options are kept (the player's file is read at login), then the unregister
		string next = LoginTests.RunIn(install, "account_named.json", LoginTests.FromLobby("tap Button_Option", "screen",
			"tap Button_GameQuit", "tap MsgPopupPanel/Button_Ok", "type Input Delete", "screen",
			"tap MsgPopupPanel/Button_Confirm", "type Input Delete account", "wait 5", "scene"));

		// the stored defaults: kill effect off, 30 fps, the sound's 0.8 volumes; the changes are read back when the popup opens again and at the next start
		Shows(LoginTests.Screen(output, 1),
			"Panel_Option/KillEffect/Button_Off/Check: sprite check",
			"Panel_Option/FPS/Button_On/Check: sprite check",
			"Panel_Option/VolumeSlider: slider 0.8",
			"Panel_Option/VolumeSlider_BGM: slider 0.8");
		foreach (string again in new[] { LoginTests.Screen(output, 2), LoginTests.Screen(next, 1) })
		{
			Shows(again, "Panel_Option/VolumeSlider: slider 0.3", "Panel_Option/VolumeSlider_BGM: slider 0.55");
			Assert.Contains("Panel_Option/KillEffect/Button_On/Check: sprite check", again);
			Assert.DoesNotContain("Panel_Option/KillEffect/Button_Off/Check", again);
			Assert.Contains("Panel_Option/FPS/Button_Off/Check: sprite check", again);
			Assert.Contains("Panel_Option/Push_Energy/Button_On/Check: sprite check", again);
		}
		// the unregister takes only its word; then the account is gone and the title shows
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"The text you typed does not match.\"", LoginTests.Screen(next, 2));
		Assert.StartsWith("SceneTitle", LoginTests.Screen(next, 3));
	}

	[Fact]
	public void TheLanguageChosenInTheOptionsIsKeptAndTheNextStartReadsTheTextsFromItsTable()
	{
		string install = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "lobby-test-" + System.Guid.NewGuid().ToString("N"));
		string chosen = LoginTests.RunIn(install, "account_lobby.json", LoginTests.FromLobby(
			"tap Button_Option", "tap Button_Language", "tap Btn_English", "screen", "tap MsgPopupPanel/Button_Confirm", "wait 5", "scene"));
		string output = LoginTests.RunIn(install, "account_lobby.json", LoginTests.FromLobby(
			"tap Menus/Conquest", "wait 3", "screen", "tap Button_Option", "tap Button_Language", "tap Btn_English", "screen"));

		// a new choice asks for the restart and logs out to the title
		Assert.Contains("MsgPopupPanel/PopupTitle: label \"언어 변경\"", LoginTests.Screen(chosen, 1));
		Assert.StartsWith("SceneTitle", LoginTests.Screen(chosen, 2));
		// the next start reads the UI texts through UITextCSV_EN (localize_scheme.json), which holds every UI text; English stays chosen
		Assert.Contains("Conquest_False_002000/Time_Duration: label \"Takes 2h\"", LoginTests.Screen(output, 1));
		Assert.DoesNotContain("MsgPopupPanel/PopupTitle", LoginTests.Screen(output, 2));
		Assert.Empty(Ids("UITextCSV").Except(Ids("UITextCSV_EN")));
		// and every id that 002_A/src asks for by number (GetText(10806), GetText(0x4272)) is in the table
		Assert.Empty(AskedTextIds().Except(Ids("UITextCSV")));
	}

	// The ids of a shipped table (002_A/Data/db).
	private static System.Collections.Generic.IEnumerable<string> Ids(string table)
	{
		return System.IO.File.ReadLines(System.IO.Path.Combine(LoginTests.Root(), "002_A", "Data", "db", table + ".csv")).Skip(1).Select(line => line.Split(',')[0]);
	}

	// The literal ids of 002_A/src's UITextRepository.Instance.GetText calls.
	private static System.Collections.Generic.IEnumerable<string> AskedTextIds()
	{
		return System.IO.Directory.EnumerateFiles(System.IO.Path.Combine(LoginTests.Root(), "002_A", "src"), "*.cs", System.IO.SearchOption.AllDirectories)
			.SelectMany(file => System.Text.RegularExpressions.Regex.Matches(System.IO.File.ReadAllText(file), @"UITextRepository\.Instance\.GetText\(\s*(0x[0-9a-fA-F]+|\d+)\s*[,)]"))
			.Select(match => System.Convert.ToInt32(match.Groups[1].Value, match.Groups[1].Value.StartsWith("0x") ? 16 : 10).ToString()).Distinct();
	}

	// account_quest.json's lobby popups (the daily attendance, the first-login mail, the attend event) lead to its guide quest
	private static readonly string[] QuestPopups = { "tap DailyAttendancePanel/InsideFrameEventHandler", "wait 2", "tap DailyAttendancePanel/ButtonClose", "wait 2",
		"tap CloseMail", "tap Panel_AttendEvent/ButtonClose", "wait 2" };

	[Fact]
	public void AMissionThatAReplyCompletesIsToldByTheTicker()
	{
		string[] buy = { "tap Panel_QuestPopupUI/ButtonClose", "tap BtnAddCash", "wait 1", "tap MsgPopupPanel/Button_Ok", "wait 5",
			"tap Tab_Hero", "wait 1", "tap Hero_False_0_11", "wait 1", "tap ShopBuyPopup/PurchaseButton", "wait 3", "screen", "wait 10", "screen" };
		string output = LoginTests.InLobby("account_quest.json", QuestPopups.Concat(buy).ToArray());

		// the sixth hero completes mission 3 (own six heroes): the buy's reply carries the mission node, the ticker tells it and closes
		Assert.Contains("Panel_Ticker(Clone)/tickerLabel: label \"[Daily mission] Recruiter complete!\"", LoginTests.Screen(output, 1));
		Assert.DoesNotContain("Panel_Ticker", LoginTests.Screen(output, 2));
	}

	[Fact]
	public void TheLastGuideQuestsRewardEndsWithTheReviewPopup()
	{
		string[] reward = { "tap Detail/ButtonGetReward", "wait 5", "screen", "tap GetItemCutscene/TouchArea", "wait 2", "screen", "tap MsgPopupPanel/Button_Ok" };
		string output = LoginTests.InLobby("account_quest.json", QuestPopups.Concat(reward).ToArray());

		// quest 13 (the league, joined) has no quest after it: its reward cutscene, then the review popup, whose OK opens the store page
		Assert.Contains("GetItemCutscene/ItemGrid/GetItemCutsceneIconPrefab(Clone)/ItemIconPos/item_2_2_100/Count: label \"100\"", LoginTests.Screen(output, 1));
		Assert.Contains("GetItemCutscene/TextList/Text1: label \"You got the quest's rewards.\"", LoginTests.Screen(output, 1));
		Assert.Contains("MsgPopupPanel/PopupTitle: label \"리뷰를 남겨주세요!\"", LoginTests.Screen(output, 2));
		Assert.Contains("Application.OpenURL market://", output);
	}

	[Fact]
	public void TheConquestHelpButtonOpensItsPages()
	{
		string output = LoginTests.InLobby("account_lobby.json", "tap Menus/Conquest", "wait 3", "tap Button_Help", "screen",
			"tap HelpInfoContentsList(Clone)#2", "screen");

		// HelpInfoCSV's title 2: its two pages listed, the first shown
		Shows(LoginTests.Screen(output, 1),
			"HelpInfoPopup/Title: label \"Conquest\"",
			"HelpInfoContentsList(Clone)/Name: label \"Sending heroes\"",
			"HelpInfoContentsList(Clone)/Name: label \"Success ratio\"",
			"Contents/ContentsText: label \"Pick a conquest, put heroes in its slots");
		// the second row of the list (the player's PATH#2) shows the second page
		Assert.Contains("Contents/ContentsText: label \"Heroes of a higher grade and level raise the success ratio", LoginTests.Screen(output, 2));
	}

	[Fact]
	public void AConquestTakesHeroesAndAFriendAndFinishesNowForCash()
	{
		string output = LoginTests.InLobby("account_lobby.json", "tap Menus/Conquest", "wait 3", "screen",
			"tap SelectHeroButton", "tap HeroListGrid/Hero_00001753", "tap HeroListGrid/Hero_00000812", "wait 2", "screen", "tap HeroListGrid/Hero_00001540", "wait 2",
			"tap SelectFriendButton", "wait 2", "screen", "tap ConquestFriendsSelector/Button_Start", "tap MsgPopupPanel/Button_Ok", "wait 2",
			"tap Conquest_True_002000", "screen", "tap DoneButton", "tap PurchaseButton", "wait 8", "screen");

		// account_lobby.json (rank 9) gets ConquestCSV's two conquests; the strongest is picked first
		Shows(LoginTests.Screen(output, 1),
			"ListGrid/Conquest_False_002000/Name: label \"Crystal Cave\"",
			"ListGrid/Conquest_False_001000/Name: label \"Old Mine\"");
		// two of the three heroes outside the team go in the slots; the client computes the success ratio from their power (the
		// third makes it 100 %)
		Shows(LoginTests.Screen(output, 2),
			"Slot1/ThumbPos/HeroThumbNew(Clone)/levelLabel: label \"Lv.7\"",
			"Slot2/ThumbPos/HeroThumbNew(Clone)/levelLabel: label \"Lv.9\"",
			"Widgets/SuccessRatio/targetLabel: label \"64 %\"");
		// both friends are listed, one (MaxFriendCount) picked: the two hours drop to one
		Shows(LoginTests.Screen(output, 3),
			"FriendGrid/ConquestFriend_2001/IsSelected: sprite selected",
			"FriendGrid/ConquestFriend_2002/Name: label \"Friend Two\"",
			"ConquestFriendsSelector/ConquestTime: label \"1h\"");
		// started: on conquest, its hour left costs 6 bluestones (10 minutes a bluestone)
		Shows(LoginTests.Screen(output, 4),
			"ListGrid/Conquest_True_002000/Time_Open: label \"On conquest\"",
			"Widgets/ForceCompleteCost: label \"6\"");
		// finished now: the result shows the rewards and the heroes' xp, the bar the gold got and the cash spent; the conquest leaves the list
		string result = LoginTests.Screen(output, 5);
		Shows(result,
			"ResultPanel/RewardIconGrid/item_2_1_4000/ItemName: label \"Gold\"",
			"ResultPanel/HeroThumbGrid/16/levelLabel: label \"Lv.7\"",
			"gold: label \"124,000\"",
			"cash: label \"2,494\"");
		Assert.DoesNotContain("Conquest_True_002000", result);
	}

	[Fact]
	public void AConquestEndsOnTheGamesClockAndItsRewardIsTaken()
	{
		// clock=game: the server stand-in's clock follows the game's, and the client's follows the server's replies
		string output = LoginTests.InLobby("account_lobby.json clock=game", "tap Menus/Conquest", "wait 3", "tap SelectHeroButton", "tap HeroListGrid/Hero_00001753",
			"wait 2", "screen", "tap SelectFriendButton", "wait 2", "tap ConquestFriendsSelector/Button_Start", "tap MsgPopupPanel/Button_Ok", "wait 2",
			"wait 3700", "tap Btn_Back", "wait 3", "tap Menus/Conquest", "wait 3", "tap Tab_Completed", "wait 1", "screen",
			"tap RewardButton", "wait 8", "screen");

		// one hero: the client's success ratio, which the server keeps for the conquest (the success is drawn from it)
		Assert.Contains("Widgets/SuccessRatio/targetLabel: label \"44 %\"", LoginTests.Screen(output, 1));
		// an hour (two less one for the friend) of the game's time later the conquest is over: its reward is taken once
		Shows(LoginTests.Screen(output, 2),
			"ListGrid/Conquest_True_002000/IsFinished: sprite finished",
			"ListGrid/Conquest_True_002000/SuccessRatio: label \"44 %\"",
			"Widgets/RewardButton: button");
		string taken = LoginTests.Screen(output, 3);
		Assert.Contains("ResultPanel/", taken);
		Assert.DoesNotContain("Conquest_True_002000", taken);
	}

	[Fact]
	public void TheFinishedConquestsAreReceivedAllAtOnce()
	{
		string output = LoginTests.InLobby("account_conquest.json", "tap Menus/Conquest", "wait 3", "tap Tab_Completed", "wait 1", "screen", "tap ButtonReceiveAll", "wait 8", "screen",
			"tap ResultPanel/TouchScreen", "wait 3", "tap Btn_Back", "wait 3", "tap Menus/Team", "wait 3", "tap PVETeam/ButtonInfo", "wait 2", "screen");

		// account_conquest.json's two conquests were sent long ago: both are finished, and the receive-all button shows
		Shows(LoginTests.Screen(output, 1),
			"ListGrid/Conquest_True_002000/IsFinished: sprite finished",
			"ListGrid/Conquest_True_001000/IsFinished: sprite finished",
			"List/ButtonReceiveAll: button");
		// both end at once and leave the list: the first (sent at 100 %) succeeds, its reward (4000 gold) and its hero's xp are given;
		// the second (sent at 0 %) fails and gives nothing
		string taken = LoginTests.Screen(output, 2);
		Shows(taken,
			"ResultPanel/RewardIconGrid/item_2_1_4000/Count: label \"4000\"",
			"ResultPanel/HeroThumbGrid/16/levelLabel: label \"Lv.7\"",
			"gold: label \"124,000\"");
		Assert.DoesNotContain("item_2_1_2000", taken);
		Assert.DoesNotContain("HeroThumbGrid/17", taken);
		Assert.DoesNotContain("Conquest_True", taken);
		// the Crystal Cave's 200 hero xp and the research lab's 5 % (ConquestInfo_Detail's "(+10)") take hero 16 from 3,215 past the 3,420 of level 8
		Assert.Contains("TeamHeroList/HeroListGrid/16/levelLabel: label \"Lv.8\"", LoginTests.Screen(output, 3));
		// the emptied list shows no detail, nor its reward button
		Assert.DoesNotContain("EnemyPower", taken);
		Assert.DoesNotContain("RewardButton", taken);
	}

	[Fact]
	public void ResearchLevelsUpWithPointsOrCashAndResetsForGold()
	{
		string output = LoginTests.InLobby("account_lobby.json", "tap Menus/ResearchLab", "wait 3", "tap ObjectUIRoot/Hero", "wait 2", "screen",
			"tap ButtonLevelUp", "wait 2", "screen", "tap ObjectUIRoot/Equip", "wait 2", "tap ButtonLevelUp", "wait 1", "screen",
			"tap PurchaseButton", "wait 2", "screen", "tap ObjectUIRoot/Reset", "tap MsgPopupPanel/Button_Ok", "wait 2", "screen");

		// the hero lab's panel: Research_HeroCSV's level 1 and 2 effects; level 2 takes 20 of account_lobby.json's 25 points
		Shows(LoginTests.Screen(output, 1),
			"Panel_ResearchLevelup/ResearchTypeLabel: label \"Hero Lab\"",
			"EffectUI/NextLevelGrid/Effect1: label \"10 %\"",
			"ReqUI/PointValue: label \"20 research points (have 25)\"");
		Shows(LoginTests.Screen(output, 2),
			"ObjectUIRoot/Hero/LevelLabel: label \"Lv.2\"",
			"ObjectUIRoot/ResearchPoint: label \"5\"");
		// the equipment lab needs 20 points: the 15 missing are bought with cash (two packs of ShopCSV's research points)
		Shows(LoginTests.Screen(output, 3),
			"ShopBuyPopupCash/BuyTitleLabel: label \"Level up now\"",
			"ShopBuyPopupCash/PriceValue: label \"20\"");
		Shows(LoginTests.Screen(output, 4),
			"ObjectUIRoot/Equip/LevelLabel: label \"Lv.2\"",
			"cash: label \"2,480\"");
		// the reset gives back the 40 points used and takes 1000 gold a point
		Shows(LoginTests.Screen(output, 5),
			"ObjectUIRoot/Hero/LevelLabel: label \"Lv.1\"",
			"ObjectUIRoot/ResearchPoint: label \"45\"",
			"gold: label \"80,000\"");
	}

	// The energy lab's reward hours on the client's clock (UTC+9): Research_EnergyCSV level 1 gives them from 12h for 60 hours
	// (and from 18h), so from 12h to midnight.
	private static bool EnergyHours()
	{
		return System.DateTime.UtcNow.AddHours(9).Hour >= 12;
	}

	[Fact]
	public void TheEnergyLabGivesItsEnergyOnceInItsHoursAndElseOpensItsPanel()
	{
		bool open = EnergyHours();
		string output = LoginTests.InLobby("account_lobby.json", "tap Menus/ResearchLab", "wait 3", "tap ObjectUIRoot/Energy", "wait 2", "screen",
			"tap ObjectUIRoot/Energy", "wait 2", "screen");
		if (open != EnergyHours())
		{
			// the hours began or ended during the run: either answer is right
			return;
		}

		// in its hours the energy (1, account_lobby.json has 60) is taken once, and the next tap opens the lab's panel; out of
		// them the first tap opens it
		string first = LoginTests.Screen(output, 1);
		Assert.Contains(open ? "energy: label \"61/78\"" : "Panel_ResearchLevelup/ResearchTypeLabel: label \"Energy Lab\"", first);
		Shows(LoginTests.Screen(output, 2), "Panel_ResearchLevelup/ResearchTypeLabel: label \"Energy Lab\"", open ? "energy: label \"61/78\"" : "energy: label \"60/78\"");
	}

	[Fact]
	public void ChatJoinsTheChannelSendsAndShowsMessagesFiltersReservedWordsAndItsHeroLinkOpensTheCollection()
	{
		// another player (Rival) on the chat server, in a channel of this run's own: on the player's join it broadcasts a hero it got; it answers the player's hello
		// (the chat server is shared: a nick that another run holds gets a "_")
		string channel = "#lobbytest" + System.Environment.ProcessId;
		yIRC.IrcClient other = new yIRC.IrcClient();
		System.Collections.Concurrent.ConcurrentQueue<string> heard = new System.Collections.Concurrent.ConcurrentQueue<string>();
		System.Threading.ManualResetEventSlim joined = new System.Threading.ManualResetEventSlim();
		other.OnJoin += (s, e) =>
		{
			if (e.Who.StartsWith("Rival")) joined.Set();
			if (e.Who.StartsWith("Tester")) other.SendMessage(yIRC.SendType.Message, channel, "40|1001,5");
		};
		other.OnRawMessage += (s, e) =>
		{
			if (e.Data.Type != yIRC.ReceiveType.ChannelMessage) return;
			heard.Enqueue(e.Data.Message);
			if (e.Data.Message == "0|hello other") other.SendMessage(yIRC.SendType.Message, channel, "0|hi Tester");
		};
		other.Connect("127.0.0.1", 6667);
		other.Login("Rival", "8", 0, "rival", "IRC_PASSWORD_PLACEHOLDER");
		other.Join(channel, null);
		new System.Threading.Thread(() => other.Listen(true)) { IsBackground = true }.Start();
		try
		{
			Assert.True(joined.Wait(10000));
			string output = LoginTests.InLobby("account_lobby.json ircChannel=" + channel, "tap Button_Chat", "wait 3", "screen",
				"type ChatInput/mInput hello other", "wait 2", "type ChatInput/mInput admin here", "wait 2", "screen", "tap Panel_Chat(Clone)/League", "screen",
				"tap MsgPopupPanel/Button_Confirm", "tap LogPanel/html/HeroId", "wait 2", "screen");

			// the join (login's IRCInfo), then the other's broadcast of the hero it got, with the hero's link
			string joinedScreen = LoginTests.Screen(output, 1);
			Shows(joinedScreen,
				"LogPanel/html/text: label \" got the hero \"",
				"LogPanel/html/HeroId: label \"Aldric\" button");
			// the typed message reaches the other, and its answer shows; a message with a reserved word (reserved_kr.csv) goes nowhere
			string chat = LoginTests.Screen(output, 2);
			Shows(chat,
				"LogPanel/html/text: label \": hello other\"",
				"LogPanel/html/UserName: label \"Rival",
				"LogPanel/html/text: label \": hi Tester\"");
			Assert.DoesNotContain("admin", chat);
			Assert.Equal(new[] { "0|hello other" }, heard.ToArray());
			// the League tab: no league channel (login gives the default one only), its refusal (MessageBoxCSV 17002)
			Assert.Contains("MsgPopupPanel/PopupMessage: label \"League chat is not available.\"", LoginTests.Screen(output, 3));
			// the hero's link opens its collection page
			Assert.Contains("CollectionHeroInfoPopup/", LoginTests.Screen(output, 4));
		}
		finally
		{
			other.Disconnect();
		}
	}

	[Fact]
	public void TheGameCenterIconCafeAndAccountPopupReachTheirSdkStandIns()
	{
		string output = LoginTests.InLobby("account_lobby.json", "tap GameCenter", "tap Button_Cafe", "tap UI Root/accountInfoPanel", "screen",
			"tap Button_GameCenterConnected", "screen", "tap Button_ConnectGameCenter", "tap Panel_AccountInfoPopup/myThumb", "wait 1", "screen",
			"tap thumbsGrid/herothumb_12_0", "wait 3", "tap Panel_AccountInfoPopup/btnOption", "screen");

		// the login opens GLink's home (GameConstantCSV's Show_Cafe), the icon shows the platform's achievements (connected at login),
		// the cafe opens GLink's home again (logged before the first screen)
		string before = LoginTests.Screen(output, 0);
		Shows(before, "GLink setShowWidgetWhenUnloadSDK False", "NPA showAchievement");
		Assert.Equal(2, before.Split("GLink executeHome").Length - 1);
		// the lobby's lab badge: account_lobby.json's research points level a lab up
		Assert.Contains("Menus/ResearchLab/Noti_ResearchLevel: sprite", LoginTests.Screen(output, 1));
		// the account popup disconnects the platform (its stand-in logs the call) and connects it again
		Shows(LoginTests.Screen(output, 1), "Panel_AccountInfoPopup/Button_GameCenterConnected: button", "NPA LOGOUT_GAME_PLATFORM");
		Shows(LoginTests.Screen(output, 2), "Panel_AccountInfoPopup/Button_ConnectGameCenter: button", "NPA CONNECT_GAME_PLATFORM");
		// its profile picture opens the picker of the heroes' skins; a hero's skin becomes the main hero (the reply closes the picker)
		Shows(LoginTests.Screen(output, 3), "groupThumbnail/thumbsScroll/thumbsGrid/herothumb_12_0: button", "auth/profile_main_hero -> S=0");
		Assert.DoesNotContain("groupThumbnail", LoginTests.Screen(output, 4));
		// its option button opens the options
		Assert.Contains("Panel_Option/Button_Language: button", LoginTests.Screen(output, 4));
	}

	[Fact]
	public void TheCheatConsoleOfADevelopmentServerSendsCommandsAndItsLocalSkinCommandOpensTheSkillScene()
	{
		string[] console = { "tap Button_Option", "tap Panel_Dev/Button_Test" };
		string output = LoginTests.InLobby("account_lobby.json development=true", console[0], console[1], "type CheatInput give me gold", "wait 1", "screen",
			"tap MsgPopupPanel/Button_Confirm", console[0], console[1], "type CheatInput TOWN SPECTER_RESET_TICKET 1", "wait 1", "screen",
			console[0], console[1], "type CheatInput cheat skin 100201", "wait 5", "screen");

		// a command the server does not know is refused in the error shape
		Shows(LoginTests.Screen(output, 1),
			"MsgPopupPanel/PopupMessage: label \"This request is not available.\"",
			"MsgPopupPanel/ErrorLabel: label \"Code : 300000, 9001\"");
		// one the client's own code sends is carried out
		Assert.DoesNotContain("MsgPopupPanel/PopupMessage", LoginTests.Screen(output, 2));
		Assert.Contains("/g.php 300000 cheat/command -> S=0", output);
		// the skin's hero (Kest) previews its ultimate
		Assert.StartsWith("SceneBattleSkill", LoginTests.Screen(output, 3));
		Assert.Contains("UI Root/HeroName: label \"Kest (Default) 미리보기\"", LoginTests.Screen(output, 3));
	}

	[Fact]
	public void TheOptionsSimulatorButtonOpensTheBattleSimulatorWhoseTeamsTakeHeroesAndWhoseBattleRunsToItsResult()
	{
		string output = LoginTests.InLobby("account_lobby.json development=true", "tap Button_Option", "tap Panel_Dev/Button_Simulator", "wait 5",
			"tap Panel_LeftTeam/Grid/Hero_0/Button_Select", "screen", "tap Unit_HeroList_1001",
			"tap Panel_RightTeam/Grid/Hero_0/Button_Select", "tap Unit_HeroList_15201", "tap Button_Raid", "wait 5", "screen", "wait 120", "scene",
			"tap Panel_RightTeam/Grid/Hero_0/Button_Select", "tap Unit_HeroList_1002",
			"type Panel_LeftTeam/Grid/Hero_0/Item1 60101", "type Panel_LeftTeam/Grid/Hero_0/Item1/Enchant1 3", "type Panel_LeftTeam/Grid/Hero_0/Level 99", "screen",
			"tap Button_Play", "wait 60", "tap SceneEndingUIRoot/TouchUI", "wait 20", "screen");

		// no battle_simulator.txt yet: two teams of five empty slots; a slot's select lists HeroClientCSV's heroes
		Shows(LoginTests.Screen(output, 1),
			"Panel_RightTeam/Grid/Hero_4/heroName: label \"없음\"",
			"Popup_HeroSelect/title: label \"영웅 선택 : Left - 1\"",
			"Popup_HeroSelect/Scroll View/Grid/Unit_HeroList_1002: button");
		// the raid (the minotaur on the right) fights under the boss's HP bar, its result panel hidden until the end; with no raid
		// of the account's (no result to send) it goes back to the simulator
		string raid = LoginTests.Screen(output, 2);
		Assert.StartsWith("SceneBattleRaid", raid);
		Assert.Contains("UI Root/UI_RaidBossHP/Name_Boss: label", raid);
		Assert.DoesNotContain("RaidBattleResult", raid);
		Assert.StartsWith("SceneBattleSimulator", LoginTests.Screen(output, 3));
		Shows(LoginTests.Screen(output, 4),
			"Panel_LeftTeam/Grid/Hero_0/heroName: label \"1001 : Aldric\"",
			"Panel_RightTeam/Grid/Hero_0/heroName: label \"1002 : Kest\"",
			// an item's id shows its name, its enchant is taken, a level past grade 5's cap (HeroGradeUpCsv: 50) is capped
			"Panel_LeftTeam/Grid/Hero_0/Item1/Name: label \"Iron Sword\"",
			"Panel_LeftTeam/Grid/Hero_0/Item1/Enchant1: input \"3\"",
			"Panel_LeftTeam/Grid/Hero_0/Level: label \"50\"");
		// its battle (a PvE stage's, with the two teams; the heroes wear their default skins) runs to its end; its clear is refused
		// (no stage was entered with PVEIsPossibleStage), which the client says, and credits nothing
		string result = LoginTests.Screen(output, 5);
		Assert.StartsWith("SceneBattlePVE", result);
		Assert.Contains("/g.php 30000 pve/stage_clear -> S=9001", output);
		Assert.Contains("MsgPopupPanel/ErrorLabel: label \"Code : 30000, 9001\"", result);
	}

	[Fact]
	public void TheRenderTestNamedAtTheStartMeasuresItsFrameRate()
	{
		string output = LoginTests.Run("account_lobby.json scene=SceneRenderTest", "wait 5", "screen", "tap Panel/Button_AddViking", "tap Panel/Button_AddNurse",
			"tap Panel/Button_AddNurse", "tap Panel/Button_RemoveNurse", "tap Panel/CheckBox_Light", "tap Panel/EffectType_Select", "wait 1", "screen");

		// its view's camera takes its input; the frames run at the player's fixed step
		Assert.Contains("Panel/Label_fps: label \"fps : 30.00", LoginTests.Screen(output, 1));
		// its panel's controls: a viking and two nurses added, one nurse taken away; the lights off; the low effects
		string changed = LoginTests.Screen(output, 2);
		Assert.Contains("Viking Count : 1\nNurse Count : 1", changed);
		Assert.Contains("Panel/CheckBox_Light: toggle False", changed);
		Assert.Contains("Panel/EffectType_Select/Label: label \"Low\"", changed);
		Assert.DoesNotContain("Exception", output + LoginTests.Errors);
	}

	[Fact]
	public void TheItemTreeNamedAtTheStartShowsAnItemsUpgradeChainFromTheInstallsData()
	{
		// a login downloads the game data to the install; scene=NAME then opens that scene first, as the editor plays the open one
		string install = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "lobby-test-" + System.Guid.NewGuid().ToString("N"));
		Assert.StartsWith("SceneMain", LoginTests.Screen(LoginTests.RunIn(install, "account_lobby.json", LoginTests.FromLobby("scene")), 1));
		string output = LoginTests.RunIn(install, "account_lobby.json scene=SceneItemTree", "wait 1", "type Input 60102", "wait 1", "screen", "tap Button_Main", "wait 5", "scene");

		// EquipmentCSV: the Iron Helm (grade 1) is elevated to the Silver Helm (grade 3)
		Shows(LoginTests.Screen(output, 1),
			"Grades/item_6_60102_0/ItemName: label \"Iron Helm\"",
			"Grades/item_6_60302_0/ItemName: label \"Silver Helm\"");
		// Button_Main, the first use of SceneManager, goes to the lobby
		Assert.StartsWith("SceneMain", LoginTests.Screen(output, 2));
	}
}
