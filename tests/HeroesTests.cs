using Xunit;

// The hero jobs run as a user runs them: from the lobby's team menu to the team screen, a hero's info and its popups.
[Collection("player")]
public class HeroesTests
{
	private static readonly string[] Lobby = { "wait 3", "tap UI Root/Button_Login", "wait 5", "tap MsgPopupPanel/Button_Ok", "wait 40" };

	private static string Run(params string[] commands)
	{
		string[] all = new string[Lobby.Length + commands.Length];
		Lobby.CopyTo(all, 0);
		commands.CopyTo(all, Lobby.Length);
		return LoginTests.Run("account_named.json", all);
	}

	[Fact]
	public void AHeroThumbOpensItsInfoAndExpBooksRaiseItsLevel()
	{
		string output = Run("tap Menus/Team", "wait 3", "tap PVETeam/Slot4/Hero_3", "wait 2", "screen",
			"tap ButtonExpUp", "wait 2", "tap HeroInfoExpUpIcon_1", "tap HeroInfoExperienceAdd/ButtonApply", "wait 3", "screen");

		// Yuria (account_named.json: level 3, 450 of the 810 xp of level 4 at grade 5) in the story team's fourth slot
		string info = LoginTests.Screen(output, 1);
		Assert.Contains("HeroInfoPopup(Clone)/HeroLevelText: label \"Lv.3\"", info);
		Assert.Contains("HeroInfoPopup(Clone)/HeroExpRate: label \"56 %\"", info);
		Assert.Contains("BaseInfoTab/Characteristics: label \"A priest who keeps allies standing.\"", info);
		// a large exp book (500 xp) takes her to level 4 with 140 of its 1,260 xp; one of the three books is left
		string levelled = LoginTests.Screen(output, 2);
		Assert.Contains("HeroInfoPopup(Clone)/HeroLevelText: label \"Lv.4\"", levelled);
		Assert.Contains("HeroInfoPopup(Clone)/HeroExpRate: label \"11 %\"", levelled);
	}
}
