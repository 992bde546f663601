using Xunit;

// A new account's prologue as a user plays it: the cutscene skipped, the prologue battle run by the battle library through
// the scene's states, its tutorial steps (a pause balloon, the ending balloon after the ending touch), then the prologue raid.
[Collection("player")]
public class PrologueTests
{
	[Fact]
	public void ANewAccountPlaysThePrologueBattleIntoTheRaid()
	{
		string output = LoginTests.Run("account=account.json",
			"wait 3", "tap UI Root/Button_Login", "wait 3", "tap UI Root/MsgPopupPanel/Button_Ok", "wait 20", "tap ButtonSkip", "wait 10", "screen",
			"tap UI Root/Panel_Tutorial(Clone)/tutorialBalloon/back_alpha", "wait 120", "tap UI Root/SceneEndingUIRoot/TouchUI", "wait 10", "screen",
			"tap UI Root/Panel_Tutorial(Clone)/tutorialBalloon/back_alpha", "wait 10", "scene");

		// the battle pauses at the tutorial's frame with its balloon
		string paused = LoginTests.Screen(output, 1);
		Assert.StartsWith("SceneBattleProloguePvE", paused);
		Assert.Contains("tutorialBalloon/textLabel: label \"적이 나타났다!", paused);
		// after the won battle and the touch on the ending UI, the ending step's balloon
		string ending = LoginTests.Screen(output, 2);
		Assert.StartsWith("SceneBattleProloguePvE", ending);
		Assert.Contains("tutorialBalloon/textLabel: label \"승리했다!", ending);
		// its touch completes the prologue battle: the raid follows
		Assert.StartsWith("SceneBattlePrologueRaid", LoginTests.Screen(output, 3));
	}
}
