/*
 * Runs the game's IRC chat as a singleton component that persists across scenes. For each chat
 * type it stores server info, opens or reuses a client, joins the channel and polls connected
 * clients every frame. Channel lines travel as "header|body", where the numeric header selects an
 * eChatMessage case. Received lines and the player's own sends both pass through ParseMessage,
 * which formats the text and hands it to HandleChatLog for a capped per-type log and for
 * CommonUIManager. SetIRCInfo must come before Init for a type, and types whose server and port
 * match share one client.
 */
using VALMEBEX.GameLogic.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using yIRC;
using System.Text.RegularExpressions;

public class IrcChatManager : MonoBehaviour, IrcClient.IListConsumer<ChannelInfo>
{
	/// <summary>
	/// 현재 유저 채팅 색상
	/// </summary>
	public const string PlayerColor = "5EEE00";

	/// <summary>
	/// 일반 유저 채팅 색상.
	/// </summary>
	public const string OtherPlayerColor = "F9D87F";

	/// <summary>
	/// 리그 유저 채팅 색상
	/// </summary>
	public const string LeaguePlayerColor = "A04324";

	/// <summary>
	/// 채팅 제한 횟수
	/// </summary>
	private const int chatRestrictCount = 5;

	/// <summary>
	/// 제한된 시간이 3분
	/// </summary>
	private const int chatRestrictTimeMin = 3;

	/// <summary>
	/// Created lazily by Instance; the null test uses Unity's object check, so a destroyed
	/// component also counts as missing and a new one is made.
	/// </summary>
	private static IrcChatManager instance;
	/// <summary>
	/// Host object for the component; Start marks it DontDestroyOnLoad, so chat keeps running
	/// through scene changes.
	/// </summary>
	private static GameObject container;

	/// <summary>
	/// 도배 관련 정보
	/// </summary>
	private bool chatRestrict = false;
	/// <summary>
	/// Time at which the current spam restriction ends; it is read only while chatRestrict is true.
	/// </summary>
	private DateTime chatRestrictTime;

	public static IrcChatManager Instance
	{
		get
		{
			if (!instance)
			{
				container = new GameObject();
				container.name = "__IrcChatManager";
				instance = container.AddComponent(typeof(IrcChatManager)) as IrcChatManager;
			}
			return instance;
		}
	}

	/// <summary>
	/// 채팅 종류별 경로 관리
	/// </summary>
	private Dictionary<ChatType, A.ChatServerInfo> IrcInfoDict = new Dictionary<ChatType, A.ChatServerInfo>();

	/// <summary>
	/// yirc에서 채널별 채팅 종류 확인용
	/// </summary>
	private Dictionary<string, ChatType> ChannelChatTypeDict = new Dictionary<string, ChatType>();

	/// <summary>
	/// IRC 서버에 통신하는 비밀번호
	/// </summary>
	private string DefaultPassword = "IRC_PASSWORD_PLACEHOLDER";

	/// <summary>
	/// 채팅 종류별 Irc
	/// </summary>
	private Dictionary<ChatType, IrcClient> IrcClientDict = new Dictionary<ChatType, IrcClient>();

	/// <summary>
	/// 채팅 박스에 보여지는 로그 길이
	/// </summary>
	private int ChatLogLength = 300;

	/// <summary>
	/// 채팅 종류별 로그 보관
	/// </summary>
	private Dictionary<ChatType, Queue<string>> ChatLogDict = new Dictionary<ChatType, Queue<string>>();

	/// <summary>
	/// 패킷 종류.
	/// </summary>
	public enum eChatMessage
	{
		/// <summary>
		/// Each value is the number before '|' in a channel message; ParseMessage casts that number
		/// to this enum.
		/// </summary>
		eChatMessage_UserChat = 0, // 유저 채팅
		eChatMessage_ServerNotice = 5, // 서버 -> 클라이언트 공지사항

		eChatMessage_LeagueOpen = 10, // 리그 오픈 (오후 4시)
		eChatMessage_LeagueMatchPrepare = 11, // 리그 매치 준비 (오후 5:05)
		eChatMessage_LeagueMatchSetPrepare = 12, // 리그 3,4,5vs5 레이드 개시 준비 (오후 5:35)
		eChatMessage_LeagueMatchStart = 13, // 리그 매치 시간 (오후 5:40)
		eChatMessage_LeaugeFinish = 14, // 리그 종료 (오후 6:10)

