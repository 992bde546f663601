using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// The start-up job run as a user runs it: the player program (the README's start command) with piped commands, on a fresh
// install (its own data folder), against the game server stand-in it starts with the account file given.
[Collection("player")] // one player at a time: each starts the game server on its port
public class LoginTests
{
	private static string Root()
	{
		string root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "Game.sln")))
		{
			root = Path.GetDirectoryName(root);
		}
		return root;
	}

	// serverArguments: name=value settings of the game server stand-in (account=..., data=...)
	internal static string Run(string serverArguments, params string[] commands)
	{
		string root = Root();
		// tests/bin/<Configuration>/<framework>/: the player is built in the same configuration
		string configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "run --no-build -c " + configuration + " --project stubs/Player -- " + serverArguments)
		{
			WorkingDirectory = root,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		start.Environment["GAME_DATA_PATH"] = Path.Combine(Path.GetTempPath(), "login-test-" + Guid.NewGuid().ToString("N"));
		using (Process player = Process.Start(start))
		{
			System.Text.StringBuilder errors = new System.Text.StringBuilder();
			player.ErrorDataReceived += (s, e) => errors.AppendLine(e.Data);
			player.BeginErrorReadLine();
			player.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
			player.StandardInput.Close();
			string output = player.StandardOutput.ReadToEnd();
			Assert.True(player.WaitForExit(180000));
			Assert.True(output.Contains("scene: "), output + errors);
			return output;
		}
	}

	// What the index-th "screen" or "scene" command printed (the scene's name, then the screen's lines).
	internal static string Screen(string output, int index)
	{
		string[] screens = output.Split("scene: ");
		return screens[index];
	}

	[Fact]
	public void AnExistingAccountReachesTheLobbyWithItsValuesAndLeavesForTheTitle()
	{
		string output = Run("account=account_named.json",
			"wait 3", "tap UI Root/Button_Login", "wait 5", "tap MsgPopupPanel/Button_Ok", "wait 40", "screen",
			"tap UI Root/accountInfoPanel", "screen",
			"tap Panel_AccountInfoPopup/btnMigration", "tap MsgPopupPanel/Button_Confirm", "wait 5", "scene");

		// the lobby shows account_named.json's account: Tester, rank 5, 120000 gold, 2500 cash
		string lobby = Screen(output, 1);
		Assert.StartsWith("SceneMain", lobby);
		Assert.Contains("accountInfoPanel/accountName: label \"Tester\"", lobby);
		Assert.Contains("accountInfoPanel/accountRank: label \"5\"", lobby);
		Assert.Contains("gold: label \"120,000\"", lobby);
		Assert.Contains("cash: label \"2,500\"", lobby);
		// the account info popup opens from it
		string popup = Screen(output, 2);
		Assert.Contains("Panel_AccountInfoPopup/nickNameLabel: label \"Tester\"", popup);
		Assert.Contains("Panel_AccountInfoPopup/btnMigration: button", popup);
		// a guest's move to a member account logs out of the game: back to the title
		Assert.StartsWith("SceneTitle", Screen(output, 3));
	}

	[Fact]
	public void ANewAccountGoesToThePrologueOrWithThePrologueSkippedNamesItselfPicksATeamAndReachesTheLobby()
	{
		string[] login = { "wait 3", "tap UI Root/Button_Login", "wait 5", "tap MsgPopupPanel/Button_Ok", "wait 30" };
		// the shipped data: a new account (account.json, no nickname) is sent to the prologue
		Assert.StartsWith("ScenePrologue", Screen(Run("account=account.json", login[0], login[1], login[2], login[3], login[4], "scene"), 1));

		// the game constant SkipPrologue sends it to the account creation instead
		string data = Path.Combine(Path.GetTempPath(), "login-test-data-" + Guid.NewGuid().ToString("N"));
		foreach (string file in Directory.GetFiles(Path.Combine(Root(), "002_A", "Data"), "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(data, Path.GetRelativePath(Path.Combine(Root(), "002_A", "Data"), file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		string constants = Path.Combine(data, "db", "GameConstantCSV.csv");
		File.WriteAllText(constants, File.ReadAllText(constants).Replace("SkipPrologue,0", "SkipPrologue,1"));
		string[] talk = { "tap BackAlpha", "wait 2", "tap BackAlpha", "wait 2", "tap BackAlpha", "wait 2", "tap BackAlpha", "wait 2", "tap BackAlpha", "wait 2" };
		string output = Run("account=account.json data=" + data, login[0], login[1], login[2], login[3], login[4], "scene",
			talk[0], talk[1], talk[2], talk[3], talk[4], talk[5], talk[6], talk[7], talk[8], talk[9],
			// the code's own check refuses a one-letter name; then a name, a starter team and its confirmation
			"type nicknameLabel R", "tap NicknamePanel/ButtonEnter", "screen", "tap MsgPopupPanel/Button_Confirm",
			"type nicknameLabel Rookie", "tap NicknamePanel/ButtonEnter", "tap MsgPopupPanel/Button_Ok", "wait 8",
			"tap TeamGrid/Team1", "tap TeamListPanel/ButtonSelect", "wait 2", "tap TeamSelectionPanel/ConfirmSelectButton", "wait 30", "screen");

		Assert.StartsWith("SceneAccountCreate", Screen(output, 1));
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"A nickname needs at least 2 characters.\"", Screen(output, 2));
		// the lobby shows the new account: its name, rank 1 and account.json's 5000 gold
		string lobby = Screen(output, 3);
		Assert.StartsWith("SceneMain", lobby);
		Assert.Contains("accountInfoPanel/accountName: label \"Rookie\"", lobby);
		Assert.Contains("accountInfoPanel/accountRank: label \"1\"", lobby);
		Assert.Contains("gold: label \"5,000\"", lobby);
	}
}
