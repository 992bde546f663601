using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The start-up job run as a user runs it: the player program (the README's start command) with piped commands, on a fresh
// install (its own data folder), against the game server stand-in it starts with the account file given.
[Collection("player")]
public class LoginTests
{
	internal static string Root()
	{
		string root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "Game.sln")))
		{
			root = Path.GetDirectoryName(root);
		}
		return root;
	}

	// A copy of the game's data (002_A/Data) that the client and the server stand-in of one run read, on a port of its own.
	private static string CopyData(int port)
	{
		string data = Path.Combine(Path.GetTempPath(), "login-test-data-" + Guid.NewGuid().ToString("N"));
		string shipped = Path.Combine(Root(), "002_A", "Data");
		foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(data, Path.GetRelativePath(shipped, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		string settings = Path.Combine(data, "settings");
		File.WriteAllText(settings, File.ReadAllText(settings).Replace("5600", port.ToString()));
		return data;
	}

	private static int FreePort()
	{
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	// account: the server stand-in's seed file.
	internal static string Run(string account, params string[] commands)
	{
		return RunIn(Path.Combine(Path.GetTempPath(), "login-test-" + Guid.NewGuid().ToString("N")), account, commands);
	}

	// The taps from the start to the lobby of an existing account.
	internal static readonly string[] ToLobby = { "wait 3", "tap UI Root/Button_Login", "wait 5", "tap MsgPopupPanel/Button_Ok", "wait 40" };

	// The lobby's taps, then the commands.
	internal static string[] FromLobby(params string[] commands)
	{
		return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(ToLobby, commands));
	}

	// Logs in to the lobby, then runs the commands.
	internal static string InLobby(string account, params string[] commands)
	{
		return Run(account, FromLobby(commands));
	}

	// What the last run wrote to standard error (the engine's logged exceptions among it).
	[ThreadStatic]
	internal static string Errors;

	// The exceptions that the next run logs and the test expects, each named by a part of its text (type, file:line).
	[ThreadStatic]
	internal static string[] Expected;

	private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, int> Ports = new System.Collections.Concurrent.ConcurrentDictionary<string, int>();

	// install: the install's data folder (GAME_DATA_PATH); a run after another on the same folder finds what that one left
	internal static string RunIn(string install, string account, params string[] commands)
	{
		string[] expected = Expected ?? new string[0];
		Expected = null;
		string root = Root();
		// the install's server keeps its address (the client deletes an install's files when the server changes)
		int port = Ports.GetOrAdd(install, i => FreePort());
		string data = CopyData(port);
		// tests/bin/<Configuration>/<framework>/: the player is built in the same configuration
		string configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "run --no-build -c " + configuration + " --project stubs/Player -- account=" + account + " port=" + port + " data=" + data + " dbOutput=" + Path.Combine(data, "csvdb.db"))
		{
			WorkingDirectory = root,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		start.Environment["GAME_DATA_PATH"] = install;
		start.Environment["GAME_STREAMING_ASSETS_PATH"] = data;
		using (Process player = Process.Start(start))
		{
			System.Text.StringBuilder errors = new System.Text.StringBuilder();
			player.ErrorDataReceived += (s, e) => errors.AppendLine(e.Data);
			player.BeginErrorReadLine();
			player.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
			player.StandardInput.Close();
			string output = player.StandardOutput.ReadToEnd();
			Assert.True(player.WaitForExit(180000));
			player.WaitForExit();
			Errors = errors.ToString();
			Assert.True(output.Contains("scene: "), output + errors);
			// an exception that the engine logged fails the run, unless the test expects it
			MatchCollection logged = Regex.Matches(Errors, @"^Exception: [\s\S]*?(?=^(Exception|Error|Warning): |\z)", RegexOptions.Multiline);
			foreach (Match e in logged)
				Assert.True(expected.Any(x => e.Value.Contains(x)), "the run logged " + e.Value);
			foreach (string x in expected)
				Assert.True(logged.Any(e => e.Value.Contains(x)), "the run did not log " + x);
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
		string output = Run("account_named.json",
			"wait 3", "tap UI Root/Button_Login", "wait 5", "tap MsgPopupPanel/Button_Ok", "wait 40", "screen",
			"tap UI Root/DragHandler", "tap UI Root/DragHandler", "tap Menus/Conquest", "screen", "tap MsgPopupPanel/Button_Confirm",
			"tap UI Root/accountInfoPanel", "screen",
			"tap Panel_AccountInfoPopup/btnMigration", "tap MsgPopupPanel/Button_Confirm", "wait 5", "scene");

		// the lobby shows account_named.json's account: Tester, rank 5, 120000 gold, 2500 cash
		string lobby = Screen(output, 1);
		Assert.StartsWith("SceneMain", lobby);
		Assert.Contains("accountInfoPanel/accountName: label \"Tester\"", lobby);
		Assert.Contains("accountInfoPanel/accountRank: label \"5\"", lobby);
		Assert.Contains("gold: label \"120,000\"", lobby);
		Assert.Contains("cash: label \"2,500\"", lobby);
		Assert.Contains("Menus/Arena/Name: label \"Arena\"", lobby);
		// the lobby hero's taps play the common main pose's touch action (EffectData/00000_HeroCommon), with no exception logged
		// a menu above the account's rank says so (Conquest opens at rank 9); the account info popup opens from the lobby
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"Reach account rank 9 to use this feature.\"", Screen(output, 2));
		string popup = Screen(output, 3);
		Assert.Contains("Panel_AccountInfoPopup/nickNameLabel: label \"Tester\"", popup);
		Assert.Contains("Panel_AccountInfoPopup/btnMigration: button", popup);
		// a guest's move to a member account logs out of the game: back to the title
		Assert.StartsWith("SceneTitle", Screen(output, 4));
	}

	[Fact]
	public void ANewAccountPlaysThePrologueNamesItselfPicksATeamAndReachesTheLobby()
	{
		string[] talk = { "tap BackAlpha", "wait 2" };
		string output = Run("account.json",
			"wait 3", "tap UI Root/Button_Login", "wait 3", "tap UI Root/MsgPopupPanel/Button_Ok", "wait 20", "tap ButtonSkip", "wait 10", "screen",
			"tap UI Root/Panel_Tutorial(Clone)/tutorialBalloon/back_alpha", "wait 120", "tap UI Root/SceneEndingUIRoot/TouchUI", "wait 10", "screen",
			"tap UI Root/Panel_Tutorial(Clone)/tutorialBalloon/back_alpha", "wait 120",
			"tap UI Root/Panel_Tutorial(Clone)/tutorialBalloon/back_alpha", "wait 10", "scene",
			talk[0], talk[1], talk[0], talk[1], talk[0], talk[1], talk[0], talk[1], talk[0], talk[1],
			// the code's own check refuses a one-letter name; then a name, a starter team and its confirmation
			"type nicknameLabel R", "tap NicknamePanel/ButtonEnter", "screen", "tap MsgPopupPanel/Button_Confirm",
			"type nicknameLabel Rookie", "tap NicknamePanel/ButtonEnter", "tap MsgPopupPanel/Button_Ok", "wait 1", "screen", "tap HeroesPanel", "wait 0.5", "screen",
			"wait 7", "tap ScreenFadeOutAndIn", "tap TeamGrid/Team1", "tap TeamListPanel/ButtonSelect", "wait 2", "tap TeamSelectionPanel/ConfirmSelectButton", "wait 30", "screen");

		// the prologue battle (run by the battle library) pauses at its tutorial's frame, and after the won battle and the
		// touch on the ending UI shows the ending step; the prologue raid follows, and its end opens the account creation
		string paused = Screen(output, 1);
		Assert.StartsWith("SceneBattleProloguePvE", paused);
		Assert.Contains("tutorialBalloon/textLabel: label \"Enemies ahead!", paused);
		Assert.Contains("tutorialBalloon/textLabel: label \"Victory!", Screen(output, 2));
		Assert.StartsWith("SceneAccountCreate", Screen(output, 3));
		Assert.Contains("MsgPopupPanel/PopupMessage: label \"A nickname needs at least 2 characters.\"", Screen(output, 4));
		// the named account sees the starter teams' four heroes before the team list
		Assert.Contains("HeroesPanel/Pos4/AccountCreateHeroUnit(Clone)/HeroPos/HeroThumbLarge(Clone)/Class: sprite", Screen(output, 5));
		// a touch on them goes on to the team list at once (not after their 3 s); each step's fade hides itself at its tween's end
		Assert.Contains("TeamListPanel/ButtonSelect: button", Screen(output, 6));
		Assert.Contains("no active object ScreenFadeOutAndIn", output);
		// the lobby shows the new account: its name, rank 1 and account.json's 5000 gold
		string lobby = Screen(output, 7);
		Assert.StartsWith("SceneMain", lobby);
		Assert.Contains("accountInfoPanel/accountName: label \"Rookie\"", lobby);
		Assert.Contains("accountInfoPanel/accountRank: label \"1\"", lobby);
		Assert.Contains("gold: label \"5,000\"", lobby);
	}
}