		eChatMessage_RaidStart = 20, // 유저 레이드 돌입
		eChatMessage_RaidSuccess = 21, // 유저 레이드 성공

		eChatMessage_ItemGetByElevation = 30, // 계승으로 인한 장비 획득
		eChatMessage_ItemGetByGacha = 31, // 가챠로 인한 장비 획득
		eChatMessage_ItemGetByRaid = 32, // 레이드로 인한 장비 획득
		eChatMessage_ItemGet = 33, // 이외 획득

		eChatMessage_HeroGet = 40, // 영웅 획득

		eChatMessage_ChannelJoin = 50, // 채널 접속
		eChatMessage_ServerPush = 60, // 서버에서 클라이언트로 메세지 전송.
	}

	#region SetIRCInfo

	/// <summary>
	/// Replaces any earlier info for the type. Passing null only removes the entry, after which
	/// Init and InitIfNotInitiated skip that type.
	/// </summary>
	public void SetIRCInfo(ChatType type, A.ChatServerInfo ircInfo)
	{
		if (IrcInfoDict.ContainsKey(type))
		{
			IrcInfoDict.Remove(type);
		}

		if (ircInfo != null)
		{
			IrcInfoDict.Add(type, ircInfo);
		}
	}

	#endregion SetIRCInfo

	#region Init

	/// <summary>
	/// Irc 초기화
	/// </summary>
	/// <param name="type">Type.</param>
	public bool Init(ChatType type)
	{
		// Any failure, including an empty authKey, is logged and turned into a false return
		// instead of being thrown.
		try
		{
			// 기존 IrcClient가 있으면 삭제
			if (IrcClientDict.ContainsKey(type))
			{
				// A client that another chat type also holds stays connected, because that type
				// still uses it; only this type's dictionary entry is dropped.
				if (IrcClientDict[type] != null && IrcClientDict[type].IsConnected && !IrcClientDict.Any(x => x.Key != type && x.Value == IrcClientDict[type]))
				{
					IrcClientDict[type].Disconnect();
				}

				IrcClientDict.Remove(type);
			}

			A.ChatServerInfo info = null;
			// Without info from SetIRCInfo there is nothing to join, so no client is created.
			if (!IrcInfoDict.TryGetValue(type, out info))
			{
				return false;
			}

			// Returns the client of another type on the same server and port if one exists;
			// otherwise it returns a new, connected client.
			IrcClient ircClient = GetIrcClientForInit(type);

			if (string.IsNullOrEmpty(info.authKey))
			{
				throw new System.Exception();
			}

			ircClient.Join(info.channel, info.authKey);
			IrcClientDict.Add(type, ircClient);

			// The channel name is mapped back to the type so irc_OnRawMessage and irc_OnJoin can
			// route traffic. A channel already mapped to another type is remapped to this one.
			if (ChannelChatTypeDict.ContainsKey(info.channel))
			{
				ChannelChatTypeDict.Remove(info.channel);
			}

			ChannelChatTypeDict.Add(info.channel, type);

			DebugTools.Log("IrcChatManager Init success type : " + type);
			return true;
		}
		catch (System.Exception exception)
		{
			DebugTools.Log("IrcChatManager Init failed type : " + type);
			DebugTools.Log("IrcChatManager Init failed : " + exception.Message);
			DebugTools.Log("IrcChatManager Init Stack : " + exception.StackTrace);
			return false;
		}
	}

	/// <summary>
	/// True once SetIRCInfo has stored non-null info for the type.
	/// </summary>
	public bool HasIrcInfo(ChatType type)
	{
		return IrcInfoDict.ContainsKey(type);
	}

	/// <summary>
	/// 서버에 접속하지 않았을 시에만 초기화 합니다.
	/// </summary>
	/// <returns>The irc client for init.</returns>
	/// <param name="type">Type.</param>
	private IrcClient GetIrcClientForInit(ChatType type)
	{
		// Init has already confirmed that this info exists. The other entries are never null,
		// because SetIRCInfo adds only non-null values.
		A.ChatServerInfo info = null;
		IrcInfoDict.TryGetValue(type, out info);

		var enumerable = IrcInfoDict.Where(x => x.Value.server == info.server && x.Value.port == info.port && x.Key != type);

		// The first matching type that already owns a client wins. For example, if another type
		// already holds a client for the same server and port, this type gets that same client
		// object.
		foreach (var kv in enumerable)
		{
			if (IrcClientDict.ContainsKey(kv.Key))
			{
				return IrcClientDict[kv.Key];
			}
		}

		return CreateNewIrcClient(info);
	}

