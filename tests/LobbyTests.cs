using Xunit;

// The lobby's jobs run as a user runs them: the player with piped commands, logged in with account_named.json (LoginTests.Run).
[Collection("player")]
public class LobbyTests
{
	private static readonly string[] Login = { "wait 3", "tap UI Root/Button_Login", "wait 5", "tap MsgPopupPanel/Button_Ok", "wait 40" };

	internal static string Run(string account, params string[] commands)
	{
		string[] all = new string[Login.Length + commands.Length];
		Login.CopyTo(all, 0);
		commands.CopyTo(all, Login.Length);
		return LoginTests.Run(account, all);
	}

	[Fact]
	public void OptionsKeepTheirTogglesAndTheUnregisterAsksForItsWordThenLogsOut()
	{
		string output = Run("account_named.json",
			"tap Button_Option", "screen", "tap KillEffect/Button_On", "tap FPS/Button_Off", "tap Button_Close", "tap Button_Option", "screen",
			"tap Button_GameQuit", "tap MsgPopupPanel/Button_Ok", "type Input Delete", "screen",
			"tap MsgPopupPanel/Button_Confirm", "type Input Delete account", "wait 5", "scene");

		// the stored defaults: kill effect off, 30 fps; the changes are read back when the popup opens again
		string first = LoginTests.Screen(output, 1);
		Assert.Contains("Panel_Option/KillEffect/Button_Off/Check: sprite check", first);
		Assert.Contains("Panel_Option/FPS/Button_On/Check: sprite check", first);
		string again = LoginTests.Screen(output, 2);
		Assert.Contains("Panel_Option/KillEffect/Button_On/Check: sprite check", again);
		Assert.DoesNotContain("Panel_Option/KillEffect/Button_Off/Check", again);
		Assert.Contains("Panel_Option/FPS/Button_Off/Check: sprite check", again);
		// the unregister takes only its word; then the account is gone and the title shows
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"The text you typed does not match.\"", LoginTests.Screen(output, 3));
		Assert.StartsWith("SceneTitle", LoginTests.Screen(output, 4));
	}

	[Fact]
	public void TheConquestHelpButtonOpensItsPages()
	{
		string output = Run("account_lobby.json", "tap Menus/Conquest", "wait 3", "tap Button_Help", "screen");

		// HelpInfoCSV's title 2: its two pages listed, the first shown
		string help = LoginTests.Screen(output, 1);
		Assert.Contains("HelpInfoPopup/Title: label \"Conquest\"", help);
		Assert.Contains("HelpInfoContentsList(Clone)/Name: label \"Sending heroes\"", help);
		Assert.Contains("HelpInfoContentsList(Clone)/Name: label \"Success ratio\"", help);
		Assert.Contains("Contents/ContentsText: label \"Pick a conquest, put heroes in its slots", help);
	}

	[Fact]
	public void AConquestTakesHeroesAndAFriendAndFinishesNowForCash()
	{
		string output = Run("account_lobby.json", "tap Menus/Conquest", "wait 3", "screen",
			"tap SelectHeroButton", "tap HeroListGrid/Hero_00001753", "tap HeroListGrid/Hero_00000812", "wait 2", "screen",
			"tap SelectFriendButton", "wait 2", "screen", "tap ConquestFriendsSelector/Button_Start", "tap MsgPopupPanel/Button_Ok", "wait 2",
			"tap Conquest_True_002000", "screen", "tap DoneButton", "tap PurchaseButton", "wait 8", "screen");

		// account_lobby.json (rank 9) gets ConquestCSV's two conquests; the strongest is picked first
		string list = LoginTests.Screen(output, 1);
		Assert.Contains("ListGrid/Conquest_False_002000/Name: label \"Crystal Cave\"", list);
		Assert.Contains("ListGrid/Conquest_False_001000/Name: label \"Old Mine\"", list);
		// two of the three heroes outside the team go in the slots; the client computes the success ratio from their power
		string heroes = LoginTests.Screen(output, 2);
		Assert.Contains("Slot1/ThumbPos/HeroThumbNew(Clone)/levelLabel: label \"Lv.7\"", heroes);
		Assert.Contains("Slot2/ThumbPos/HeroThumbNew(Clone)/levelLabel: label \"Lv.9\"", heroes);
		Assert.Contains("Detail/SuccessRatio/targetLabel: label \"64 %\"", heroes);
		// both friends are listed, one (MaxFriendCount) picked: the two hours drop to one
		string friends = LoginTests.Screen(output, 3);
		Assert.Contains("FriendGrid/ConquestFriend_2001/IsSelected: sprite selected", friends);
		Assert.Contains("FriendGrid/ConquestFriend_2002/Name: label \"Friend Two\"", friends);
		Assert.Contains("ConquestFriendsSelector/ConquestTime: label \"1h\"", friends);
		// started: on conquest, its hour left costs 6 bluestones (10 minutes a bluestone)
		string running = LoginTests.Screen(output, 4);
		Assert.Contains("ListGrid/Conquest_True_002000/Time_Open: label \"On conquest\"", running);
		Assert.Contains("Detail/ForceCompleteCost: label \"6\"", running);
		// finished now: the result shows the rewards and the heroes' xp, the bar the gold got and the cash spent; the conquest leaves the list
		string result = LoginTests.Screen(output, 5);
		Assert.Contains("ResultPanel/RewardIconGrid/item_2_1_4000/ItemName: label \"Gold\"", result);
		Assert.Contains("ResultPanel/HeroThumbGrid/16/levelLabel: label \"Lv.7\"", result);
		Assert.DoesNotContain("Conquest_True_002000", result);
		Assert.Contains("gold: label \"124,000\"", result);
		Assert.Contains("cash: label \"2,494\"", result);
	}

	[Fact]
	public void ResearchLevelsUpWithPointsOrCashAndResetsForGold()
	{
		string output = Run("account_lobby.json", "tap Menus/ResearchLab", "wait 3", "tap ObjectUIRoot/Hero", "wait 2", "screen",
			"tap ButtonLevelUp", "wait 2", "screen", "tap ObjectUIRoot/Equip", "wait 2", "tap ButtonLevelUp", "wait 1", "screen",
			"tap PurchaseButton", "wait 2", "screen", "tap ObjectUIRoot/Reset", "tap MsgPopupPanel/Button_Ok", "wait 2", "screen");

		// the hero lab's panel: Research_HeroCSV's level 1 and 2 effects; level 2 takes 20 of account_lobby.json's 25 points
		string panel = LoginTests.Screen(output, 1);
		Assert.Contains("Panel_ResearchLevelup/ResearchTypeLabel: label \"Hero Lab\"", panel);
		Assert.Contains("EffectUI/NextLevelGrid/Effect1: label \"10 %\"", panel);
		Assert.Contains("ReqUI/PointValue: label \"20 research points (have 25)\"", panel);
		string hero = LoginTests.Screen(output, 2);
		Assert.Contains("ObjectUIRoot/Hero/LevelLabel: label \"Lv.2\"", hero);
		Assert.Contains("ObjectUIRoot/ResearchPoint: label \"5\"", hero);
		// the equipment lab needs 20 points: the 15 missing are bought with cash (two packs of ShopCSV's research points)
		string instant = LoginTests.Screen(output, 3);
		Assert.Contains("ShopBuyPopupCash/BuyTitleLabel: label \"Level up now\"", instant);
		Assert.Contains("ShopBuyPopupCash/PriceValue: label \"20\"", instant);
		string equip = LoginTests.Screen(output, 4);
		Assert.Contains("ObjectUIRoot/Equip/LevelLabel: label \"Lv.2\"", equip);
		Assert.Contains("cash: label \"2,480\"", equip);
		// the reset gives back the 40 points used and takes 1000 gold a point
		string reset = LoginTests.Screen(output, 5);
		Assert.Contains("ObjectUIRoot/Hero/LevelLabel: label \"Lv.1\"", reset);
		Assert.Contains("ObjectUIRoot/ResearchPoint: label \"45\"", reset);
		Assert.Contains("gold: label \"80,000\"", reset);
	}
}
