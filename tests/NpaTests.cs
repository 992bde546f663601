/*
 * Runs guest sign-in and a purchase through the engine loop, advancing frames so each deferred
 * answer lands before the assertions that check it.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	// Sign-in and billing through NPAManager and IAPManager on the NPA stand-in (answers arrive on the next frame).
	[Collection("Engine")]
	public class NpaTests
	{
		/// <summary>
		/// Advances the engine loop one frame per pass, so a count of zero or less runs nothing.
		/// </summary>
		private static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				EngineLoop.Frame();
			}
		}

		[Fact]
		public void GuestSignInReachesUserInfoAndKeepsTheUserNumber()
		{
			EngineLoop.Reset();
			// The wipe gives a clean start, and then only the one preference set below is present.
			PlayerPrefs.DeleteAll();
			PlayerPrefs.SetInt("guest_login_warning", 1);
			// the title screen's login button, whose label the sign-in answer clears
			GameObject button = new GameObject("Button_Login");
			button.transform.parent = new GameObject("UI Root").transform;
			GameObject label = new GameObject("Label");
			label.transform.parent = button.transform;
			label.AddComponent<UILabel>();
			NPAManager.Instance.EnterToy();
			Frames(10);
			Assert.Equal(NPAManager.NPAState.GetUserInfoSuccess, NPAManager.Instance.State);
			Assert.Equal(NPAManager.LoginPlatform.Guest, NPAManager.Instance.loginPlatform);
			ulong npsn = NPAManager.Instance.qwNPSN;
			Assert.True(npsn > 0);
			Assert.False(string.IsNullOrEmpty(NPAManager.Instance.strNPToken));

			// After logout, qwNPSN reads 0, and a second guest sign-in must bring back the same
			// npsn as the first.
			NPAManager.Instance.Logout();
			Frames(2);
			Assert.Equal(0UL, NPAManager.Instance.qwNPSN);
			NPAManager.Instance.EnterToy();
			Frames(10);
			Assert.Equal(NPAManager.NPAState.GetUserInfoSuccess, NPAManager.Instance.State);
			Assert.Equal(npsn, NPAManager.Instance.qwNPSN);
		}

		[Fact]
		public void PurchaseEndsUnpaid()
		{
			EngineLoop.Reset();
			// InProcess is set at once, and three frames later it is clear again while
			// CurrentProductId still reads 5.
			IAPManager.Instance.PurchaseProduct(5);
			Assert.True(IAPManager.Instance.InProcess);
			Frames(3);
			Assert.False(IAPManager.Instance.InProcess);
			Assert.Equal(5, IAPManager.Instance.CurrentProductId);
		}
	}
}