	/// <summary>
	/// 새로운 Irc client 생성
	/// </summary>
	/// <returns>The new irc client.</returns>
	/// <param name="ircInfo">Irc info.</param>
	private IrcClient CreateNewIrcClient(A.ChatServerInfo ircInfo)
	{
		// Returns null only when no info is given; Init checks for info before the call chain
		// reaches here.
		if (ircInfo == null)
		{
			return null;
		}

		IrcClient ircClient = new IrcClient();

		// UTF-8 lets non-ASCII chat text round-trip. The client also spaces its sends by SendDelay
		// and reconnects and rejoins on its own.
		ircClient.Encoding = System.Text.Encoding.UTF8;
		ircClient.SendDelay = 200;
		ircClient.ActiveChannelSyncing = true;
		ircClient.AutoReconnect = true;
		ircClient.AutoRejoin = true;

		// The player's name becomes the nick, which ParseMessage and the acquire-message builders
		// compare against to tell the player's own lines from other people's.
		ircClient.Nick(GamePlayer.Instance.PlayerName);

		ircClient.OnError += new ErrorEventHandler(irc_OnError);
		ircClient.OnRawMessage += new IrcEventHandler(irc_OnRawMessage);
		ircClient.OnJoin += new JoinEventHandler(irc_OnJoin);

		// Registering this instance is why the class implements the channel-list consumer members
		// Add, Clear and Finished.
		ircClient.RegisterChannelListConsumer(this);

		// Connect runs before Login, and every client logs in with DefaultPassword.
		ircClient.Connect(ircInfo.server, ircInfo.port);

		ircClient.Login(GamePlayer.Instance.PlayerName, GamePlayer.Instance.AccountId.ToString(), 0, GamePlayer.Instance.PlayerName, DefaultPassword);

		return ircClient;
	}

	/// <summary>
	/// 클라이언트 Irc가 초기화가 되어있는지 확인하고 안되어있으면 초기화 해줍니다.(로비나 던전에서 호출)
	/// </summary>
	/// <param name="type">Type.</param>
	public void InitIfNotInitiated(ChatType type)
	{
		// Does nothing for a type without info. Otherwise it re-inits only when the client is
		// missing, null or disconnected, and leaves a live connection untouched.
		if (!IrcInfoDict.ContainsKey(type))
		{
			return;
		}

		if (IrcClientDict.ContainsKey(type))
		{
			if (IrcClientDict[type] == null || !IrcClientDict[type].IsConnected)
			{
				Init(type);
			}
			else
			{
				return;
			}
		}
		else
		{
			Init(type);
		}
	}

	#endregion Init

	#region MonoBehaviour

	private void Start()
	{
		// Keeps the host object across scene loads, so connections and logs persist.
		DontDestroyOnLoad(container);
	}

	private void Update()
	{
		// Polls each connected client with Listen(false). A client shared by two types appears
		// twice among the values, so it is polled twice per frame.
		if (IrcClientDict != null && IrcClientDict.Count > 0)
		{
			foreach (var irc in IrcClientDict.Values)
			{
				if (irc != null && irc.IsConnected)
				{
					irc.Listen(false);
				}
			}
		}
	}

	private void OnDestroy()
	{
		DebugTools.Log("IRC Destroyed.");

		// Disconnects every connected client when the host object is destroyed.
		foreach (var irc in IrcClientDict.Values)
		{
			if (irc.IsConnected)
			{
				irc.Disconnect();
			}
		}
	}

	#endregion MonoBehaviour

	#region Yirc Events

	private void irc_OnError(object sender, ErrorEventArgs e)
	{
	}

