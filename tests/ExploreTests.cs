using Xunit;

// The explore campaign run as a user runs it: the player with piped commands, logged in with account_named.json (LobbyTests.Run).
[Collection("player")]
public class ExploreTests
{
	[Fact]
	public void AnExploreBattleIsWonAndItsClearReachesTheBook()
	{
		string output = LobbyTests.Run("account_named.json",
			"tap Menus/Explore", "wait 2", "screen", "tap chapter1/Area1", "tap Stage_100103", "tap Panel_Stage/ButtonStart", "wait 2",
			"tap ButtonStartStage", "wait 10", "screen", "wait 50", "tap SceneEndingUIRoot/TouchUI", "wait 10", "screen",
			"tap ButtonExit", "wait 5", "screen");

		// the book: area 1001 has 5 of its 9 stars (stages 100101 and 100102), area 1002 is closed
		string book = LoginTests.Screen(output, 1);
		Assert.StartsWith("SceneExploreBook", book);
		Assert.Contains("chapter1/Area1/name/star_count: label \"5/9\"", book);
		Assert.DoesNotContain("chapter1/Area2/name/star_count", book);
		// stage 100103's battle runs in the battle library and is won; its result offers the next stage
		Assert.Contains("UI_Title: label \"Green Plains - 3\"", LoginTests.Screen(output, 2));
		string result = LoginTests.Screen(output, 3);
		Assert.Contains("PVEStageResult/Buttons/ButtonNext: button", result);
		// back in the book: the clear's stars, gold and a play of the stage are counted, its energy spent, area 1002 opened
		string back = LoginTests.Screen(output, 4);
		Assert.StartsWith("SceneExploreBook", back);
		Assert.Contains("Stage_100103/RemainStageCount: label \"[FFFFFF]9[-] / 10\"", back);
		Assert.Contains("energy: label \"54/70\"", back);
		Assert.Contains("gold: label \"120,300\"", back);
		Assert.Contains("chapter1/Area2/name/star_count: label \"0/9\"", back);
	}

	[Fact]
	public void AChosenStrategyCardIsCastInTheBattle()
	{
		string output = LobbyTests.Run("account_named.json",
			"tap Menus/Explore", "wait 2", "tap chapter1/Area1", "tap Stage_100103", "tap Panel_Stage/ButtonStart", "wait 2",
			"tap CardStatusUI/Slot1", "screen", "tap StrategyCard_1", "tap ButtonClose", "screen",
			"tap ButtonStartStage", "wait 6", "screen", "tap StrategyCards/Card1", "wait 2", "screen");

		// the card list shows the account's card of the red tab (Rally, from AuthSync's StrategycardList); the chosen one fills slot 1
		Assert.Contains("CardListGrid/StrategyCard_1/CardName: label \"Rally\"", LoginTests.Screen(output, 1));
		Assert.Contains("CardStatusUI/Slot1/StrategyCard_1/CardName: label \"Rally\"", LoginTests.Screen(output, 2));
		// the battle gives it a button; a tap casts it: its info shows and the used card's button goes
		Assert.Contains("StrategyCards/Card1/name: label \"Rally\"", LoginTests.Screen(output, 3));
		string cast = LoginTests.Screen(output, 4);
		Assert.Contains("CardInfoPanel/Card/desc: label \"Raises the attack of every ally.\"", cast);
		Assert.DoesNotContain("StrategyCards/Card1", cast);
	}
}
