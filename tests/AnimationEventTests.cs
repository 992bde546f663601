using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Animation events: a clip's event calls its method on the animation's object when a play passes its time (the engine
// stand-in), and the explore result and reward cutscenes that run through them (the views' "anim" lines), run as a user runs them.
[Collection("Engine")]
public class AnimationEventRuleTests
{
	public class Receiver : MonoBehaviour
	{
		public List<float> Calls = new List<float>();
		public void OnOpened() { Calls.Add(Time.time); }
	}

	[Fact]
	public void AClipsEventFiresOnceAtItsTimeAndNotWhenTheClipIsStoppedBefore()
	{
		EngineLoop.Reset();
		GameObject go = new GameObject("popup");
		go.SetActive(false);
		Receiver receiver = go.AddComponent<Receiver>();
		Animation animation = go.AddComponent<Animation>();
		AnimationClip clip = new AnimationClip { name = "open", length = 1f };
		clip.AddEvent(new AnimationEvent { functionName = "OnOpened", time = 0.5f });
		animation.AddClip(clip, "open");
		animation.clip = clip;

		// the default clip plays as the object becomes active: the event fires when the play passes 0.5 s, and once
		go.SetActive(true);
		EngineLoop.Run(0.4f);
		Assert.Empty(receiver.Calls);
		EngineLoop.Run(0.2f);
		Assert.Single(receiver.Calls);
		Assert.InRange(receiver.Calls[0], 0.5f, 0.55f);
		EngineLoop.Run(2f);
		Assert.Single(receiver.Calls);

		// a play stopped before the event's time fires nothing; shown again, the clip plays and fires again
		animation.Play("open");
		EngineLoop.Run(0.3f);
		animation.Stop();
		EngineLoop.Run(1f);
		Assert.Single(receiver.Calls);
		go.SetActive(false);
		go.SetActive(true);
		EngineLoop.Run(0.6f);
		Assert.Equal(2, receiver.Calls.Count);
	}
}

[Collection("player")]
public class AnimationEventTests
{
	[Fact]
	public void TheAreaRewardsCutsceneAndPopupCloseAndTheNextRewardShows()
	{
		// area 1001's 3-star reward (the card Meteor) after stage 100103's clear, then its 6-star reward (20 bluestones)
		string output = LoginTests.InLobby("account_named.json",
			"tap Menus/Explore", "wait 2", "tap chapter1/Area1", "tap Stage_100103", "tap Panel_Stage/ButtonStart", "wait 2",
			"tap ButtonStartStage", "wait 60", "tap SceneEndingUIRoot/TouchUI", "wait 10", "screen", "tap ButtonExit", "wait 5",
			"tap Rewards/Star1/AreaRewardUnitPrefab(Clone)", "tap RewardInfoPopup/Btn_Active", "wait 3", "screen",
			"tap GetStrategyCardCutscene/TouchToFinish", "wait 3", "screen", "tap GetItemCutscene/TouchArea", "screen",
			"tap Rewards/Star2/AreaRewardUnitPrefab(Clone)", "tap RewardInfoPopup/Btn_Active", "wait 3", "screen",
			"tap GetItemCutscene/TouchArea", "screen");

		// the result's PVE_Win animation starts the heroes' exp count at its event: it has counted up to the clear's exp
		Assert.Contains("PVEStageResult/trWinSecond/HeroExp/value: label \"63(+3)\"", LoginTests.Screen(output, 1));
		Assert.Contains("GetStrategyCardCutscene/2/CardName: label \"Meteor\"", LoginTests.Screen(output, 2));
		// the card's touch ends its cutscene; the get-item popup lists the card once its opening animation has ended
		string popup = LoginTests.Screen(output, 3);
		Assert.DoesNotContain("GetStrategyCardCutscene", popup);
		Assert.Contains("GetItemCutscene/ItemGrid/GetItemCutsceneIconPrefab(Clone)/ItemIconPos/item_13_2_1: button", popup);
		Assert.DoesNotContain("GetItemCutscene", LoginTests.Screen(output, 4));
		// the next reward shows in the popup again, and its touch closes it
		string next = LoginTests.Screen(output, 5);
		Assert.Contains("GetItemCutscene/ItemGrid/GetItemCutsceneIconPrefab(Clone)/ItemIconPos/item_2_2_20/Count: label \"20\"", next);
		Assert.Contains("cash: label \"2,520\"", next);
		Assert.DoesNotContain("GetItemCutscene", LoginTests.Screen(output, 6));
	}
}
