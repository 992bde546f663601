// Stand-in for the NPA SDK's account object (sign-in, billing, push, banners): a guest account per install, no store behind billing.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimpleJSON;
using UnityEngine;

namespace NPA
{
	/// <summary>
	/// Answers each request through the listener on the next frame, as the SDK's callbacks arrive.
	/// Sign-in is a guest account whose user number (npsn), token and npaCode are made once per install
	/// and kept in PlayerPrefs. Billing has no store: a payment answers that nothing was paid, unless a
	/// test called PayForTest for that product first.
	/// </summary>
	public class NPAccount
	{
		public const int FRIEND_FILTER_TYPE_FRIENDS = 0;
		public const int FRIEND_FILTER_TYPE_INVITES = 1;
		public const int LOCAL_PUSH_TYPE_ON = 1;

		private const string KeyNpsn = "NPA.npsn";
		private const string KeyToken = "NPA.npToken";
		private const string KeyNpaCode = "NPA.npaCode";
		private const string KeySignedIn = "NPA.signedIn";
		private const string KeyPushAgree = "NPA.pushAgree";
		private const string KeyGamePlatform = "NPA.gamePlatform";
		private const string KeyMember = "NPA.member";

		private static NPAccount instance;

		private readonly HashSet<string> testPayments = new HashSet<string>();
		private readonly Dictionary<string, string> unfinished = new Dictionary<string, string>();
		private readonly List<NPNotificationData> localPushes = new List<NPNotificationData>();