	/// <summary>
	/// 채팅 메세지가 들어오면 전달하는 콜백 함수
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">E.</param>
	private void irc_OnRawMessage(object sender, IrcEventArgs e)
	{
		// Messages without a channel are dropped before any routing.
		if (string.IsNullOrEmpty(e.Data.Channel))
		{
			return;
		}

		ChatType type;

		// Channel notices are always logged under ChatType.Default, whatever channel they came
		// from, using text 40005 as the format.
		if (e.Data.Type == ReceiveType.ChannelNotice)
		{
			string msg = string.Format(GameData.UITextRepository.Instance.GetText(40005), e.Data.Message);

			HandleChatLog(ChatType.Default, msg);
		}
		else if (ChannelChatTypeDict.TryGetValue(e.Data.Channel, out type))
		{
			// Only channel messages from a mapped channel are parsed. For example, "0|hello" gives
			// header 0 (user chat) and body "hello"; a line without a numeric header before '|' is
			// ignored.
			if (e.Data.Type == ReceiveType.ChannelMessage)
			{
				int chatHeader;
				string chatMessage;
				if (TryGetChattingHeader(e.Data.Message, out chatHeader, out chatMessage))
				{
					ParseMessage(type, e.Data.Nick, chatHeader, chatMessage);
				}
			}
		}
	}

	private void irc_OnJoin(object sender, JoinEventArgs e)
	{
		ChatType type;

		if (ChannelChatTypeDict.TryGetValue(e.Data.Channel, out type))
		{
			// A join is logged as a ChannelJoin entry with an empty sender and the text "[who]
			// channel".
			ParseMessage(type, string.Empty, (int)eChatMessage.eChatMessage_ChannelJoin, "[" + e.Who + "] " + e.Channel);
		}
	}

	#endregion Yirc Events

	#region SendMessageToNickServ

	/// <summary>
	/// 채팅 메세지 파싱
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="senderNick">Sender nick.</param>
	/// <param name="header">Header.</param>
	/// <param name="message">Message.</param>
	public void ParseMessage(ChatType type, string senderNick, int header, string message)
	{
		// A reserved word anywhere in the body drops the whole message before formatting, for
		// every header type.
		if (ReservedWordRepository.Instance.ContainsReservedWord(message))
		{
			return;
		}

		string chat = string.Empty;

		// Headers with no case below, and the two raid cases, leave chat empty, so HandleChatLog
		// then logs nothing.
		eChatMessage chatType = (eChatMessage)header;

		switch (chatType)
		{
			case eChatMessage.eChatMessage_UserChat:
				// Removes HTML-escaped script blocks and then anything in angle brackets, so tags
				// in received text are not rendered. For example, "a<b>x</b>" becomes "ax".
				message = rghtml.Replace(message, string.Empty);
				message = rgtag.Replace(message, string.Empty);
				// The player's own lines use text 40000, and other people's use 40001 with the
				// nick given twice; 40002 then formats the body.
				if (senderNick == GamePlayer.Instance.PlayerName)
				{
					chat = GameData.UITextRepository.Instance.GetText(40000, senderNick) + GameData.UITextRepository.Instance.GetText(40002, message);
				}
				else
				{
					chat = GameData.UITextRepository.Instance.GetText(40001, senderNick, senderNick) + GameData.UITextRepository.Instance.GetText(40002, message);
				}
				break;

			case eChatMessage.eChatMessage_LeagueOpen:
				// Splits off the first four characters and keeps the rest. Math.Min keeps short
				// bodies from throwing: "AB" gives "AB" and an empty name.
				string dateTime = message.Substring(0, Math.Min(4, message.Length));
				string leagueName = message.Substring(Math.Min(4, message.Length));
				chat = string.Format(GameData.UITextRepository.Instance.GetText(40010), dateTime, leagueName);
				break;

			case eChatMessage.eChatMessage_LeagueMatchPrepare:
				string[] pairedLeagueInfo = message.Split(',');
				// Expects exactly four comma fields with at least four characters in the first.
				// For example, "ABCDname,x,y,z" gives "ABCD", "name", x, y and z; any other shape
				// leaves chat empty.
				if (pairedLeagueInfo.Length == 4 && pairedLeagueInfo[0].Length >= 4)
				{
					string leagueDate = pairedLeagueInfo[0].Substring(0, 4);
					string leagueName1 = pairedLeagueInfo[0].Substring(4);
					chat = string.Format(GameData.UITextRepository.Instance.GetText(40011), leagueDate, leagueName1, pairedLeagueInfo[1], pairedLeagueInfo[2], pairedLeagueInfo[3]);
				}
				break;

			case eChatMessage.eChatMessage_LeagueMatchSetPrepare:
				// Text 40012 takes no arguments, so the body is not shown for this header.
				chat = string.Format(GameData.UITextRepository.Instance.GetText(40012));
				break;

			case eChatMessage.eChatMessage_LeagueMatchStart:
				string[] pairedLeagueInfo2 = message.Split(',');
				if (pairedLeagueInfo2.Length == 4 && pairedLeagueInfo2[0].Length >= 4)
				{
					string leagueDate = pairedLeagueInfo2[0].Substring(0, 4);
					string leagueName1 = pairedLeagueInfo2[0].Substring(4);
					chat = string.Format(GameData.UITextRepository.Instance.GetText(40013), leagueDate, leagueName1, pairedLeagueInfo2[1], pairedLeagueInfo2[2], pairedLeagueInfo2[3]);
				}
				break;

			case eChatMessage.eChatMessage_LeaugeFinish:
				string dateTime3 = message.Substring(0, Math.Min(4, message.Length));
				string leagueName3 = message.Substring(Math.Min(4, message.Length));
				chat = string.Format(GameData.UITextRepository.Instance.GetText(40014), dateTime3, leagueName3);
				break;

			case eChatMessage.eChatMessage_RaidStart:
				break;

			case eChatMessage.eChatMessage_RaidSuccess:
				break;

			case eChatMessage.eChatMessage_ItemGetByElevation:
				chat = CreateItemAcquireMessage(40030, senderNick, message);
				break;

			case eChatMessage.eChatMessage_ItemGetByGacha:
				chat = CreateItemAcquireMessage(40031, senderNick, message);
				break;

			case eChatMessage.eChatMessage_ItemGetByRaid:
				chat = CreateItemAcquireMessage(40032, senderNick, message);
				break;

			case eChatMessage.eChatMessage_ItemGet:
				chat = CreateItemAcquireMessage(40033, senderNick, message);
				break;

			case eChatMessage.eChatMessage_HeroGet:
				chat = CreateHeroAcquireMessage(40040, senderNick, message);
				break;

			case eChatMessage.eChatMessage_ChannelJoin:
				chat = GameData.UITextRepository.Instance.GetText(40050, message);
				break;

			case eChatMessage.eChatMessage_ServerPush:
				chat = GameData.UITextRepository.Instance.GetText(40060, message);
				break;
		}

		// The formatted text goes to the log of the type the message arrived on.
		HandleChatLog(type, chat);
	}

