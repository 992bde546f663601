using Xunit;

// The Arena part's jobs run as a user runs them (the player with piped commands, LoginTests.Run): friends, the friend battle,
// the arena, raids and the specter chase, on account_friends.json (a friend, Vanguard, and a request from Arcane).
[Collection("player")]
public class ArenaTests
{
	private static readonly string[] Login = { "wait 3", "tap UI Root/Button_Login", "wait 3", "tap MsgPopupPanel/Button_Ok", "wait 40" };

	private static string Run(params string[] commands)
	{
		return LoginTests.Run("account_friends.json", System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(Login, commands)));
	}

	[Fact]
	public void FriendsGetSocialPointsOnceADayAcceptAndAskAndAMissingNameIsSaidSo()
	{
		string output = Run("tap BottomMenu/Button_Friend", "wait 2", "tap Friend_1700003600_2001/SendSocialButton", "screen",
			"tap MsgPopupPanel/Button_Confirm", "tap Tabs/Tab_FriendRequest", "wait 1", "screen",
			"tap ReceivedRoot/ButtonAccept", "wait 1", "tap Tabs/FriendRequestTab_Recommend", "wait 1", "screen",
			"tap RecommendRoot/ButtonRequest", "wait 1", "tap Tabs/FriendRequestTab_Send", "wait 1", "screen",
			"tap Tabs/FriendRequestTab_Recommend", "type FindNameInput Nobody", "wait 1", "screen",
			"tap MsgPopupPanel/Button_Confirm", "tap Tabs/Tab_FriendList", "wait 2", "screen");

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
}