		public static NPAccount Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new NPAccount();
				}
				return instance;
			}
		}

		/// <summary>
		/// For tests only: the next payment of productId completes, as if the player had paid.
		/// </summary>
		public void PayForTest(string productId)
		{
			testPayments.Add(productId);
		}

		#region Sign-in

		public void EnterToy(INPListener listener)
		{
			Answer(listener, NPRequestTypeTag.ENTER_TOY, SignedIn ? NPErrorCode.NP_SUCCESS : NPErrorCode.NP_ERROR_NOT_LOGGED_IN, null);
		}

		/// <summary>
		/// Signs in as a guest; the first sign-in of the install makes the account. Signing in again while signed in
		/// is the guest's move to a member account (the SDK's login window): the account is a member from then on.
		/// </summary>
		public void Login(INPListener listener)
		{
			if (SignedIn)
			{
				PlayerPrefs.SetInt(KeyMember, 1);
			}
			if (!PlayerPrefs.HasKey(KeyNpsn))
			{
				System.Random random = new System.Random();
				long npsn = 1000000000L + (long)(random.NextDouble() * 8999999999L);
				PlayerPrefs.SetString(KeyNpsn, npsn.ToString(CultureInfo.InvariantCulture));
				PlayerPrefs.SetString(KeyToken, Guid.NewGuid().ToString("N"));
				PlayerPrefs.SetString(KeyNpaCode, Guid.NewGuid().ToString("N").Substring(0, 12).ToUpperInvariant());
			}
			PlayerPrefs.SetInt(KeySignedIn, 1);
			PlayerPrefs.Save();
			Answer(listener, NPRequestTypeTag.LOGIN, NPErrorCode.NP_SUCCESS, null);
		}

		public void Logout(INPListener listener)
		{
			PlayerPrefs.SetInt(KeySignedIn, 0);
			PlayerPrefs.Save();
			Answer(listener, NPRequestTypeTag.LOGOUT, NPErrorCode.NP_SUCCESS, null);
		}

		public void RecoverUser(INPListener listener)
		{
			Login(listener);
		}

		public void UnregisterService(INPListener listener)
		{
			NPErrorCode code = SignedIn ? NPErrorCode.NP_SUCCESS : NPErrorCode.NP_ERROR_NOT_LOGGED_IN;
			if (SignedIn)
			{
				foreach (string key in new string[] { KeyNpsn, KeyToken, KeyNpaCode, KeySignedIn, KeyPushAgree, KeyGamePlatform, KeyMember })
				{
					PlayerPrefs.DeleteKey(key);
				}
				PlayerPrefs.Save();
			}
			Answer(listener, NPRequestTypeTag.UNREGISTER, code, null);
		}

		public void GetUserInfo(INPListener listener)
		{
			if (!SignedIn)
			{
				Answer(listener, NPRequestTypeTag.GET_USER_INFO, NPErrorCode.NP_ERROR_NOT_LOGGED_IN, null);
				return;
			}
			string npsn = PlayerPrefs.GetString(KeyNpsn);
			JObject userInfo = new JObject();
			userInfo["npsn"] = npsn;
			userInfo["name"] = "Guest" + npsn;
			userInfo["memType"] = ((int)(PlayerPrefs.GetInt(KeyMember, 0) == 1 ? NPSnsType.NEXONCOM : NPSnsType.GUEST)).ToString(CultureInfo.InvariantCulture);
			JObject result = new JObject();
			result["npsn"] = npsn;
			result["npToken"] = PlayerPrefs.GetString(KeyToken);
			result["npaCode"] = PlayerPrefs.GetString(KeyNpaCode);
			result["pushAgree"] = PlayerPrefs.GetInt(KeyPushAgree, 0);
			result["npsnUserInfo"] = userInfo;
			Answer(listener, NPRequestTypeTag.GET_USER_INFO, NPErrorCode.NP_SUCCESS, result);
		}

		/// <summary>
		/// The country of this machine's region settings; empty when the machine names none.
		/// </summary>
		public void GetCountryFromServer(INPListener listener)
		{
			string country = RegionInfo.CurrentRegion.TwoLetterISORegionName;
			if (country == "IV")
			{
				country = string.Empty;
			}
			JObject result = new JObject();
			result["country"] = country;
			Answer(listener, NPRequestTypeTag.GET_COUNTRY, SignedIn ? NPErrorCode.NP_SUCCESS : NPErrorCode.NP_ERROR_NOT_LOGGED_IN, result);
		}

		/// <summary>
		/// Sign-in and friends of the social networks are not to be had here: they answer not connected.
		/// </summary>
		public void snsConnect(NPSnsType snsType, INPListener listener)
		{
			Answer(listener, NPRequestTypeTag.SNS_CONNECT, NPErrorCode.NP_ERROR_SNS_NOT_CONNECTED, null);
		}

		public void getSnsConnectionStatus(INPListener listener)
		{
			JArray list = new JArray();
			foreach (string name in new string[] { "facebook", "googleplus", "twitter" })
			{
				JObject sns = new JObject();
				sns["name"] = name;
				sns["isConnect"] = 0;
				list.Add(sns);
			}
			JObject result = new JObject();
			result["list"] = list;
			Answer(listener, NPRequestTypeTag.SNS_GET_CONNECTION_STATUS, NPErrorCode.NP_SUCCESS, result);
		}

		public void getSnsUserInfo(NPSnsType snsType, INPListener listener)
		{
			Answer(listener, NPRequestTypeTag.SNS_GET_USER_INFO, NPErrorCode.NP_ERROR_SNS_NOT_CONNECTED, null);
		}

		public void GetFriends(NPSnsType snsType, int page, int filterType, INPListener listener)
		{
			Answer(listener, NPRequestTypeTag.GET_FRIENDS, NPErrorCode.NP_ERROR_SNS_NOT_CONNECTED, null);
		}

		#endregion

		#region Game platform (achievements)

		public bool IsEnableGamePlatform()
		{
			return PlayerPrefs.GetInt(KeyGamePlatform, 0) == 1;
		}

		public void ConnectGamePlatform(INPListener listener)
		{
			SetGamePlatform(1);
			Answer(listener, NPRequestTypeTag.CONNECT_GAME_PLATFORM, NPErrorCode.NP_SUCCESS, null);
		}

		public void DisconnectGamePlatform(INPListener listener)
		{
			SetGamePlatform(0);
			Answer(listener, NPRequestTypeTag.DISCONNECT_GAME_PLATFORM, NPErrorCode.NP_SUCCESS, null);
		}

		public void LogoutGamePlatform(INPListener listener)
		{
			SetGamePlatform(0);
			Answer(listener, NPRequestTypeTag.LOGOUT_GAME_PLATFORM, NPErrorCode.NP_SUCCESS, null);
		}

		private void SetGamePlatform(int value)
		{
			PlayerPrefs.SetInt(KeyGamePlatform, value);
			PlayerPrefs.Save();
		}

		public void showAchievement(INPListener listener)
		{
			Debug.Log("NPA showAchievement");
		}

		public void unlockAchievement(string achievementId)
		{
			Debug.Log("NPA unlockAchievement " + achievementId);
		}

		#endregion

		#region Billing

		/// <summary>
		/// The store knows no products: the list comes back empty.
		/// </summary>
		public void BillingRequestProducts(List<string> productIds, INPListener listener)
		{
			JObject result = new JObject();
			result["products"] = new JArray();
			Answer(listener, NPRequestTypeTag.BILLING_REQUEST_PRODUCTS, NPErrorCode.NP_SUCCESS, result);
		}

		/// <summary>
		/// Answers that nothing was paid, unless PayForTest was called for the product: then the payment
		/// completes with a stamp token and stays unfinished until BillingFinish gets that token.
		/// </summary>
		public void BillingPayment(string productId, Dictionary<string, string> paymentInfo, INPListener listener)
		{
			if (unfinished.ContainsValue(productId))
			{
				Answer(listener, NPRequestTypeTag.BILLING_PAYMENT, NPErrorCode.NP_ERROR_BILLING_TRANSACTION_ALREADY_EXIST, null);
				return;
			}
			if (!testPayments.Remove(productId))
			{
				Answer(listener, NPRequestTypeTag.BILLING_PAYMENT, NPErrorCode.NP_ERROR_BILLING_USER_CANCELED, null);
				return;
			}
			string stampToken = Guid.NewGuid().ToString("N");
			unfinished[stampToken] = productId;
			JArray transactions = new JArray();
			transactions.Add(Transaction(stampToken, productId));
			JObject result = new JObject();
			result["billingTransactions"] = transactions;
			Answer(listener, NPRequestTypeTag.BILLING_PAYMENT, NPErrorCode.NP_SUCCESS, result);
		}

		/// <summary>
		/// Gives back the paid transactions that were not finished.
		/// </summary>
		public void BillingRestore(INPListener listener)
		{
			JArray transactions = new JArray();
			foreach (KeyValuePair<string, string> kv in unfinished)
			{
				transactions.Add(Transaction(kv.Key, kv.Value));
			}
			JObject result = new JObject();
			result["billingTransactions"] = transactions;
			Answer(listener, NPRequestTypeTag.BILLING_RESTORE, NPErrorCode.NP_SUCCESS, result);
		}

		public void BillingFinish(string stampToken, INPListener listener)
		{
			bool found = stampToken != null && unfinished.Remove(stampToken);
			Answer(listener, NPRequestTypeTag.BILLING_FINISH, found ? NPErrorCode.NP_SUCCESS : NPErrorCode.NP_ERROR_BILLING_TRANSACTION_NOT_FOUND, null);
		}

		private static JObject Transaction(string stampToken, string productId)
		{
			JObject transaction = new JObject();
			transaction["state"] = NPEnum.AsInt(NPBillingTransactionState.PAYMENT_COMPLETED);
			transaction["productId"] = productId;
			transaction["stampToken"] = stampToken;
			return transaction;
		}

		#endregion

		#region Push, banners and screens

		public void pushInit(INPRecvNotificationListener listener, string senderId)
		{
			Debug.Log("NPA pushInit " + senderId);
		}

		public void SetPushAgreement(NPPushAgreementType type, INPListener listener)
		{
			bool agree = type == NPPushAgreementType.PushAgreementTypeAgree;
			PlayerPrefs.SetInt(KeyPushAgree, agree ? 1 : 0);
			PlayerPrefs.Save();
			Answer(listener, agree ? NPRequestTypeTag.SERVER_PUSH_ON : NPRequestTypeTag.SERVER_PUSH_OFF, NPErrorCode.NP_SUCCESS, null);
		}

		public void dispatchLocalPush(NPNotificationData data)
		{
			localPushes.Add(data);
			Debug.Log("NPA local push " + data.NotificationId + " at " + data.Time.Time.ToString("s") + ": " + data.Message);
		}

		public void cancelAllLocalPush()
		{
			localPushes.Clear();
			Debug.Log("NPA local pushes cancelled");
		}

		/// <summary>
		/// There are no banners to show: the banner closes at once.
		/// </summary>
		public void ShowBanner(string group, INPBannerListener listener)
		{
			Debug.Log("NPA ShowBanner " + group);
			SdkCallbacks.Post(listener.OnBannerDismiss);
		}

		public void ShowNotice(INPOnCloseListener listener)
		{
			Debug.Log("NPA ShowNotice");
			NPCloseResult closeResult = new NPCloseResult("notice");
			SdkCallbacks.Post(() => listener.OnClose(closeResult));
		}

		public void ShowPlate(int plateType, NPCSInfo csInfo)
		{
			Debug.Log("NPA ShowPlate " + plateType + ": " + csInfo);
		}

		public void ShowWeb(string title, string url)
		{
			Debug.Log("NPA ShowWeb " + title + ": " + url);
		}

		public void ScreenCapture(INPListener listener)
		{
			Answer(listener, NPRequestTypeTag.DO_CAPTURE, NPErrorCode.NP_SUCCESS, null);
		}

		#endregion

		/// <summary>
		/// Errors that mean the install's sign-in is gone, so the caller signs in again.
		/// </summary>
		public bool isAuthCrashError(int errorCode)
		{
			return errorCode == (int)NPErrorCode.NP_ERROR_NOT_LOGGED_IN;
		}

		private bool SignedIn
		{
			get { return PlayerPrefs.GetInt(KeySignedIn, 0) == 1; }
		}

		private void Answer(INPListener listener, NPRequestTypeTag tag, NPErrorCode code, JObject result)
		{
			JObject json = new JObject();
			json["errorCode"] = (int)code;
			json["errorText"] = code == NPErrorCode.NP_SUCCESS ? string.Empty : code.ToString();
			if (result != null)
			{
				json["result"] = result;
			}
			Debug.Log("NPA " + tag + ": " + json.ToString(Formatting.None));
			NPResult npResult = new NPResult(tag, JSONNode.Wrap(json));
			SdkCallbacks.Post(() => listener.OnResult(npResult));
		}
	}
}