	private void HandleChatLog(ChatType type, string chatMessage)
	{
		// Empty text is skipped, so unknown or malformed headers never reach the log or the UI.
		if (!string.IsNullOrEmpty(chatMessage))
		{
			// 전체 로그 보여줌
			if (!ChatLogDict.ContainsKey(type))
			{
				ChatLogDict.Add(type, new Queue<string>());
			}

			ChatLogDict[type].Enqueue(chatMessage);

			// Keeps at most ChatLogLength (300) entries per type; the 301st enqueue drops the
			// oldest one.
			if (ChatLogDict[type].Count > ChatLogLength)
			{
				ChatLogDict[type].Dequeue();
			}

			// 확성기 보여줌.
			CommonUIManager.Instance.ProcessChatMessage(type, chatMessage);
		}
	}

	private string CreateItemAcquireMessage(int textId, string senderNick, string message)
	{
		int itemId = 0;
		string chat = string.Empty;

		// The body must be an integer item ID known to ItemDataRepository; otherwise an empty
		// string is returned and nothing is logged.
		if (int.TryParse(message, out itemId) && ItemDataRepository.Instance.Find(itemId) != null)
		{
			// The local player gets PlayerColor and a plain nick; others get OtherPlayerColor and
			// an underlined nick.
			string color = (senderNick == GamePlayer.Instance.PlayerName) ? PlayerColor : OtherPlayerColor;
			string tmpSenderNick = (senderNick == GamePlayer.Instance.PlayerName) ? senderNick : "<u>" + senderNick + "</u>";

			ItemData itemCsv = ItemDataRepository.Instance.Find(itemId);

			// Format slots: {0} color, {1} raw nick, {2} displayed nick, {3} item ID, {4} grade
			// color picked at Grade minus one (so grade 1 is the first entry), {5} grade, {6}
			// local name.
			chat = string.Format(GameData.UITextRepository.Instance.GetText(textId), color, senderNick, tmpSenderNick, itemId, GlobalConstants.GradeColorInString[(int)itemCsv.Grade - 1], (int)itemCsv.Grade, itemCsv.LocalEquipName);
		}
		return chat;
	}

