/*
 * Routes every server reply. HandleMessage builds the protocol's own handler class by name, syncs
 * server time from the reply root and runs that handler. It then applies the account, mission,
 * inventory and rank-up data in the root, and advances the tutorial when the packet completes a
 * step. ShowNetworkErrorMessage and GetReplacedNetworkErrorMessage turn an error code into a popup
 * whose text comes from the error CSV, with server values filled in. The nested classes are the
 * JSON shapes for error replies and for the shared root fields.
 */
using VALMEBEX.GameLogic.Data;

using UnityEngine;


public class NetworkHandler
{
    /// <summary>
    /// JSON shape of an error reply as handlers read it: S is used as the error code, T is passed
    /// to SyncServerTime, and C carries the values for the message's placeholders.
    /// </summary>
    public class ErrorObject
	{
        public int S { get; set; }
        public D D { get; set; }
        public int T { get; set; }
        public NetworkErrorCustom C { get; set; }
    }

    public class D
    {
        public string MSG { get; set; }
    }

    public class NetworkErrorCustom
    {
        public NetworkErrorMessage ErrorMsg { get; set; }

    }

    /// <summary>
    /// Start and End are Unix timestamps for the [Start] and [End] placeholders, with 0 meaning
    /// none; Word fills the numbered format slots.
    /// </summary>
    public class NetworkErrorMessage
    {
        public int Start { get; set; }
        public int End { get; set; }
        public string[] Word { get; set; }
    }


    /// <summary>
    /// Declares only root fields shared by all protocols, so any reply's JSON can be read into it;
    /// members it doesn't declare are ignored.
    /// </summary>
    private class UserInfoRoot : RootObjectBase
    {
        public TcpJson.UserInfo UserInfo { get; set; }
        public InventoryUpdate InventoryUpdate { get; set; }
        public TcpJson.RankUpResult RankUp { get; set; }
    }

    public static bool HandleMessage(Protocol protocol, string strMessage, byte[] bytes)
    {
        // Handler classes are found by name; for example, protocol TutorialUpdate resolves to
        // NetworkHandlerTutorialUpdate. A protocol with no such class makes GetType return null
        // and CreateInstance throw.
        string handlerClasspath = "NetworkHandler" + protocol.ToString();
        BaseHandler handler = (BaseHandler)System.Activator.CreateInstance(System.Type.GetType(handlerClasspath));

        DebugTools.Log(strMessage.Trim());

        bool firstTime = false;

        // A reply's T is the server's time: the client's clock (GamePlayer.serverTime) follows it before the handler reads it, as
        // after an error reply (a reply led by a battle summary has its JSON after the last separator char 2).
        UserInfoRoot root = Newtonsoft.Json.JsonConvert.DeserializeObject<UserInfoRoot>(strMessage.Substring(strMessage.LastIndexOf((char)2) + 1).Trim());
        if (root != null && root.IsSuccess() && root.T > 0)
        {
            GamePlayer.Instance.SyncServerTime(root.T);
        }

		// 패킷 받았을 때 할일 처리해주는 부분
        bool handled = handler.HandleMessage(protocol, strMessage.Trim(), bytes);

        // The reply's root UserInfo holds the account's values after the request (the currencies it spent or gave); it is
        // synced after the handler, so the screens that its UserInfoChangedMessage refreshes read the handler's data too.
        if (root != null && root.IsSuccess() && root.UserInfo != null)
        {
            GamePlayer.Instance.SyncUserInfo(protocol.ToString(), root.UserInfo, true);
        }
        // So is its mission node: a mission it completes is told by the ticker, a guide quest step it changes moves the quest popup
        // (the last quest's reward leaves the review popup to the reward cutscene's end); and its usable inventory's change; and its
        // account rank-up (its cutscene, kept for the result in a battle scene).
        if (root != null && root.IsSuccess())
        {
            GamePlayer.Instance.SyncMissionNode(root.Mission, true, false);
            GamePlayer.Instance.SyncInventory(root.InventoryUpdate);
            GamePlayer.Instance.SyncRankUp(root.RankUp);
        }

        // Tutorial progress is checked only when the handler reports success; this method returns
        // true either way.
        if (handled)
        {
            // 패킷이 튜토리얼의 complete 패킷이라면 true를 set
            if (TutorialManager.Instance.CheckPacket(protocol.ToString(), out firstTime) == true)
            {
                TutorialManager.Instance.IsCompletePacketReceived = true;

                // 현재 상태에 맞는 패킷이라면 다음 상태로 진행
                // 현재 상태에 맞지 않는다면 다음 상태로 넘어가지 않도록 하기 위해서임.
                TutorialManager.Instance.AdvanceStep(firstTime);
            }
        }

        return true;
    }

