/*
 * Drives UI components inside the engine loop. Most tests load a scene holding one component
 * through LoadSceneWith, then use UICamera taps, UIGrid.Reposition, or elapsed frames and seconds
 * on EngineLoop. The Engine collection keeps these tests from running in parallel, because
 * EngineLoop and UICamera state is static.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The NGUI stand-in as the game's screens use it: taps run button handlers, grids lay out, tweens and bars run over time.
	[Collection("Engine")]
	public class PluginTests
	{
		public class Handler : MonoBehaviour
		{
			public List<string> Calls = new List<string>();
			/// <summary>
			/// Also records whether UIEventTrigger.current is set while the handler runs.
			/// </summary>
			void OnSlot(int slot) { Calls.Add("slot " + slot + " " + (UIEventTrigger.current != null)); }
		}

		static T LoadSceneWith<T>() where T : Component
		{
			EngineLoop.Reset();
			// Every scene loaded from here on gets component T, whatever the scene's name. The
			// extra frame lets it start before FindObjectOfType looks it up.
			EngineLoop.SceneComponents = name => new[] { typeof(T) };
			EngineLoop.LoadScene("PluginTest");
			EngineLoop.Frame();
			return Object.FindObjectOfType<T>();
		}

		[Fact]
		public void TapRunsTheButtonsHandlersUnlessInputIsBlocked()
		{
			SceneCommonDevMessage box = LoadSceneWith<SceneCommonDevMessage>();
			// SetText works while the box is inactive, and each call adds a new line, which gives
			// "a\nb".
			box.gameObject.SetActive(false);
			box.SetText("a");
			box.SetText("b");
			Assert.Equal("a\nb", box.GetComponentInChildren<UILabel>().text);

			// the close button's onClick names the box's method, as the prefab binds it
			GameObject close = NGUITools.AddChild(box.gameObject, null);
			UIButton button = close.AddComponent<UIButton>();
			// The handler is bound by method name, so renaming OnClickClose would break the tap.
			button.onClick.Add(new EventDelegate(box, "OnClickClose"));
			// While BlockInteraction is set, Tap returns false and runs no handler.
			UICamera.BlockInteraction = true;
			Assert.False(UICamera.Tap(close));
			Assert.True(box.gameObject.activeSelf);
			UICamera.BlockInteraction = false;
			Assert.True(UICamera.Tap(close));
			Assert.False(box.gameObject.activeSelf);

			// a trigger's handler gets the parameter the game sets on the delegate
			Handler h = new GameObject("h").AddComponent<Handler>();
			UIEventTrigger trigger = h.gameObject.AddComponent<UIEventTrigger>();
			EventDelegate del = new EventDelegate(h, "OnSlot");
			// Parameter 0 is filled before Set binds the delegate, so the tap calls OnSlot(3).
			// After the tap, current is null again.
			del.parameters[0].value = 3;
			EventDelegate.Set(trigger.onClick, del);
			UICamera.Tap(h.gameObject);
			Assert.Equal(new[] { "slot 3 True" }, h.Calls);
			Assert.Null(UIEventTrigger.current);
		}

		[Fact]
		public void GridPlacesActiveChildrenInSortedCells()
		{
			EngineLoop.Reset();
			UIGrid grid = new GameObject("grid").AddComponent<UIGrid>();
			grid.cellWidth = 100f;
			grid.cellHeight = 50f;
			grid.maxPerLine = 2;
			grid.sorting = UIGrid.Sorting.Alphabetic;
			foreach (string n in new[] { "d", "b", "x", "a", "c" })
				NGUITools.AddChild(grid.gameObject, null).name = n;
			// The inactive x is skipped. The sorted a, b, c, d fill rows of two, 100 apart in x
			// and 50 apart downward in y, so c starts the second row at (0, -50).
			grid.transform.Find("x").gameObject.SetActive(false);
			grid.Reposition();
			Assert.Equal(new Vector3(0f, 0f, 0f), grid.transform.Find("a").localPosition);
			Assert.Equal(new Vector3(100f, 0f, 0f), grid.transform.Find("b").localPosition);
			Assert.Equal(new Vector3(0f, -50f, 0f), grid.transform.Find("c").localPosition);
			Assert.Equal(new Vector3(100f, -50f, 0f), grid.transform.Find("d").localPosition);
		}

		[Fact]
		public void EnablingATweenResetPlaysItsTweensOnceThenFinishes()
		{
			TweenReset reset = LoadSceneWith<TweenReset>();
			GameObject go = reset.gameObject;
			go.SetActive(false);
			TweenPosition tween = go.AddComponent<TweenPosition>();
			tween.enabled = false;
			tween.from = Vector3.zero;
			tween.to = new Vector3(10f, 0f, 0f);
			tween.delay = 0.5f;
			tween.duration = 1f;
			int finished = 0;
			tween.onFinished.Add(new EventDelegate(() => finished++));
			// TweenList is private, so reflection puts this tween in it as the only one the reset
			// plays.
			typeof(TweenReset).GetField("TweenList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.SetValue(reset, new UITweener[] { tween });

			go.SetActive(true);
			// At 0.4 s the 0.5 s delay is still running, so x is 0. At 1.0 s the tween is partway.
			// At 2.0 s it reaches 10, fires onFinished once and disables itself.
			EngineLoop.Run(0.4f);
			Assert.Equal(0f, tween.transform.localPosition.x);
			EngineLoop.Run(0.6f);
			Assert.InRange(tween.transform.localPosition.x, 0.5f, 9.5f);
			EngineLoop.Run(1f);
			Assert.Equal(10f, tween.transform.localPosition.x);
			Assert.Equal(1, finished);
			Assert.False(tween.enabled);

			// disabling rewinds, enabling plays again from the start
			go.SetActive(false);
			Assert.Equal(0f, tween.transform.localPosition.x);
			go.SetActive(true);
			EngineLoop.Run(2f);
			Assert.Equal(2, finished);
		}

		[Fact]
		public void ExpGaugeLoopsOncePerLevelGainedThenSettles()
		{
			HeroThumbExpController hero = LoadSceneWith<HeroThumbExpController>();
			UIProgressBar bar = hero.transform.Find("ExpGauge").GetComponent<UIProgressBar>();
			hero.SetInitialLevelAndExp(3, 0.5f);
			Assert.Equal(0.5f, bar.mLerpValue);

			// Going from level 3 to level 5 makes the bar fill and wrap twice, each wrap seen as a
			// drop in mLerpValue, before it settles at 0.25 within 90 frames.
			hero.UpdateLevelAndExp(5, 0.25f);
			int wraps = 0;
			float last = bar.mLerpValue;
			for (int i = 0; i < 90; ++i)
			{
				EngineLoop.Frame();
				if (bar.mLerpValue < last) ++wraps;
				last = bar.mLerpValue;
			}
			Assert.Equal(2, wraps);
			Assert.Equal(0.25f, bar.mLerpValue);
			Assert.Equal(0.25f, bar.value);
		}
	}
}