	private string CreateHeroAcquireMessage(int textId, string senderNick, string message)
	{
		int heroId = 0;
		HeroClientCSV heroCsv = null;

		string chat = string.Empty;

		string[] args = message.Split(',');
		// The body must be "heroId,grade" with a known hero ID; for example, "101,3" yields hero
		// 101 at grade 3.
		if (args.Length == 2 && int.TryParse(args[0], out heroId) && HeroClientCSVRepository.Instance.TryGetValue(heroId, out heroCsv))
		{
			int grade = 1;
			// A grade that doesn't parse, or falls outside 1 to the number of grade colors, is
			// shown as grade 1, which keeps the color index below in range.
			if (!int.TryParse(args[1], out grade) || grade < 1 || grade > GlobalConstants.GradeColorInString.Length)
			{
				grade = 1;
			}

			string color = (senderNick == GamePlayer.Instance.PlayerName) ? PlayerColor : OtherPlayerColor;
			string tmpSenderNick = (senderNick == GamePlayer.Instance.PlayerName) ? senderNick : "<u>" + senderNick + "</u>";

			chat = string.Format(GameData.UITextRepository.Instance.GetText(textId), color, senderNick, tmpSenderNick, heroId, GlobalConstants.GradeColorInString[grade - 1], grade, heroCsv.localname);
		}
		return chat;
	}

	/// <summary>
	/// 유저가 쓴 채팅 로그
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="chat">Chat.</param>
	public void SendUserChatMessage(ChatType type, string chat)
	{
		// Order matters: connection and info are checked first, then content and reserved words,
		// and the spam counter last, so rejected text is never counted.
		IrcClient irc;
		IrcClientDict.TryGetValue(type, out irc);

		if (irc == null || !irc.IsConnected)
		{
			return;
		}

		A.ChatServerInfo info = null;
		if (!IrcInfoDict.TryGetValue(type, out info))
		{
			return;
		}

		if (!CheckUserChatContents(chat))
		{
			return;
		}

		if (ReservedWordRepository.Instance.ContainsReservedWord(chat))
		{
			return;
		}

		if (!CheckUserChatLog(chat))
		{
			return;
		}
		// Stripping runs after the spam check, so the count is keyed on the text as typed.
		chat = rghtml.Replace(chat, string.Empty);
		chat = rgtag.Replace(chat, string.Empty);
		// The player's line is echoed into the local log through ParseMessage before it is sent as
		// "0|text".
		ParseMessage(type, GamePlayer.Instance.PlayerName, (int)eChatMessage.eChatMessage_UserChat, chat);
		string comboMsg = string.Format("{0}|{1}", (int)eChatMessage.eChatMessage_UserChat, chat);
		irc.SendMessage(SendType.Message, info.channel, comboMsg);
	}
	/// <summary>
	/// Matches an HTML-escaped script or noscript block, case-insensitive and across lines, taking
	/// the shortest match.
	/// </summary>
	private Regex rghtml = new Regex("&lt;(no)?script.*?script&gt;", RegexOptions.Singleline | RegexOptions.IgnoreCase);
	/// <summary>
	/// Matches the shortest span from '&lt;' to the next '&gt;', removing tags while keeping the
	/// text between them.
	/// </summary>
	private Regex rgtag = new Regex("<.*?>", RegexOptions.Singleline);
	/// <summary>
	/// Maps a message's string hash to how many times it was sent in the current clock minute;
	/// different texts with equal hashes share one count.
	/// </summary>
	private Dictionary<int, int> chatHistoryHashDic = new Dictionary<int, int>();
	/// <summary>
	/// Time of the last accepted message; only its Minute field is compared.
	/// </summary>
	private DateTime lastChatTime = DateTime.Now;