	/// <summary>
	/// 네트워크 에러시 팝업 처리
	/// </summary>
	/// <param name="protocol">Protocol.</param>
	/// <param name="errorCode">Error code.</param>
	/// <param name="msg">Message.</param>
	public static void ShowNetworkErrorMessage(Protocol protocol, int errorCode, NetworkErrorCustom msg)
    {
        // Error CSV 에서 실제 보여줄 문구 찾기
        NetworkErrorMessageCSV csv = GameData.NetworkErrorMessageRepository.Instance.Find(protocol, errorCode);

        if (csv != null)
        {
			// 팝업 버튼 키
            EventDelegate closeDelegate = null;
            // HandlerCode picks the close action: 1 logs out on close, 2 calls LogoutGameAndNPA on
            // close, 3 logs out at once with no popup, and 4 shows nothing. Any other value shows
            // a popup with no close action.
            switch (csv.HandlerCode)
            {
                case 1:
                    closeDelegate = new EventDelegate(LoginService.LogoutGame);
                    break;
                case 2:
                    closeDelegate = new EventDelegate(LoginService.LogoutGameAndNPA);
                    break;
                case 3:
                    LoginService.LogoutGame();
                    return;
                case 4:
                    return;
            }

			// 예외 처리가 필요한 Error 는 서버에서 받은 값을 이용해서 추가 설명을 해준다.
            string csvMsg = GetReplacedNetworkErrorMessage(csv.Message, msg);
            SceneManager.Instance.ShowNetworkErrorPopup(csvMsg, protocol, errorCode, closeDelegate);
        }
        else
        {
            // Error CSV 에서 실제 보여줄 문구 찾다가 비었다면
            SceneManager.Instance.ShowNetworkErrorPopup("오류가 발생하였습니다. 불편을 드려 죄송합니다.", protocol, errorCode, null);
        }
    }

	/// <summary>
	/// 서버에서 받은 메시지위 내용을 클라이언트에서 재가공 해준다.
	/// </summary>
	/// <returns>The replaced network error message.</returns>
	/// <param name="csvMsg">Csv message.</param>
	/// <param name="msg">Message.</param>
	public static string GetReplacedNetworkErrorMessage(string csvMsg, NetworkErrorCustom msg)
    {
        string csv = csvMsg;
        // Without server values, the CSV text is returned as is, placeholders included.
        if (msg == null || msg.ErrorMsg == null)
        {
            return csv;
        }

        string dateFormat = "yyyy dd MMM HH:mm:ss";
        // A zero timestamp leaves its placeholder in the text; otherwise the time is shown as
        // local time in the locale's culture, using the format above.
        if (csv.Contains("[Start]") && msg.ErrorMsg.Start != 0)
        {
            System.DateTime startTime = VALMEBEX.GameLogic.Services.TimeService.UnixTimeStampToLocalTime(msg.ErrorMsg.Start);
            csv = csv.Replace("[Start]", startTime.ToString(dateFormat, DSLocaleManager.Instance.GetCultureInfo()));
        }
        if (csv.Contains("[End]") && msg.ErrorMsg.End != 0)
        {
            System.DateTime endTime = VALMEBEX.GameLogic.Services.TimeService.UnixTimeStampToLocalTime(msg.ErrorMsg.End);
            csv = csv.Replace("[End]", endTime.ToString(dateFormat, DSLocaleManager.Instance.GetCultureInfo()));
        }
        if (msg.ErrorMsg.Word != null && msg.ErrorMsg.Word.Length > 0)
        {
            // Each Word fills one numbered slot, so "Need {0} and {1}" with ["a","b"] gives "Need
            // a and b". A slot number beyond the array makes string.Format throw.
            csv = string.Format(csv, msg.ErrorMsg.Word);
        }
        return csv;
    }
}
