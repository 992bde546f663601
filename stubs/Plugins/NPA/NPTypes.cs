// Stand-in for the NPA SDK's (sign-in, billing, push, banners) result types, listener interfaces and enums, as NPAManager uses them.
using System;
using System.Collections.Generic;
using SimpleJSON;

namespace NPA
{
	public enum NPErrorCode
	{
		NP_SUCCESS = 0,
		/// <summary>No signed-in account on this install; the caller signs in again.</summary>
		NP_ERROR_NOT_LOGGED_IN = 1,
		NP_ERROR_SNS_NOT_CONNECTED = 2,
		NP_ERROR_REQUIRE_TOS = 3,
		NP_ERROR_REQUIRE_NEXONCOM_NEW_ACCOUNT = 4,
		NP_ERROR_BILLING_TRANSACTION_NOT_FOUND = 5,
		/// <summary>The payment was not made (IAPManager shows it as a cancel).</summary>
		NP_ERROR_BILLING_USER_CANCELED = 100200,
		/// <summary>A paid transaction of the product is not finished yet (IAPManager asks for a restore).</summary>
		NP_ERROR_BILLING_TRANSACTION_ALREADY_EXIST = 100201,
	}

	public enum NPAuthErrorCode
	{
		NP_SUCCESS = 0,
	}

	public enum NPRequestTypeTag
	{
		ENTER_TOY,
		LOGIN,
		LOGIN_QUICK_WEB,
		LOGIN_QUICK_APP,
		LOGIN_CREDENTIAL,
		LOGIN_HEADLESS,
		LOGOUT,
		GET_USER_INFO,
		GET_COUNTRY,
		SNS_CONNECT,
		SNS_GET_CONNECTION_STATUS,
		SNS_GET_USER_INFO,
		GET_FRIENDS,
		SERVER_PUSH_ON,
		SERVER_PUSH_OFF,
		DO_CAPTURE,
		CONNECT_GAME_PLATFORM,
		DISCONNECT_GAME_PLATFORM,
		LOGOUT_GAME_PLATFORM,
		BILLING_REQUEST_PRODUCTS,
		BILLING_PAYMENT,
		BILLING_RESTORE,
		BILLING_FINISH,
		UNREGISTER,
	}

	/// <summary>Values are the memType numbers of the user info.</summary>
	public enum NPSnsType
	{
		GUEST = 1,
		GAME_PLATFORM = 2,
		NEXONCOM = 3,
		FACEBOOK = 4,
		GOOGLEPLUS = 5,
	}

	public enum NPPushAgreementType
	{
		PushAgreementTypeAgree,
		PushAgreementTypeDisagree,
	}

	public enum NPBillingTransactionState
	{
		PAYMENT_COMPLETED = 1,
	}

	public static class NPEnum
	{
		public static int AsInt(Enum value)
		{
			return Convert.ToInt32(value);
		}
	}

	public class NPResult
	{
		public NPRequestTypeTag requestTag { get; private set; }
		public JSONNode resultJson { get; private set; }

		internal NPResult(NPRequestTypeTag requestTag, JSONNode resultJson)
		{
			this.requestTag = requestTag;
			this.resultJson = resultJson;
		}
	}

	public class NPCloseResult
	{
		public string screenName { get; private set; }

		internal NPCloseResult(string screenName)
		{
			this.screenName = screenName;
		}
	}

	/// <summary>Customer-service fields shown on the help plate.</summary>
	public class NPCSInfo
	{
		private readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		public object this[string key]
		{
			get
			{
				object value;
				return fields.TryGetValue(key, out value) ? value : null;
			}
			set { fields[key] = value; }
		}

		public override string ToString()
		{
			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, object> kv in fields)
			{
				parts.Add(kv.Key + "=" + kv.Value);
			}
			return string.Join(", ", parts.ToArray());
		}
	}

	public class NPNotificationTime
	{
		internal DateTime Time { get; private set; }

		public NPNotificationTime(int year, int month, int day, int hour, int minute, int second)
		{
			Time = new DateTime(year, month, day, hour, minute, second);
		}
	}

	public class NPNotificationData
	{
		internal int NotificationId { get; private set; }
		internal string Message { get; private set; }
		internal string Title { get; private set; }
		internal NPNotificationTime Time { get; private set; }
		internal int Type { get; private set; }

		public NPNotificationData(int notificationId, string message, string title, NPNotificationTime time, int type)
		{
			NotificationId = notificationId;
			Message = message;
			Title = title;
			Time = time;
			Type = type;
		}
	}

	public interface INPListenerType
	{
	}

	public interface INPListener : INPListenerType
	{
		void OnResult(NPResult npResult);
	}

	public interface INPRecvNotificationListener : INPListenerType
	{
		void OnRecvNotification(JSONNode recvNotification);
	}

	public interface INPBannerListener : INPListenerType
	{
		void OnBannerClick(string landInfo);
		void OnBannerFailed(NPResult npResult);
		void OnBannerDismiss();
	}

	public interface INPOnCloseListener : INPListenerType
	{
		void OnClose(NPCloseResult closeResult);
	}
}