	private bool CheckUserChatLog(string strChat)
	{
		// While restricted, every send is refused with a popup until chatRestrictTime. The first
		// send after that lifts the restriction, clears the counts and goes through without being
		// counted.
		if (chatRestrict == true)
		{
			if (DateTime.Now >= chatRestrictTime)
			{
				// 해제
				chatRestrict = false;
				chatHistoryHashDic.Clear();
			}
			else
			{
				SceneManager.Instance.ShowConfirmPopup("채팅 제한", "잠시 채팅이 제한되었습니다.", null);
				return false;
			}
		}
		else
		{
			DateTime now = DateTime.Now;
			// Counts reset whenever the clock minute differs from that of the last accepted
			// message; for example, 10:00:59 followed by 10:01:00 starts fresh.
			if (now.Minute != lastChatTime.Minute)
			{
				chatHistoryHashDic.Clear();
			}

			int messageHash = strChat.GetHashCode();

			// Five identical sends in one minute are accepted (counts 1 to 5). The sixth finds
			// count 5 and starts a three-minute restriction.
			if (chatHistoryHashDic.ContainsKey(messageHash) && chatHistoryHashDic[messageHash] >= chatRestrictCount)
			{
				chatRestrict = true;
				chatRestrictTime = DateTime.Now.AddMinutes(chatRestrictTimeMin);
				SceneManager.Instance.ShowConfirmPopup("채팅 제한", "도배로 인해 채팅이 제한됩니다.", null);
				return false;
			}
			else if (chatHistoryHashDic.ContainsKey(messageHash))
			{
				chatHistoryHashDic[messageHash]++;
			}
			else
			{
				chatHistoryHashDic.Add(messageHash, 1);
			}
		}

		lastChatTime = DateTime.Now;

		return true;
	}

	/// <summary>
	/// 리그에서 3,4,5vs5채팅을 임시로 띄워주는 코드
	/// </summary>
	/// <param name="chat">Chat.</param>
	public void ShowLeagueSetStartChatMessage(string chat)
	{
		// Runs the same content and reserved-word checks as user chat, but shows the result only
		// locally, with no spam count and no send.
		if (!CheckUserChatContents(chat))
		{
			return;
		}

		if (ReservedWordRepository.Instance.ContainsReservedWord(chat))
		{
			return;
		}

		ParseMessage(ChatType.Default, GamePlayer.Instance.PlayerName, (int)eChatMessage.eChatMessage_LeagueMatchSetPrepare, chat);
	}

	/// <summary>
	/// 장비획득로그를 다른사람에게 보냄.
	/// </summary>
	/// <param name="itemId."></param>
	public void SendItemGetByElevation(int itemId)
	{
		// Each Send method shows the entry locally first, then sends "header|value" on the Default
		// channel; for example, item 1234 becomes "30|1234".
		ParseMessage(ChatType.Default, GamePlayer.Instance.PlayerName, (int)eChatMessage.eChatMessage_ItemGetByElevation, itemId.ToString());

		string chat = string.Format("{0}|{1}", (int)eChatMessage.eChatMessage_ItemGetByElevation, itemId);
		SendToDefaultMessage(chat);
	}

	/// <summary>
	/// 기본채팅 채널에 메시지 보냄.
	/// </summary>
	private void SendToDefaultMessage(string message)
	{
		// Returns without sending when no Default client is stored; the channel comes from the
		// Default info.
		IrcClient irc = null;
		if (!IrcClientDict.TryGetValue(ChatType.Default, out irc))
		{
			return;
		}

		A.ChatServerInfo info = null;
		IrcInfoDict.TryGetValue(ChatType.Default, out info);

		irc.SendMessage(SendType.Message, info.channel, message);
	}

	/// <summary>
	/// 장비획득로그를 다른사람에게 보냄.
	/// </summary>
	/// <param name="itemId."></param>
	public void SendItemGetByGacha(int itemId)
	{
		ParseMessage(ChatType.Default, GamePlayer.Instance.PlayerName, (int)eChatMessage.eChatMessage_ItemGetByGacha, itemId.ToString());

		string chat = string.Format("{0}|{1}", (int)eChatMessage.eChatMessage_ItemGetByGacha, itemId);
		SendToDefaultMessage(chat);
	}

	/// <summary>
	/// 장비획득로그를 다른사람에게 보냄.
	/// </summary>
	/// <param name="itemId."></param>
	public void SendItemGetByRaid(int itemId)
	{
		ParseMessage(ChatType.Default, GamePlayer.Instance.PlayerName, (int)eChatMessage.eChatMessage_ItemGetByRaid, itemId.ToString());

		string chat = string.Format("{0}|{1}", (int)eChatMessage.eChatMessage_ItemGetByRaid, itemId);
		SendToDefaultMessage(chat);
	}

	/// <summary>
	/// 장비획득로그를 다른사람에게 보냄.
	/// </summary>
	/// <param name="itemId."></param>
	public void SendItemGet(int itemId)
	{
		ParseMessage(ChatType.Default, GamePlayer.Instance.PlayerName, (int)eChatMessage.eChatMessage_ItemGet, itemId.ToString());

		string chat = string.Format("{0}|{1}", (int)eChatMessage.eChatMessage_ItemGet, itemId);
		SendToDefaultMessage(chat);
	}

