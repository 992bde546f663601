/*
 * Wraps the NPA account SDK singleton for a Unity game. Public methods forward login, user info,
 * SNS, game platform, billing, push and banner requests to NPAccount with this object as the
 * listener. The SDK answers through OnResult, which branches on the request tag and chains the
 * next step. The login chain runs EnterToy, then user info, then country, then an optional game
 * platform connect, and ends by setting State. Completed purchases go into verifyQueue and are
 * drained one at a time. Each entry goes through the game server and then BillingFinish, and each
 * BILLING_FINISH result pulls the next entry.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using NPA;
using Assets.GameClient.Script.Base;

/// <summary>
/// Scene singleton that acts as the listener for every SDK callback interface; Instance casts the
/// base class's stored component to this type.
/// </summary>
public class NPAManager : SingletonAsComponent<NPAManager>,
	NPA.INPListener,
	INPRecvNotificationListener,
	INPBannerListener, 
	INPOnCloseListener,
	INPListenerType
{
	/// <summary>
	/// Set to None in Awake, EnterToy and logout, to Failed by RetryLogin, and to
	/// GetUserInfoSuccess once the country lookup and optional platform connect have finished.
	/// </summary>
	public NPAState State { get; set; }
	public LoginPlatform loginPlatform = LoginPlatform.None;
	/// <summary>
	/// Gates every Facebook request below. It is set by an SNS_CONNECT success or by the facebook
	/// entry of a connection-status result, and it is cleared on logout.
	/// </summary>
	public bool bFacebookConnected;

	public static NPAManager Instance
	{
		get { return (NPAManager)_Instance; }
	}

	/// <summary>
	/// Filled from the GET_USER_INFO result and reset to 0 on logout; appended to web view URLs and
	/// to payment info.
	/// </summary>
	public ulong qwNPSN { get; set; }
	/// <summary>
	/// Keyed by store product id; rebuilt on each successful product-list result and read at
	/// BILLING_FINISH for the currency and price.
	/// </summary>
	public Dictionary<string, ProductInfo> ProductInfoDic = new Dictionary<string, ProductInfo>();
	/// <summary>
	/// Keyed by friend npsn, so a friend returned twice overwrites the earlier entry; it is never
	/// cleared in this class.
	/// </summary>
	public Dictionary<ulong, FacebookInfo> FacebookFriendsDic = new Dictionary<ulong, FacebookInfo>();
	public List<FacebookInfo> FacebookInvitesList = new List<FacebookInfo>();

	/// <summary>
	/// Completed billing transactions awaiting server verification; filled by payment and restore
	/// results and drained by verifyIfNeed.
	/// </summary>
	private ConcurrentQueue<JSONNode> verifyQueue;

	#region Member Variable
	private NPAccount account;
	public string strUserName = string.Empty;
	public string strNPACode = string.Empty;
	public string strNPToken = string.Empty;
	public string strPictureUrl = string.Empty;
	public string strCountry = string.Empty;
	public bool bNewLogin = false;
	private bool bToyCustomerCenterNeeded = false;
    #endregion
	
	#region Public Method

    #region Initialize
    
	/// <summary>
	/// Caches the SDK singleton and creates the queue; every other method assumes Awake has already
	/// run.
	/// </summary>
	private void Awake()
	{
		account = NPAccount.Instance;

		State = NPAState.None;
		verifyQueue = new ConcurrentQueue<JSONNode>();
	}
    #endregion          
	
	/// <summary>
	/// Starts the login chain; the reply is handled under ENTER_TOY in OnResult.
	/// </summary>
	public void EnterToy()
	{
		State = NPAState.None;
		account.EnterToy(this);
	}
	
	#region ACCOUNT
	/// <summary>
	/// pushInit is also called again after a successful login and after user info arrives, so it
	/// may run several times per session.
	/// </summary>
	public void Login()
	{
		account.Login(this);
		account.pushInit(this, "YOUR_PUSH_SENDER_ID");
	}

	public void Logout()
	{
		account.Logout(this);
	}

	public void GetUserInfo()
	{
		account.GetUserInfo(this);
	}

	public void GetCountryInfo()
	{
		account.GetCountryFromServer(this);
	}
	#endregion

	#region SNS
	/// <summary>
	/// The SNS_CONNECT result sets the connected flag and then requests friends and user info.
	/// </summary>
	public void ConnectFacebook()
	{
		if (bFacebookConnected == false)
			account.snsConnect(NPSnsType.FACEBOOK, this);
	}

	public void GetFacebookUserInfo()
	{
		if (bFacebookConnected == true)
			account.getSnsUserInfo(NPSnsType.FACEBOOK, this);
	}

	/// <summary>
	/// Friends use page 0 and the friends filter, while invites pass the caller's page and the
	/// invites filter; both replies arrive under GET_FRIENDS.
	/// </summary>
	public void GetFacebookFriends()
	{
		if (bFacebookConnected == true)
			account.GetFriends(NPSnsType.FACEBOOK, 0, NPAccount.FRIEND_FILTER_TYPE_FRIENDS, this);
	}

	public void GetFacebookInvites(int page)
	{
		if (bFacebookConnected == true)
			account.GetFriends(NPSnsType.FACEBOOK, page, NPAccount.FRIEND_FILTER_TYPE_INVITES, this);
	}	
	#endregion

	#region GamePlatform
	/// <summary>
	/// Minimal thread-safe queue: each member locks the same private object around one operation on
	/// the inner Queue&lt;T&gt;. Peek and Dequeue throw on an empty queue as Queue&lt;T&gt; does,
	/// so callers check Count first.
	/// </summary>
	internal class ConcurrentQueue<T>
	{
		private readonly object queueLock = new object();

		private Queue<T> queue = new Queue<T>();

		public int Count {
			get {
				lock (queueLock) {
					return queue.Count;
				}
			}
		}

		public T Peek()
		{
			lock (queueLock) {
				return queue.Peek();
			}
		}

		public void Enqueue(T obj)
		{
			lock (queueLock) {
				queue.Enqueue(obj);
			}
		}

		public T Dequeue()
		{
			lock (queueLock) {
				return queue.Dequeue();
			}
		}

		public void Clear()
		{
			lock (queueLock) {
				queue.Clear();
			}
		}
	}

	/// <summary>
	/// The SDK is asked to show the platform's achievement screen; no result case for it is handled
	/// in OnResult.
	/// </summary>
	public void ShowGamePlatformAchievement ()
	{
        account.showAchievement(this);
    }
	#endregion

	/// <summary>
	/// Builds the customer-service info with device, market, player name, OS and app version, then
	/// opens plate 0 with it. It is also called from the banner callbacks when a group 3 banner
	/// fails or closes.
	/// </summary>
	public void ShowCustomerService()
	{
		NPCSInfo cs = new NPCSInfo ();

		cs["Device"] = SystemInfo.deviceName;
		cs["Market"] = GetMarketName ();
		cs["Name"] = GamePlayer.Instance.PlayerName;
		cs["OS"] = SystemInfo.operatingSystem;
		cs["Version"] = ApplicationInfo.ApplicationVersion ();

		account.ShowPlate (0, cs);
    }

    /// <summary>
    /// Reads the guide page from settings and falls back to a fixed address when the setting is
    /// null or empty.
    /// </summary>
    public void ShowCafe()
    {
		
        string page = GameSettings.Instance.GetString("Game_Guide_Page");
		if(string.IsNullOrEmpty(page))
        {
            page = "http://cafe.naver.com/returnheroes";
        }
        DebugTools.Log("page = " + page);
    }

    /// <summary>
    /// The query is appended after a '?', so productId must not already carry one; for example
    /// productId "p1", npsn 42 and token "t" give "p1?npsn=42&amp;token=t".
    /// </summary>
    public void ShowWebFromTapjoyPlacement(string productId)
    {
        NPAccount.Instance.ShowWeb("title", productId + "?" + "npsn=" + qwNPSN.ToString() + "&" + "token=" + strNPToken);
    }

    /// <summary>
    /// With addUserInfo the extra parameters start with '&amp;', so url must already contain a
    /// query; for example "page?id=1" becomes "page?id=1&amp;npsn=42&amp;token=t&amp;a=7".
    /// </summary>
    public void ShowWebView(string title, string url, bool addUserInfo = false)
	{
        NPAccount.Instance.ShowWeb(title, 
		                           (addUserInfo == true)?
		                           string.Format("{0}&npsn={1}&token={2}&a={3}", url, qwNPSN.ToString(), strNPToken, GamePlayer.Instance.AccountId)
		                           :url);
	}
	
	/// <summary>
	/// Only group 3 arms the flag; OnBannerFailed or OnBannerDismiss then opens customer service
	/// once and clears it.
	/// </summary>
	public void ShowBanner(int group)
	{
		if (group == 3)
			bToyCustomerCenterNeeded = true;
		else
			bToyCustomerCenterNeeded = false;
		
		account.ShowBanner(group.ToString(), this);
	}
	
	public void ShowNotice()
	{
		account.ShowNotice(this);
	}

	/// <summary>
	/// Maps the bool to the SDK agreement enum; the SERVER_PUSH_ON and SERVER_PUSH_OFF results are
	/// only logged.
	/// </summary>
	public void SetServerPush(bool bEnable)
	{
        account.SetPushAgreement((bEnable == true) ? NPPushAgreementType.PushAgreementTypeAgree : NPPushAgreementType.PushAgreementTypeDisagree, this);
	}

	#region   Implemente NPA Interface
	public void StartScreenCapture()
	{
        account.ScreenCapture(this);
	}

	/// <summary>
	/// Each platform call is skipped when the connection state already matches; the replies arrive
	/// under the matching GAME_PLATFORM tags.
	/// </summary>
	public void ConnectGamePlatform()
	{
		if (IsGamePlatformConnected() == false)
			account.ConnectGamePlatform(this);
	}

	public void DisconnectGamePlatform()
	{
		if (IsGamePlatformConnected() == true)
			account.DisconnectGamePlatform(this);
	}

	public void LogoutGamePlatform()
	{
		if (IsGamePlatformConnected() == true)
			account.LogoutGamePlatform(this);
	}

	public bool IsGamePlatformConnected()
	{
		return account.IsEnableGamePlatform();
	}
	#endregion
	#endregion

	#region Billing
	public void RequestProductList(List<string> productIds)
	{
        account.BillingRequestProducts(productIds, this);
	}

	/// <summary>
	/// Sends nickname, account id, NPSN and rank with the purchase; the outcome arrives under
	/// BILLING_PAYMENT.
	/// </summary>
	public void PurchaseProduct(string productId)
	{
		Dictionary<string, string> paymentInfo = new Dictionary<string, string>();
		paymentInfo.Add("Nickname", GamePlayer.Instance.PlayerName);
        paymentInfo.Add("AccountId", GamePlayer.Instance.AccountId.ToString());
        paymentInfo.Add("NPSN", qwNPSN.ToString());
        paymentInfo.Add("Rank", GamePlayer.Instance.PlayerRank.ToString());

		account.BillingPayment(productId, paymentInfo, this);
	}

	public void RestoreBilling()
	{
		account.BillingRestore(this);
	}

	public void UnregisterService()
	{
		account.UnregisterService(this);
	}

	/// <summary>
	/// Single callback for every SDK request; errorCode and the raw JSON text are read once and
	/// shared by all cases, and tags without a case are ignored.
	/// </summary>
	public void OnResult(NPResult npResult)
	{
		int errorCode = npResult.resultJson["errorCode"].AsInt;
		string strResult = npResult.resultJson.ToString();

		Debug.Log("======>Response : " + npResult.requestTag + " (errorCode : " + errorCode + ")");

		switch (npResult.requestTag)
		{
		// Success continues to user info and an auth-crash code restarts Login. Codes 92000 and -9
		// lead to popups that quit the app, and any other code shows a retry notice.
		case NPRequestTypeTag.ENTER_TOY:
			Debug.Log("==>EnterToy : \n" + strResult);
			if (errorCode == (int)NPErrorCode.NP_SUCCESS)
				GetUserInfo();
			else if (account.isAuthCrashError(errorCode) == true)
				Login();
			else if (errorCode == 92000)
				OnNPACodePermissionDenied();
			else if (errorCode == -9)
				OnNPAServerShutdown();
			else
				SceneManager.Instance.ShowConfirmPopup("토이 실행 실패", string.Format("토이 인증에 실패하였습니다. 다시 한 번 시도해 주세요.\n (error = {0})", errorCode), null, "확인");
			break;

		// All login variants share one handler. When the game server session is already logged in,
		// a success means an account switch, and its popup's confirm logs the game out.
		case NPRequestTypeTag.LOGIN:
		case NPRequestTypeTag.LOGIN_QUICK_WEB:
		case NPRequestTypeTag.LOGIN_QUICK_APP:
		case NPRequestTypeTag.LOGIN_CREDENTIAL:
		case NPRequestTypeTag.LOGIN_HEADLESS:
        {
			Debug.Log("==>Login : errorCode = " + errorCode);

			if (CommunicationManager.Instance.IsLogin == true)
			{
				if (errorCode == (int)NPErrorCode.NP_SUCCESS)
				{
					DebugTools.Log("마이그레이션 성공");
					SceneManager.Instance.ShowConfirmPopup("계정 전환", "계정을 전환하여 로그인합니다.", new EventDelegate(ConfirmLogout), "확인");
				}
			}
			else
			{
                // Not logged in: a new-account error triggers RecoverUser, and success clears the
                // login label, marks bNewLogin and continues to user info. The TOS-required error
                // retries silently, and other errors show a popup whose confirm calls RetryLogin.
                if (errorCode == (int)NPErrorCode.NP_ERROR_REQUIRE_NEXONCOM_NEW_ACCOUNT)
                    account.RecoverUser(this);
                else if (errorCode == (int)NPAuthErrorCode.NP_SUCCESS)
				{
					// GameObject.Find returns null when the path is missing, so the label is
					// cleared only when it exists.
					GameObject loginButton = GameObject.Find("UI Root/Button_Login/Label");
					if (loginButton != null)
						loginButton.GetComponent<UILabel>().text = string.Empty;

					bNewLogin = true;
					account.pushInit(this, "YOUR_PUSH_SENDER_ID");
					GetUserInfo();
				}
				else
				{
					string strErrorText = string.Empty;
					strErrorText = (string)npResult.resultJson["errorText"];
					
					if ((NPErrorCode)errorCode != NPErrorCode.NP_ERROR_REQUIRE_TOS)
						SceneManager.Instance.ShowConfirmPopup("로그인 실패", string.Format("로그인에 실패하였습니다.\n(error : {0})", errorCode), new EventDelegate(this, "RetryLogin"), "확인");
					else
						RetryLogin();
				}
			}
		}
		break;

		// Session fields are cleared whether or not the logout succeeded; only non-auth-crash
		// failures show a notice.
		case NPRequestTypeTag.LOGOUT:
			if (errorCode != (int)NPErrorCode.NP_SUCCESS)
			{
				if (account.isAuthCrashError(errorCode) == false)
                {
					SceneManager.Instance.ShowConfirmPopup("안내", string.Format("로그아웃에 실패하였습니다.\n(error : {0})", errorCode), null, "확인");
				}
            }		
			State = NPAState.None;

			strUserName = string.Empty;
			strNPACode = string.Empty;
			qwNPSN = 0;
			strNPToken = string.Empty;
			bFacebookConnected = false;
			loginPlatform = LoginPlatform.None;
		break;

		// On success the token, name and NPA code are stored, and the code is passed to
		// ApplicationInfo and Tapjoy before the login tracking events fire.
		case NPRequestTypeTag.GET_USER_INFO:
			Debug.Log("==>GetUserInfo : errorCode = " + errorCode);
				if (errorCode == (int)NPErrorCode.NP_SUCCESS)
				{
				account.pushInit(this, "YOUR_PUSH_SENDER_ID");

					strNPToken = (string)npResult.resultJson["result"]["npToken"];
					strUserName = (string)npResult.resultJson["result"]["npsnUserInfo"]["name"];
					strNPACode = (string)npResult.resultJson["result"]["npaCode"];

				ApplicationInfo.SetNPACode(strNPACode);

				TapjoyManager.SetNPACode(strNPACode);
					TapjoyManager.TrackFunnelEvent(TapjoyManager.FunnelStep.Login);
				AdjustManager.TrackEvent(AdjustEventType.Login);
				
					// The top-level npsn is preferred and npsnUserInfo.npsn is the fallback; for
					// example "" and "1234" give 1234. If both parse to 0, the field keeps its
					// previous value.
					ulong qwNPSN = 0;
					ulong.TryParse((string)npResult.resultJson["result"]["npsn"], out qwNPSN);

					if(qwNPSN > 0)
					{
						this.qwNPSN = qwNPSN;
					}
					else
					{
						ulong.TryParse((string)npResult.resultJson["result"]["npsnUserInfo"]["npsn"], out qwNPSN);
						if (qwNPSN > 0)
						{
							this.qwNPSN = qwNPSN;
						}
					}

					// Unparseable memType text leaves 0, which is then mapped like any other code
					// by GetLoginPlatform.
					int loginPlatformCode = 0;
					int.TryParse((string)npResult.resultJson["result"]["npsnUserInfo"]["memType"], out loginPlatformCode);
					loginPlatform = GetLoginPlatform(loginPlatformCode);

					// Only Facebook logins keep a picture URL here; every other platform clears
					// it.
					if (loginPlatform == LoginPlatform.Facebook && npResult.resultJson["result"]["npsnUserInfo"]["pictureUrl"] != null)
					{
						strPictureUrl = (string)npResult.resultJson["result"]["npsnUserInfo"]["pictureUrl"];
					}
					else
					{
						strPictureUrl = string.Empty;
					}

					// The status reply may set bFacebookConnected and fetch Facebook user info and
					// friends.
					account.getSnsConnectionStatus(this);

					int pushAgree = npResult.resultJson["result"]["pushAgree"].AsInt;
					if (pushAgree == 1)
						TapjoyManager.SetCohortVariable (TapjoyManager.CohortVariableIndexType.ALLOW_PUSH, "Agree");
					else
						TapjoyManager.SetCohortVariable (TapjoyManager.CohortVariableIndexType.ALLOW_PUSH, "Disagree");

					// A guest login warns once per device: while the PlayerPrefs key is 0, an
					// OK/Cancel popup decides between ConfirmGuestLogin and CancelGuestLogin.
					// Otherwise the chain goes straight to the country lookup.
					if (loginPlatform == LoginPlatform.Guest)
					{
						int bGuestLoginWarning = PlayerPrefs.GetInt("guest_login_warning", 0);
						if (bGuestLoginWarning == 0)
						{
							SceneManager.Instance.ShowOkCancelPopup("게스트 로그인", "게스트로 로그인 할 경우\n게임 데이터가 유실될 수도 있습니다.\n게스트로 로그인 하시겠습니까?",
								new EventDelegate(this, "ConfirmGuestLogin"), string.Empty,
								new EventDelegate(this, "CancelGuestLogin"), string.Empty);
						}
						else
						{
							GetCountryInfo();
						}
					}
					else
					{
						GetCountryInfo();
					}
				}
			else
			{
				// Both failure paths log and then call OnNPAGetUserInfoFailed, which restarts
				// Login.
				bool bAuthCrash = account.isAuthCrashError(errorCode);

					if (bAuthCrash == true)
					{
						DebugTools.LogError("Auth Crash " + strResult);
					OnNPAGetUserInfoFailed();
					}
					else
					{
						DebugTools.LogError("FAILED" + strResult);
					OnNPAGetUserInfoFailed();
					}
				}		
			break;

		// After the country is stored, an unconnected platform is connected first, and State is
		// then set by the CONNECT_GAME_PLATFORM result. An already connected platform ends the
		// chain here.
		case NPRequestTypeTag.GET_COUNTRY:
			if (errorCode == (int)NPErrorCode.NP_SUCCESS)
			{
				DebugTools.Log("GetUserInfo" + strResult);
				strCountry = (string)npResult.resultJson["result"]["country"];
				if (IsGamePlatformConnected() == false)
					ConnectGamePlatform();
				else
					State = NPAState.GetUserInfoSuccess;
					}
			else
			{
				bool bAuthCrash = account.isAuthCrashError(errorCode);

				if (bAuthCrash == true)
				{
					DebugTools.Log("AUTH CRASH" + strResult);
					OnNPAGetUserInfoFailed();
				}
				else
				{
					DebugTools.Log("FAILED" + strResult);
					OnNPAGetUserInfoFailed();
				}
			}	
			break;

		// The loading indicator shown here is hidden by the success branches of GET_FRIENDS and
		// SNS_GET_USER_INFO.
		case NPRequestTypeTag.SNS_CONNECT:
			if (errorCode == (int)NPErrorCode.NP_SUCCESS)
				{
				DebugTools.Log("Facebook Connected." + strResult);
				bFacebookConnected = true;
				SceneManager.Instance.ShowNetLoading(true);
				GetFacebookFriends();
				GetFacebookUserInfo();
				}
				else
				{
				SceneManager.Instance.ShowConfirmPopup("페이스북 연결 오류", strResult, null, string.Empty);
				}
			break;

		// Each friend's npsn is parsed; entries whose npsn is missing, unparseable or 0 are
		// skipped, so { npsn: "0" } adds nothing while { npsn: "77" } sets key 77.
		case NPRequestTypeTag.GET_FRIENDS:
			if (errorCode == (int)NPErrorCode.NP_SUCCESS)
			{
				JSONArray friendsArray = npResult.resultJson["result"]["friends"].AsArray;
				for (int i=0; i<friendsArray.Count; i++)
				{
					FacebookInfo info = new FacebookInfo();
					ulong npsn = 0;
					ulong.TryParse((string)friendsArray[i]["npsn"], out npsn);
					info.name = (string)friendsArray[i]["name"];
					info.pictureUrl = (string)friendsArray[i]["pictureUrl"];

					if (npsn > 0)
					{
						FacebookFriendsDic[npsn] = info;
						DebugTools.Log("facebook added = " + npsn.ToString() + ", " + info.name);
					}
				}

				SceneManager.Instance.ShowNetLoading(false);
				SceneManager.SendMessage<SceneFriend>("OnFacebookFriendLoaded", null);
			}
				else
				{
				SceneManager.Instance.ShowConfirmPopup("페이스북 친구 오류", strResult, null, string.Empty);
			}
			break;

		// Only the facebook entry changes state; the googleplus and twitter entries do nothing
		// beyond logging.
		case NPRequestTypeTag.SNS_GET_CONNECTION_STATUS:
				if (errorCode == (int)NPErrorCode.NP_SUCCESS)
				{
					DebugTools.Log("SNS 연결 여부 = " + strResult);
					JSONArray snsDatas = npResult.resultJson["result"]["list"].AsArray;
					for (int i = 0; i < snsDatas.Count; i++)
					{
						JSONNode sns = snsDatas[i];
						if (sns["name"].Value == "facebook")
						{
							if (sns["isConnect"].AsInt == 1)
							{
								DebugTools.Log("Facebook Connected.");
								bFacebookConnected = true;
								GetFacebookUserInfo();
								GetFacebookFriends();
							}
							else
							{
								bFacebookConnected = false;
							}
						}
					else if (sns["name"].Value == "googleplus")
						{
							if (sns["isConnect"].AsInt == 1)
							{
						}
						}
					else if (sns["name"].Value == "twitter")
						{
							if (sns["isConnect"].AsInt == 1)
							{
								DebugTools.Log("Twitter Connected.");
							}
						}
					}
				}
			break;

		// The new picture is sent to the game server only when it is non-empty, the game session
		// is logged in and it differs from the stored profile image URL.
		case NPRequestTypeTag.SNS_GET_USER_INFO:
				if (errorCode == (int)NPErrorCode.NP_SUCCESS)
				{
					DebugTools.Log("SNS 사용자 정보 = " + strResult);
					if (npResult.resultJson["result"]["npsnUserInfo"]["pictureUrl"] != null)
					{
						strPictureUrl = (string)npResult.resultJson["result"]["npsnUserInfo"]["pictureUrl"];
					}
					else
					{
						strPictureUrl = string.Empty;
					}
				// 페이스북 프리뷰이미지 업데이트
				if (strPictureUrl.Length > 0 && CommunicationManager.Instance.IsLogin == true && GamePlayer.Instance.ProfileImageURL.Equals(strPictureUrl) == false)
                {
							
					SendManager.SendAuthProfileImage(strPictureUrl);
				}
				SceneManager.Instance.ShowNetLoading(false);
				SceneManager.SendMessage<SceneCommonAccountInfo>("OnFacebookGetUserInfo", null);
			}
			break;

		case NPRequestTypeTag.SERVER_PUSH_ON:
				if (errorCode == (int)NPErrorCode.NP_SUCCESS)
				{
					DebugTools.Log("ServerPush On Success = " + strResult);
				}
			break;

		case NPRequestTypeTag.SERVER_PUSH_OFF:
			if (errorCode == (int)NPErrorCode.NP_SUCCESS)
				{
					DebugTools.Log("ServerPush Off Success = " + strResult);
				}
			break;

		case NPRequestTypeTag.DO_CAPTURE:
			if (errorCode == (int)NPErrorCode.NP_SUCCESS)
			{
				Debug.Log ("Screen Capture Success = " + strResult);
			}
			break;

		// In a logged-in game session a success notifies subscribers and unlocks achievements for
		// completed missions. During the login chain, State is set to GetUserInfoSuccess on
		// success or failure, so a failed connect does not stop login.
		case NPRequestTypeTag.CONNECT_GAME_PLATFORM:
				if (CommunicationManager.Instance.IsLogin == true)
				{
					if (errorCode == (int)NPErrorCode.NP_SUCCESS)
					{
						Debug.Log ("ConnectGamePlatform Success = " + strResult);

					// 로그인시 플랫폼 연동후 미션 완료 처리
					MessagingSystem.Instance.TriggerMessage (new GamePlatformConnectedMessage ());
						CheckPlaformMissions ();
					}
					else
					{
						Debug.Log ("ConnectGamePlatform Error = " + strResult);
					}
				}
				else
				{
					if (errorCode == (int)NPErrorCode.NP_SUCCESS)
					{
						Debug.Log ("ConnectGamePlatform Success 2= " + strResult);
					}
					else
					{
						Debug.Log ("ConnectGamePlatform Error 2= " + strResult);
					}
					
					State = NPAState.GetUserInfoSuccess;
				}
			break;

			
		// Disconnect and logout successes send the same message type as a connect, so subscribers
		// hear of the change either way.
		case NPRequestTypeTag.DISCONNECT_GAME_PLATFORM:
				if (errorCode == (int)NPErrorCode.NP_SUCCESS)
				{
					Debug.Log ("DisconnectGamePlatform Success = " + strResult);

                    MessagingSystem.Instance.TriggerMessage(new GamePlatformConnectedMessage());
                }
				else
				{
					Debug.Log ("DisconnectGamePlatform Error = " + strResult);
				}
			break;

		case NPRequestTypeTag.LOGOUT_GAME_PLATFORM:
				if (errorCode == (int)NPErrorCode.NP_SUCCESS)
				{
					Debug.Log ("LogoutGamePlatform Success = " + strResult);

				MessagingSystem.Instance.TriggerMessage (new GamePlatformConnectedMessage ());
				}
				else
				{
					Debug.Log ("LogoutGamePlatform Error = " + strResult);
				}
			break;

		// Each transaction in PAYMENT_COMPLETED state is queued and any other state is reported as
		// a purchase failure; verifyIfNeed then starts on the first queued entry.
		case NPRequestTypeTag.BILLING_PAYMENT:
			if (errorCode == (int)NPErrorCode.NP_SUCCESS)
			{
				Debug.Log ("BillingPayment Success : " + strResult);

				JSONArray products = (JSONArray)npResult.resultJson ["result"] ["billingTransactions"];

				for (int i = 0; i < products.Count; i++) {
					JSONNode entitlement = products [i];
					int state = entitlement ["state"].AsInt;

					if (state == NPEnum.AsInt (NPBillingTransactionState.PAYMENT_COMPLETED))
					{
						Debug.Log("payment completed");
						verifyQueue.Enqueue(entitlement);
					}
					else
					{
						JSONNode errorNode = entitlement ["error"];
						int errorCode2 = errorNode["code"].AsInt;
						string errorMessage2 = (string)errorNode["message"];

						Debug.Log("payment failed state:" + state + " errorCode:" + errorCode2 + "  errorMessage:" + errorMessage2);

						string strErrorText = (string)npResult.resultJson["errorText"];
						IAPManager.Instance.OnPurchaseFailed(errorCode, "구매 시도 오류", strErrorText);
					}
				}

				verifyIfNeed();
			}
			else
			{
				// An already-existing transaction triggers a restore, but every failure branch
				// still reports the failure to IAPManager below.
				if (errorCode == NPEnum.AsInt(NPErrorCode.NP_ERROR_BILLING_TRANSACTION_ALREADY_EXIST))
				{
					account.BillingRestore (this);
				}
				else
				{
					string strErrorText = (string)npResult.resultJson["errorText"];
					Debug.Log("payment failed errorCode:" + errorCode + "  errorMessage:" + strErrorText);
				}
					
				Debug.Log ("BillingPayment Fail : " + strResult);
				string strErrorText2 = (string)npResult.resultJson["errorText"];
				IAPManager.Instance.OnPurchaseFailed(errorCode, "구매 오류", strErrorText2);
			}
			break;

		// Transactions are classified as for a payment; a non-empty queue shows a popup whose
		// confirm calls ConfirmRestoreBilling to start verification.
		case NPRequestTypeTag.BILLING_RESTORE:
			{
				Debug.Log ("BillingRestore : " + strResult);

				if (errorCode == NPEnum.AsInt(NPErrorCode.NP_SUCCESS))
				{
					JSONArray products = (JSONArray)npResult.resultJson["result"]["billingTransactions"];

					for(int i=0; i<products.Count; i++) {
						JSONNode entitlement = products[i];
						int state = entitlement["state"].AsInt;

						Debug.Log("transaction state: " + state);
						if (state == NPEnum.AsInt(NPBillingTransactionState.PAYMENT_COMPLETED))
						{
							Debug.Log("payment completed");
							verifyQueue.Enqueue(entitlement);
						}
						else
						{
							JSONNode errorNode = entitlement["error"];
							int errorCode2 = errorNode["code"].AsInt;
							string errorMessage2 = (string)errorNode["message"];

							Debug.Log ("payment failed state:" + state + " errorCode:" + errorCode2 + "  errorMessage:" + errorMessage2);
							string strErrorText = (string) npResult.resultJson["errorText"];
							IAPManager.Instance.OnPurchaseFailed(errorCode, "구매 복구 오류", strErrorText);
						}
					}

					if (verifyQueue.Count > 0)
						SceneManager.Instance.ShowConfirmPopup("결제 복구 작업", "끝나지 않은 결제 처리 작업을 진행합니다.", new EventDelegate(this, "ConfirmRestoreBilling"), "확인");
					else
						SceneManager.Instance.ShowConfirmPopup("결제 복구", "처리할 결제 복구 작업이 없습니다.", null, string.Empty);
				}
				else
				{
					string strErrorText = (string) npResult.resultJson["errorText"];
					Debug.Log ("restore failed errorCode:" + errorCode + "  errorMessage:" + strErrorText);
					IAPManager.Instance.OnPurchaseFailed(errorCode, "구매 복구 오류", strErrorText);
				}
			}
			break;

		// The loading indicator is hidden first, whatever the result.
		case NPRequestTypeTag.BILLING_FINISH:
			SceneManager.Instance.ShowNetLoading(false);

			if (errorCode == (int)NPErrorCode.NP_SUCCESS)
			{
				Debug.Log("BillingFinish Success : " + strResult);

				// The current product's AOS market id selects the cached price; micros divide by
				// 1,000,000, so 1,200,000,000 reports 1200.0. Without a table row or cached
				// product, the parameterless success call is used.
				IAPInformationTable tb = A.IAPInformationRepository.Instance.Find(IAPManager.Instance.CurrentProductId);
				if (tb != null)
				{
					string marketId = tb.AOS_MarketId;
					Debug.Log("BillingFinish MarketId = " + marketId);

					if (ProductInfoDic.ContainsKey(marketId) == true)
						IAPManager.Instance.OnPurchaseSuccessful(marketId,
                                                            ProductInfoDic[marketId].PriceCurrencyCode, 
															ProductInfoDic[marketId].PriceAmountMicros / 1000000.0);
					else
						IAPManager.Instance.OnPurchaseSuccessful();
				}
				else
					IAPManager.Instance.OnPurchaseSuccessful();
			}
			else
			{
				string strErrorText = (string)npResult.resultJson["errorText"];
				Debug.Log("BillingFinish Fail : " + strResult);
				IAPManager.Instance.OnPurchaseFailed(errorCode, "구매 완료 오류", strErrorText);
			}
			// Runs for success and failure alike, so one finished transaction leads on to the next
			// queued one.
			verifyIfNeed();
			break;
		
        // The dictionary is cleared before refilling; Dictionary.Add throws if one response
        // repeats a productId.
        case NPRequestTypeTag.BILLING_REQUEST_PRODUCTS:
			if (errorCode == (int)NPErrorCode.NP_SUCCESS)
			{
				ProductInfoDic.Clear();

				JSONArray products = (JSONArray)npResult.resultJson["result"]["products"];
				for (int i = 0; i < products.Count; i++)
				{
					JSONNode product = products[i];
					string productId = (string)product["productId"];
					long priceMicros = product["priceAmountMicros"].AsLong;
					string description = (string)product["localizedDescription"];
					string priceText = (string)product["localizedPrice"];
					string title = (string)product["localizedTitle"];
					string priceCurrencyCode = (string)product["priceCurrencyCode"];

					ProductInfoDic.Add(productId, new ProductInfo(productId, priceText, priceMicros, priceCurrencyCode, title, description));
				}

			}
			else
			{
				Debug.Log ("BillingRequestProducts Fail : " + strResult);
			}
			break;
		// Success and auth-crash both log out of the game and NPA; only other errors leave the
		// session and show a notice.
		case NPRequestTypeTag.UNREGISTER:
			if (errorCode == (int)NPErrorCode.NP_SUCCESS)
			{
				Debug.Log ("Unregister Success : " + strResult);
				LoginService.LogoutGameAndNPA ();
			}
			else
			{
				if (account.isAuthCrashError(errorCode) == true)
				{
					Debug.Log ("Unregister AUTH CRASH : " + strResult);
					LoginService.LogoutGameAndNPA ();
				}
				else
				{
					Debug.Log ("Unregister Error : " + strResult);
					SceneManager.Instance.ShowConfirmPopup ("안내", "탈퇴 진행중 오류가 발생하였습니다.", null, string.Empty);
				}
			}
			break;
        }
    }

   
    /// <summary>
    /// Handles at most one entry per call and returns quietly on an empty queue. The entry's
    /// productId is a store market id that is mapped to the game's internal id before the stamp
    /// token goes to the game server. The loop continues through OnReceiptValidationCompleted,
    /// BillingFinish and the BILLING_FINISH result.
    /// </summary>
    void verifyIfNeed()
    {
        if (verifyQueue.Count < 1)
        {
            Debug.Log("verifyQueue is empty");
            return;
        }
        JSONNode entitlement = verifyQueue.Dequeue();
        string stampToken = (string)entitlement["stampToken"];

        string marketId = (string)entitlement["productId"];
        int productId = IAPManager.Instance.GetProductIdByMarketId(marketId);

        SendManager.SendShopBuyProduct(productId, marketId, stampToken);
    }


    /// <summary>
    /// A failed validation finishes the transaction with a null token. If finishing with the real
    /// token throws, the exception is logged and the null-token finish is used instead.
    /// </summary>
    public void OnReceiptValidationCompleted(bool bSuccess, int productId, string marketId, string stampToken)
    {
        if (bSuccess == false)
        {
            account.BillingFinish(null, this);
        }
        else
        {
            try
            {
                account.BillingFinish(stampToken, this);
            }
            catch (Exception e)
            {
                Debug.Log("onHttpRequest exception:" + e.ToString());
                account.BillingFinish(null, this);
            }
        }
    }
    
	#region LocalPush
	/// <summary>
	/// Converts the DateTime field by field to second precision; its Kind is not passed on.
	/// </summary>
	public void RegisterLocalPush(int notificationId, DateTime time, string message)
	{
        NPNotificationTime npTime = new NPNotificationTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
        NPNotificationData dataObject = new NPNotificationData(notificationId, message, string.Empty, npTime, NPAccount.LOCAL_PUSH_TYPE_ON);
        account.dispatchLocalPush(dataObject);
    }
	
	/// <summary>
	/// Cancels every scheduled local notification through the SDK.
	/// </summary>
	public void ClearAllLocalPush()
	{
        account.cancelAllLocalPush();
    }
	#endregion

	/// <summary>
	/// msgType goes through int.Parse, which throws on missing or non-numeric text; only NoticeOnly
	/// messages reach the game's message queue.
	/// </summary>
	public void OnRecvNotification(JSONNode recvNotification)
	{
		if (recvNotification != null)
		{
			DebugTools.Log("android recv noti1 = " + recvNotification.ToString());
			
			int type = int.Parse((string)recvNotification["msgType"]);
			string message = (string)recvNotification["message"];
			DebugTools.Log("android recv noti2 = " + type + ", " + message);
			
			if (type == (int)ePushMsgType.NoticeOnly)
				GameLogic.Instance.QueueMessage(message, true);
		}
		else
			DebugTools.Log("recv noti is null.");
	}

	public void OnBannerClick(string landInfo)
	{
		DebugTools.Log("OnBannerClick = " + landInfo);
	}

	/// <summary>
	/// Failure and dismiss behave alike: an armed group 3 flag opens customer service once and is
	/// cleared first, so it cannot fire twice.
	/// </summary>
	public void OnBannerFailed(NPResult npResult)
	{
		DebugTools.Log("OnBannerClick Failed = " + npResult.resultJson.ToString());
		
		if (bToyCustomerCenterNeeded == true)
		{
			bToyCustomerCenterNeeded = false;
			ShowCustomerService();
		}
	}

	public void OnBannerDismiss()
	{
		DebugTools.Log("OnBannerDismiss.");
		if (bToyCustomerCenterNeeded == true)
		{
			bToyCustomerCenterNeeded = false;
			ShowCustomerService();
		}
	}

	public void OnClose(NPCloseResult closeResult)
	{
		DebugTools.Log("Toy OnClose = " + closeResult.screenName);
	}
	#endregion

	#region Event

	/// <summary>
	/// Marks the login as failed. Popups reference it through EventDelegate by method name, as with
	/// ConfirmGuestLogin, CancelGuestLogin and ConfirmRestoreBilling, so renaming any of them
	/// breaks those popups.
	/// </summary>
	public void RetryLogin()
	{
		Debug.Log("RetryLogin Called.");
		State = NPAState.Failed;
	}

	/// <summary>
	/// Confirm action of the account-switch popup; only the game session is logged out here.
	/// </summary>
	public void ConfirmLogout()
	{
		LoginService.LogoutGame();
	}

	/// <summary>
	/// Confirm action of the restore popup; it shows loading and processes the first queued
	/// transaction.
	/// </summary>
	public void ConfirmRestoreBilling()
	{
		// 결제 정보 완료 요청
		SceneManager.Instance.ShowNetLoading(true);
		verifyIfNeed();
	}
	
	/// <summary>
	/// Stores the guest warning as seen so later guest logins skip the popup, then resumes the
	/// chain with the country lookup.
	/// </summary>
	public void ConfirmGuestLogin()
	{
		PlayerPrefs.SetInt("guest_login_warning", 1);
		GetCountryInfo();
	}
	
	/// <summary>
	/// Acts only while the game server session is not logged in: it logs NPA out and marks the
	/// login as failed.
	/// </summary>
	public void CancelGuestLogin()
	{
		if (CommunicationManager.Instance.IsLogin == false)
		{
			Logout();
			RetryLogin();
		}
	}

	#endregion

	#region Private Method

	/// <summary>
	/// Maps memType through the NPSnsType values; any unmatched code returns None.
	/// </summary>
	LoginPlatform GetLoginPlatform(int memType)
	{
		switch ((int)memType)
		{
			case (int)NPSnsType.NEXONCOM:
				return LoginPlatform.NXCom;

			case (int)NPSnsType.FACEBOOK:
				return LoginPlatform.Facebook;

			case (int)NPSnsType.GOOGLEPLUS:
				return LoginPlatform.GooglePlus;

			case (int)NPSnsType.GAME_PLATFORM:
				return LoginPlatform.GamePlatform;

			case (int)NPSnsType.GUEST:
				return LoginPlatform.Guest;

			default:
				return LoginPlatform.None;
		}
	}
	/// <summary>
	/// Display names for the login platforms; both Naver variants share one name, and TStore and
	/// None return an empty string.
	/// </summary>
	public string GetPlatformName(LoginPlatform _platform)
	{
		switch(_platform)
		{
			case LoginPlatform.NXCom:
				return "Nexon.com";

			case LoginPlatform.Facebook:
				return "Facebook";

			case LoginPlatform.GamePlatform:
				return "Google Play Games";

			case LoginPlatform.GooglePlus:
				return "Google+";

			case LoginPlatform.Twitter:
				return "Twitter";

			case LoginPlatform.Naver:
				return "Naver";

			case LoginPlatform.NaverChanneling:
				return "Naver";

			case LoginPlatform.KakaoTalk:
				return "Kakao Talk";

			case LoginPlatform.Guest:
				return "Guest Login";

			default:
				return string.Empty;
		}
	}

	public string GetMarketName()
	{
		return "GooglePlay";
	}

	/// <summary>
	/// Returns early without a platform connection. Otherwise it collects the ids of completed
	/// missions across every MissionCategory, maps them to platform achievement ids through the
	/// repository and unlocks each one.
	/// </summary>
	public void CheckPlaformMissions()
	{
		if (IsGamePlatformConnected () == false)
			return;

		// 완료된 미션 확인
		List<int> MissionIdList = new List<int> ();
		foreach (MissionCategory category in Enum.GetValues (typeof(MissionCategory)))
		{
			IList<MissionInfo> MissionInfoList = GamePlayer.Instance.MissionComponent.GetMissionList (category);
			foreach (MissionInfo missionInfo in MissionInfoList)
			{
				if (missionInfo.IsCompleted == true)
					MissionIdList.Add (missionInfo.MissionId);
			}
		}

		// 완료된 미션 Ids 획득
		List<string> PlatformIdList = PlatformAchievementCSVRepository.Instance.GetCompletedPlatformAchievementIds (MissionIdList);
		foreach (string PlatformId in PlatformIdList)
		{
			account.unlockAchievement (PlatformId);
		}
	}
	
	#endregion

	#region NPA FAILURE ROUTINE
	/// <summary>
	/// Restarts the whole login through the singleton; it is used after user info or country
	/// failures.
	/// </summary>
	void OnNPAGetUserInfoFailed()
	{
			Instance.Login();
	}

	/// <summary>
	/// Its confirm action quits the application.
	/// </summary>
	void OnNPACodePermissionDenied()
	{
		SceneManager.Instance.ShowConfirmPopup("로그인 오류", "마시멜로에서 런타임 퍼미션 권한 수락이 필요합니다.\n게임을 종료합니다.", new EventDelegate(Application.Quit), string.Empty);
	}

	/// <summary>
	/// Its confirm action quits the application, as in the permission-denied case.
	/// </summary>
	void OnNPAServerShutdown()
	{
		SceneManager.Instance.ShowConfirmPopup("로그인 오류", "현재 게임 점검중입니다.\n잠시 후 다시 시도해 주세요.", new EventDelegate(Application.Quit), string.Empty);
	}
	#endregion	

	/// <summary>
	/// Looks up the error text under errorCode + 100000000, for example 5001 becomes 100005001, and
	/// falls back to a generic message when no row exists.
	/// </summary>
	public void ShowToyErrorMessage(string title, int errorCode)
	{
		NetworkErrorMessageCSV msgData = GameData.NetworkErrorMessageRepository.Instance.Find(errorCode + 100000000);

		if (msgData != null)
			SceneManager.Instance.ShowToyErrorPopup(title, msgData.Message, errorCode, null);
		else
			SceneManager.Instance.ShowToyErrorPopup(title, "오류가 발생하였습니다. 불편을 드려 죄송합니다.", errorCode, null);
	}

	/// <summary>
	/// One store product from the product-list result; PriceAmountMicros is the price times
	/// 1,000,000.
	/// </summary>
	public class ProductInfo
	{
		public ProductInfo(string productId, string priceText, long amountMicros, string currencyCode, string title, string desc)
		{
			ProductId = productId;
			PriceText = priceText;
			PriceAmountMicros = amountMicros;
			PriceCurrencyCode = currencyCode;
			Title = title;
			Description = desc;
		}

		public string ProductId { get; set; }
		public string PriceText { get; set; }
		public long PriceAmountMicros { get; set; }
		public string PriceCurrencyCode { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
	}

	/// <summary>
	/// Friend entry for FacebookFriendsDic; the GET_FRIENDS handler fills only name and pictureUrl
	/// and uses the npsn as the dictionary key.
	/// </summary>
	public class FacebookInfo
	{
		public FacebookInfo()
		{
		}

		public string NPSN { get; set; }
		public string name { get; set; }
		public string pictureUrl { get; set; }
	}

	/// <summary>
	/// Values set explicitly; GetLoginPlatform returns only None, Guest, GamePlatform, NXCom,
	/// Facebook and GooglePlus.
	/// </summary>
	public enum LoginPlatform
	{
		None = 0,
		Guest = 1,
		GamePlatform = 2,
		NXCom = 3,
		Facebook = 4,
		GooglePlus = 5,
		Twitter = 6,
		Naver = 7,
		NaverChanneling = 8,
		KakaoTalk = 9,
		TStore = 10,
	}

	/// <summary>
	/// Progress of the login chain held in the State property.
	/// </summary>
	public enum NPAState
	{
		None = 0,
		Failed = 1,
		AuthSuccess = 2,
		GetUserInfoSuccess = 3,
	}
}
