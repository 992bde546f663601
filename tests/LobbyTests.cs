using Xunit;

// The lobby's jobs run as a user runs them: the player with piped commands, logged in with account_named.json (LoginTests.Run).
[Collection("player")]
public class LobbyTests
{
	private static readonly string[] Login = { "wait 3", "tap UI Root/Button_Login", "wait 5", "tap MsgPopupPanel/Button_Ok", "wait 40" };

	private static string Run(string account, params string[] commands)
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
}