	/// <summary>
	/// 영웅획득로그를 다른사람에게 보냄.
	/// </summary>
	public void SendHeroGet(int heroId, int rank)
	{
		// The hero body is "heroId,rank", the same shape CreateHeroAcquireMessage parses on
		// receipt, where rank is read as the grade.
		string itemInfo = string.Format("{0},{1}", heroId, rank);
		ParseMessage(ChatType.Default, GamePlayer.Instance.PlayerName, (int)eChatMessage.eChatMessage_HeroGet, itemInfo);

		string chat = string.Format("{0}|{1}", (int)eChatMessage.eChatMessage_HeroGet, itemInfo);
		SendToDefaultMessage(chat);
	}

	#endregion SendMessageToNickServ

	#region Util

	/// <summary>
	/// 메시지에서 문자 헤더와 메시지 내용 추출
	/// </summary>
	/// <param name="message">Message.</param>
	/// <param name="header">Header.</param>
	/// <param name="chatMessage">Chat message.</param>
	private bool TryGetChattingHeader(string message, out int header, out string chatMessage)
	{
		// Splits at the first '|' only, so "12|a|b" gives header 12 and body "a|b". The body is
		// filled even when the header fails to parse, in which case the method returns false.
		header = 0;
		chatMessage = string.Empty;
		int index = message.IndexOf('|');
		if (index < 0)
		{
			return false;
		}

		chatMessage = message.Substring(index + 1);
		return int.TryParse(message.Substring(0, index), out header);
	}

	/// <summary>
	/// 유저 채팅 내용 타입 검증 ( / , | 포함된 제어문자 포함 시)
	/// </summary>
	/// <param name="chat">String chat.</param>
	private bool CheckUserChatContents(string chat)
	{
		// Rejects empty text and text that starts with '/'.
		if (string.IsNullOrEmpty(chat) || chat.StartsWith("/"))
		{
			return false;
		}

		int header = 0;
		string userChat = string.Empty;

		// Text that already parses as "number|..." is refused, because receivers would read it as
		// that header; for example, "30|1234" would read as an item-acquire entry.
		if (TryGetChattingHeader(chat, out header, out userChat))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 채팅 로그 전부 가져오기
	/// </summary>
	/// <returns>The all chat log.</returns>
	/// <param name="type">Type.</param>
	public string GetAllChatLog(ChatType type)
	{
		// Joins the type's entries oldest first with "<br>" and cuts the last four characters,
		// which are the trailing "<br>". A type with no log returns an empty string.
		if (ChatLogDict.ContainsKey(type))
		{
			if (ChatLogDict[type] != null && ChatLogDict.Count > 0)
			{
				string chat = string.Empty;

				foreach (string chatLog in ChatLogDict[type])
				{
					chat += chatLog + "<br>";
				}
				return chat.Substring(0, chat.Length - 4);
			}

			return string.Empty;
		}
		else
		{
			return string.Empty;
		}
	}

	#endregion Util

	#region ChannelConsumer

	/// <summary>
	/// 사용 안함.
	/// </summary>
	/// <param name="entry">Entry.</param>
	public void Add(ChannelInfo entry)
	{
	}

	/// <summary>
	/// Besides its channel-list consumer role, Clear wipes all info, disconnects every client and
	/// empties the logs and channel mappings. SetIRCInfo is needed again before Init can succeed.
	/// </summary>
	public void Clear()
	{
		IrcInfoDict.Clear();
		if (IrcClientDict.Count() > 0)
		{
			foreach (var irc in IrcClientDict.Values)
			{
				if (irc.IsConnected)
				{
					irc.Disconnect();
				}
			}
		}

		IrcClientDict.Clear();
		ChatLogDict.Clear();
		ChannelChatTypeDict.Clear();
	}

	public void Finished()
	{
	}
	#endregion ChannelConsumer

	/// <summary>
	/// 서버 연결 끊김 시 재접속 시도
	/// </summary>
	public void Reconnect()
	{
		// Re-runs Init for every type with info. Types sharing a client keep it, because Init
		// disconnects only unshared clients and then reuses the other type's client.
		foreach (var irc in IrcInfoDict)
		{
			Init(irc.Key);
		}
	}
}
