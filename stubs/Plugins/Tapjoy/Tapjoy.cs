// Stand-in for the Tapjoy Unity SDK (TapjoyUnity): calls are accepted and logged; connect and placement requests are answered, with no content to show.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static event Action OnConnectSuccess;

		public static bool IsConnected { get; private set; }

		/// <summary>
		/// Connects on the next frame and then raises OnConnectSuccess.
		/// </summary>
		public static void Connect(string sdkKey)
		{
			Debug.Log("Tapjoy Connect");
			SdkCallbacks.Post(() =>
			{
				IsConnected = true;
				if (OnConnectSuccess != null)
				{
					OnConnectSuccess();
				}
			});
		}

		public static void SetUserID(string userId)
		{
			Debug.Log("Tapjoy SetUserID " + userId);
		}

		public static void SetUserLevel(int level)
		{
			Debug.Log("Tapjoy SetUserLevel " + level);
		}

		public static void SetUserFriendCount(int count)
		{
			Debug.Log("Tapjoy SetUserFriendCount " + count);
		}

		public static void SetUserCohortVariable(int index, string value)
		{
			Debug.Log("Tapjoy SetUserCohortVariable " + index + " = " + value);
		}

		public static void AddUserTag(string tag)
		{
			Debug.Log("Tapjoy AddUserTag " + tag);
		}

		public static void TrackEvent(string name)
		{
			Debug.Log("Tapjoy TrackEvent " + name);
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2)
		{
			Debug.Log("Tapjoy TrackEvent " + category + ", " + name + ", " + parameter1 + ", " + parameter2);
		}

		public static void TrackPurchase(string productId, string currencyCode, double productPrice, string campaignId)
		{
			Debug.Log("Tapjoy TrackPurchase " + productId + ", " + currencyCode + ", " + productPrice);
		}
	}

	public class TJActionRequest
	{
		public string requestID { get; private set; }
	}

	/// <summary>
	/// A named content slot. A request succeeds on the next frame with no content available, so nothing
	/// is ever ready or shown.
	/// </summary>
	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;

		private readonly string name;

		private TJPlacement(string name)
		{
			this.name = name;
		}

		public static TJPlacement CreatePlacement(string name)
		{
			return new TJPlacement(name);
		}

		public string GetName()
		{
			return name;
		}

		public void RequestContent()
		{
			SdkCallbacks.Post(() =>
			{
				if (OnRequestSuccess != null)
				{
					OnRequestSuccess(this);
				}
			});
		}

		public bool IsContentAvailable()
		{
			return false;
		}

		public bool IsContentReady()
		{
			return false;
		}

		public void ShowContent()
		{
			Debug.Log("Tapjoy ShowContent " + name + ": no content");
		}
	}
}
