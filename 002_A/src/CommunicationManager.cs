/*
 * Routes game traffic to one of several configured servers and runs its HTTP request sessions.
 * InitServerConfigs copies and filters the server table and picks a server name, either from a
 * saved file or by matching the app version. SetCurrentServer or SetDefaultServer then resolves
 * that name to a ServerConfig and builds the request URLs. SendPacket and SendNoCryptoPacket queue
 * pooled sessions so that one queued request is in flight at a time, and each
 * SessionFinishedMessage frees the head and sends the next. Awake must run first, because it loads
 * timeouts, creates the session templates and subscribes to finish messages.
 */
#define LIVE_VERSION

using UnityEngine;
using System.Collections.Generic;
using System;
using Protocols;

/// <summary>
/// Holds one app version number per platform. GetVersion returns IOS when ApplicationInfo.IsIos()
/// is true and AOS otherwise, so CLI is never read by it.
/// </summary>
[System.Diagnostics.DebuggerDisplay("Client={CLI}, IOS={IOS}, AOS={AOS}")]
internal class AppVersion
{
    public int CLI { get; set; }
    public int IOS { get; set; }
    public int AOS { get; set; }

    public int GetVersion()
    {
        return ApplicationInfo.IsIos() ? IOS : AOS;
    }
}

/// <summary>
/// Has the same shape as AppVersion but carries patch numbers, and PatchVersion selects them
/// through GetVersion.
/// </summary>
internal class PatchVersion
{
    public int CLI { get; set; }
    public int IOS { get; set; }
    public int AOS { get; set; }
    public int GetVersion()
    {
        return ApplicationInfo.IsIos() ? IOS : AOS;
    }
}

/// <summary>
/// Holds per-platform live flags, which IsServerLive picks between.
/// </summary>
internal class IsLive
{
    public bool IOS { get; set; }
    public bool AOS { get; set; }
}

/// <summary>
/// Describes one entry of the server table, keyed by name. IsLiveServer and IsNewVersionServer
/// decide whether the entry survives RemoveLocalServerConfigs, IsDefault marks the fallback choice,
/// and GameServer is the base URL for both request endpoints.
/// </summary>
internal class ServerConfig
{
    public string Description { get; set; }
    public string GameServer { get; set; }
    public string PatchServer { get; set; }
    public bool IsDefault { get; set; }
    public AppVersion AppVersion { get; set; }
    public AppVersion OldAppVersion { get; set; }
    public PatchVersion PatchVersion { get; set; }
    public PatchVersion OldPatchVersion { get; set; }
    public IsLive IsLive { get; set; }
    public string TestServer { get; set; }
    public bool IsTest { get; set; }
    public bool Development { get; set; }
    public bool IsTimeMachine { get; set; }
    public bool IsLiveServer { get; set; }
    public bool IsNewVersionServer { get; set; }
}

class CommunicationManager : SingletonAsComponent<CommunicationManager>
{
    /// <summary>
    /// Holds urgent sessions that are sent at once outside the queue; OnSessionFinish removes them
    /// by id.
    /// </summary>
    private HashSet<WWWSession> _sessions = new HashSet<WWWSession>();

    /// <summary>
    /// Is built lazily by the Encoding property.
    /// </summary>
    private List<byte[]> _encoding;
    /// <summary>
    /// Holds ordered sessions; only the head has been sent, and the rest wait for it to finish.
    /// </summary>
    private Queue<WWWSession> _sessionQueue = new Queue<WWWSession>();

    /// <summary>
    /// Stays null until InitServerConfigs runs, and every server-selection method reads it.
    /// </summary>
    private Dictionary<string, ServerConfig> mpServerConfig;
    /// <summary>
    /// Is also written as the out argument of TryGetValue, so a failed lookup leaves it null.
    /// </summary>
    public ServerConfig CurrentServerConfig;

    /// <summary>
    /// Is the meta endpoint used only by SendNoCryptoPacket.
    /// </summary>
    private string _urlMeta;
    private int _sessionRetry;
    private float _sessionTimeout;
    private float _sessionTimeoutWithLogin;

    public static CommunicationManager Instance
    {
        get { return _Instance as CommunicationManager; }
    }

    /// <summary>
    /// Creates the five byte sequences on first read and returns the same mutable list afterwards.
    /// </summary>
    public IList<byte[]> Encoding
    {
        get
        {
            if (_encoding == null)
            {
                _encoding = new List<byte[]>();

                _encoding.Add(new byte[] { 239, 187, 191 });
                _encoding.Add(new byte[] { 255, 254 });
                _encoding.Add(new byte[] { 254, 255 });
                _encoding.Add(new byte[] { 255, 254, 0, 0 });
                _encoding.Add(new byte[] { 0, 0, 254, 255 });
            }
            return _encoding;
        }
    }

    private string _xignCodeCookie;
    public string XignCodeCookie
    {
        get { return _xignCodeCookie; }
        set { _xignCodeCookie = value; }
    }

    private bool _login = false;
    public bool IsLogin
    {
        get { return _login; }
        set { _login = value; }
    }

    // The mobile client never runs as a Steam build.
    public bool IsSteam
    {
        get { return false; }
    }

    public bool Develop
    {
        get { return CurrentServerConfig != null && CurrentServerConfig.Development; }
    }

    public bool IsTimeMachine
    {
        get
        {
            return CurrentServerConfig == null ? false : CurrentServerConfig.IsTimeMachine;
        }
    }
    /// <summary>
    /// Takes the platform value from OldPatchVersion when IsOldPatch() holds, otherwise from
    /// PatchVersion, and returns 0 without a config.
    /// </summary>
    public int PatchVersion
    {
        get
        {
            int version = 0;

            if (CurrentServerConfig != null)
            {
                version = IsOldPatch() ? CurrentServerConfig.OldPatchVersion.CLI : CurrentServerConfig.PatchVersion.CLI;
                version = IsOldPatch() ? CurrentServerConfig.OldPatchVersion.GetVersion() : CurrentServerConfig.PatchVersion.GetVersion();
            }

            return version;
        }
    }

    public string PatchServer
    {
        get
        {
            return CurrentServerConfig == null ? string.Empty : CurrentServerConfig.PatchServer;
        }
    }

    /// <summary>
    /// Returns the server-side app version for this platform, not the installed one, and returns 0
    /// before a server is chosen.
    /// </summary>
    public int ApplicationVersion
    {
        get
        {
            if (CurrentServerConfig != null)   // network setting
            {
                return ApplicationInfo.IsIos() ? CurrentServerConfig.AppVersion.IOS : CurrentServerConfig.AppVersion.AOS;
            }

            return 0;
        }
    }

    /// <summary>
    /// Uses -1 as the sentinel for "no old version configured", which IsOldPatch checks.
    /// </summary>
    public int MiniumVersionOfOldServer
    {
        get
        {
            if (this.CurrentServerConfig == null || this.CurrentServerConfig.OldAppVersion == null)
                return -1;

            return this.CurrentServerConfig.OldAppVersion.GetVersion();
        }
    }

    /// <summary>
    /// Tests whether the installed version has reached the old minimum. For example, OldAppVersion
    /// AOS 120 on Android gives true for installed 125 and false for 119, and a missing entry gives
    /// -1, which is false.
    /// </summary>
    public bool IsOldPatch()
    {
        return this.MiniumVersionOfOldServer != -1 && ApplicationInfo.ApplicationVersion() >= this.MiniumVersionOfOldServer;
    }

    public bool IsServerLive
    {
        get
        {
            if (CurrentServerConfig == null)
                return false;

            bool result = ApplicationInfo.IsIos() ? CurrentServerConfig.IsLive.IOS : CurrentServerConfig.IsLive.AOS;

            return result;
        }
    }

    public bool IsServerTest
    {
        get
        {
            if (CurrentServerConfig == null)
            {
                return false;
            }
            return CurrentServerConfig.IsTest;
        }
    }

    /// <summary>
    /// Is loaded from account.txt in Awake. Saveaccount writes the same file but does not refresh
    /// this value until the next load.
    /// </summary>
    private string _previousNpsn;
    public string PreviousNpsn
    {
        get { return _previousNpsn; }
        private set { _previousNpsn = value; }
    }

    private void LoadStoreServerUserId()
    {
        string accountFilePath = Application.persistentDataPath + "/account.txt";
        if (System.IO.File.Exists(accountFilePath))
        {
            PreviousNpsn = System.IO.File.ReadAllText(accountFilePath);
        }
        else
        {
            PreviousNpsn = string.Empty;
        }
    }

    /// <summary>
    /// Writes server.txt, which LoadServerName reads back on a later start.
    /// </summary>
    private void SaveCurrentServerName(string serverName)
    {
        string serverFilePath = Application.persistentDataPath + "/server.txt";
        System.IO.File.WriteAllText(serverFilePath, serverName);
    }

    public void Saveaccount(string accountName)
    {
        string accountFilePath = Application.persistentDataPath + "/account.txt";
        System.IO.File.WriteAllText(accountFilePath, accountName);
    }

    public void LinkToDownloadPage()
    {
        Application.OpenURL("market://details?id=com.cyletix.returners");
    }

    /// <summary>
    /// Copies the dictionary so that filtering does not alter the caller's table. It only chooses
    /// CurrentServerName, so url stays unset until SetCurrentServer or SetDefaultServer runs.
    /// </summary>
    public void InitServerConfigs(IDictionary<string, ServerConfig> serverConfig)
    {
        mpServerConfig = new Dictionary<string, ServerConfig>(serverConfig);
        RemoveLocalServerConfigs();
        LoadServerName();
    }

    /// <summary>
    /// A saved name wins even if that server was filtered out. Otherwise the order is a
    /// version-matched server, then a default server, then the hard-coded name.
    /// </summary>
    private void LoadServerName()
    {
        string serverFilePath = Application.persistentDataPath + "/server.txt";
        if (System.IO.File.Exists(serverFilePath))
        {
            CurrentServerName = System.IO.File.ReadAllText(serverFilePath);
        }
        else
        {
            SetDefaultServerByAppVersion();
            if (string.IsNullOrEmpty(CurrentServerName))
            {
                CurrentServerName = "EXID";
            }
        }
    }

    /// <summary>
    /// Because of the Conditional attribute, calls compile only while LIVE_VERSION is defined, as
    /// the top of this file does. Keys are collected first because removing entries during the
    /// foreach would throw InvalidOperationException.
    /// </summary>
    [System.Diagnostics.Conditional("LIVE_VERSION")]
    void RemoveLocalServerConfigs()
    {
        if (mpServerConfig == null)
        {
            return;
        }

        List<string> removeTargetNames = new List<string>();

        foreach (KeyValuePair<string, ServerConfig> item in mpServerConfig)
        {
            if (item.Value.IsLiveServer == false && item.Value.IsNewVersionServer == false)
            {
                removeTargetNames.Add(item.Key);
            }
        }

        foreach (string serverName in removeTargetNames)
        {
            mpServerConfig.Remove(serverName);
        }
    }

    private string _currentServerName;
    public string CurrentServerName
    {
        get { return _currentServerName; }
        private set { _currentServerName = value; }
    }

    /// <summary>
    /// Persists the name only when it differs, by ordinal comparison. On a lookup miss,
    /// CurrentServerConfig becomes null while url and _urlMeta keep their previous values.
    /// login_key is cleared in every case.
    /// </summary>
    public void SetCurrentServer(string serverName)
    {
        if (string.CompareOrdinal(serverName, CurrentServerName) != 0)
        {
            SaveCurrentServerName(serverName);
        }

        CurrentServerName = serverName;
        if (mpServerConfig.TryGetValue(CurrentServerName, out CurrentServerConfig))
        {
            url = CurrentServerConfig.GameServer + "/g.php";
            _urlMeta = CurrentServerConfig.GameServer + "/meta.php";
        }

        login_key = string.Empty;
    }

    /// <summary>
    /// Is Conditional like RemoveLocalServerConfigs. Unlike SetCurrentServer, it does not save the
    /// chosen name to server.txt.
    /// </summary>
    [System.Diagnostics.Conditional("LIVE_VERSION")]
    public void SetDefaultServer()
    {
        SetDefaultServerByAppVersion();

        if (mpServerConfig.TryGetValue(CurrentServerName, out CurrentServerConfig))
        {
            url = CurrentServerConfig.GameServer + "/g.php";
            _urlMeta = CurrentServerConfig.GameServer + "/meta.php";
        }

        login_key = string.Empty;
    }

    /// <summary>
    /// Picks the first new-version server whose platform version equals the installed one. Without
    /// a match, the last IsDefault entry in enumeration order wins, because that loop never breaks.
    /// For example, with A (new-version, AOS 130) and B (default), Android 130 selects A and 129
    /// selects B. If neither kind of server exists, the name is left unchanged.
    /// </summary>
    private void SetDefaultServerByAppVersion()
    {
        bool matched = false;

        foreach (KeyValuePair<string, ServerConfig> item in mpServerConfig)
        {
            if (item.Value.IsNewVersionServer)
            {
                if (item.Value.AppVersion != null)
                {
                    int version = item.Value.AppVersion.GetVersion();

                    if (version != -1 && ApplicationInfo.ApplicationVersion() == version)
                    {
                        matched = true;
                        CurrentServerName = item.Key;
                        break;
                    }
                }
            }
        }

        if (matched == false)
        {
            foreach (KeyValuePair<string, ServerConfig> item in mpServerConfig)
            {
                if (item.Value.IsDefault)   // default server
                {
                    CurrentServerName = item.Key;
                }
            }
        }
    }

    /// <summary>
    /// Is set only by SetCurrentServer and SetDefaultServer, and stays null before either one
    /// succeeds.
    /// </summary>
    public string url { get; private set; }
    /// <summary>
    /// Is static and is reset in Awake and on every server switch.
    /// </summary>
    public static string login_key { get; set; }

    public int SessionRetry
    {
        get { return _sessionRetry; }
    }

    /// <summary>
    /// Returns the packet_timeout value while logged in and the packet_timeout_login value while
    /// not.
    /// </summary>
    private float SessionTimeout
    {
        get { return IsLogin ? _sessionTimeout : _sessionTimeoutWithLogin; }
    }

    /// <summary>
    /// A setting that reads as 0 falls back to 10 seconds, 20 seconds or 5 retries. The listeners
    /// registered here are detached in OnDestroy.
    /// </summary>
    private void Awake()
    {
        login_key = String.Empty;
        
        LoadStoreServerUserId();

        _sessionTimeout = GameSettings.Instance.GetFloat("packet_timeout");
        if (_sessionTimeout == 0.0f)
        {
            _sessionTimeout = 10.0f;
        }

        _sessionTimeoutWithLogin = GameSettings.Instance.GetFloat("packet_timeout_login");
        if (_sessionTimeoutWithLogin == 0.0f)
        {
            _sessionTimeoutWithLogin = 20.0f;
        }

        _sessionRetry = GameSettings.Instance.GetInt("packet_retry_count", 0);
        if (_sessionRetry == 0)
        {
            _sessionRetry = 5;
        }

        SetupComponents();

        MessagingSystem.Instance.AttachListener(typeof(SessionFinishedMessage), HandleUrgentSessionFinishedMessage);
        MessagingSystem.Instance.AttachListener(typeof(DownloadSessionFinishedMessage), HandleDownloadSessionFinishedMessage);
    }

    /// <summary>
    /// Creates inactive template objects under this manager; the pool clones them in SpawnSession
    /// and GetPatchSession.
    /// </summary>
    private void SetupComponents()
    {
        _sessionPrefab = new GameObject("SessionPrefab");
        GameObjectService.TryAddComponent<WWWSession>(_sessionPrefab);
        _sessionPrefab.transform.SetParent(this.transform);
        _sessionPrefab.SetActive(false);

        _patchSessionPrefab = new GameObject("PatchSessionPrefab");
        GameObjectService.TryAddComponent<WWWDownloadSession>(_patchSessionPrefab);
        _patchSessionPrefab.transform.SetParent(this.transform);
        _patchSessionPrefab.SetActive(false);
    }

    void OnDestroy()
    {
        MessagingSystem.Instance.DetachListener(typeof(SessionFinishedMessage), HandleUrgentSessionFinishedMessage);
        MessagingSystem.Instance.DetachListener(typeof(DownloadSessionFinishedMessage), HandleDownloadSessionFinishedMessage);
    }

    /// <summary>
    /// Receives every SessionFinishedMessage, queued or urgent, and OnSessionFinish tells the two
    /// apart by id.
    /// </summary>
    private bool HandleUrgentSessionFinishedMessage(BaseMessage msg)
    {
        var sessionMsg = msg as SessionFinishedMessage;
        if (sessionMsg != null)
        {
            OnSessionFinish(sessionMsg.SessionId);
            return true;
        }
        return false;
    }

    private bool HandleDownloadSessionFinishedMessage(BaseMessage msg)
    {
        var downloadMsg = msg as DownloadSessionFinishedMessage;
        if (downloadMsg != null)
        {
            OnPatchSessionFinish(downloadMsg.Session);
            return true;
        }

        return false;
    }

    private GameObject _sessionPrefab;

    /// <summary>
    /// Only attaches the response handler; the caller must still call Init with the URL, packet and
    /// timeout.
    /// </summary>
    private WWWSession SpawnSession(Func<Protocol, string, byte[], bool> handler)
    {
        var sessionTarget = PrefabPoolingSingletonComponent.Instance.Spawn(_sessionPrefab, GameObjectLifecycle.Game);

        sessionTarget.transform.SetParent(this.transform);

        var session = sessionTarget.GetComponent<WWWSession>();
        session.RequestHandler = handler;
        return session;
    }

    /// <summary>
    /// A finished id that matches the queue head is dequeued and despawned, and then the new head
    /// is sent. For example, with queue [7, 8], finishing 7 sends 8. Any other id is searched for
    /// in the urgent set.
    /// </summary>
    private void OnSessionFinish(int sessionId)
    {
        if (_sessionQueue.Count > 0 && _sessionQueue.Peek().SessionId == sessionId)
        {
            var session = _sessionQueue.Dequeue();

            PrefabPoolingSingletonComponent.Instance.Despawn(session.gameObject);

            if (_sessionQueue.Count >= 1)
            {
                _sessionQueue.Peek().Send();
            }
        }
        else
        {
            WWWSession session = null;

            foreach (WWWSession iter in _sessions)
            {
                if (iter.SessionId == sessionId)
                {
                    session = iter;
                }
            }

            PrefabPoolingSingletonComponent.Instance.Despawn(session.gameObject);
            _sessions.Remove(session);
        }
    }

    /// <summary>
    /// Uses NetworkHandler.HandleMessage as the response handler.
    /// </summary>
    public int SendPacket(Protocol packet, params string[] args)
    {
        return SendPacket(packet, NetworkHandler.HandleMessage, args);
    }

    /// <summary>
    /// Sends at once only when the queue was empty before this enqueue; otherwise the session waits
    /// for OnSessionFinish. The returned id matches later finish messages.
    /// </summary>
    public int SendPacket(Protocol packet, Func<Protocol, string, byte[], bool> handler, params string[] args)
    {
        WWWSession session = SpawnSession(handler);

        session.Init(url, packet, SessionTimeout, args);
        _sessionQueue.Enqueue(session);

        if (_sessionQueue.Count == 1)
        {
            session.Send();
        }

        return session.SessionId;
    }

    /// <summary>
    /// Is queued exactly like SendPacket, but targets the meta endpoint.
    /// </summary>
    public int SendNoCryptoPacket(Protocol packet, Func<Protocol, string, byte[], bool> handler, params string[] args)
    {
        WWWSession session = SpawnSession(handler);
        session.Init(_urlMeta, packet, SessionTimeout, args);
        _sessionQueue.Enqueue(session);

        if (_sessionQueue.Count == 1)
        {
            session.Send();
        }

        return session.SessionId;
    }

    private GameObject _patchSessionPrefab;

    /// <summary>
    /// Starts a patch request for a name and version. The session is despawned after its
    /// DownloadSessionFinishedMessage arrives.
    /// </summary>
    public WWWDownloadSession GetPatchSession(string name, int version)
    {
        var sessionTarget = PrefabPoolingSingletonComponent.Instance.Spawn(_patchSessionPrefab, GameObjectLifecycle.Game);

        sessionTarget.transform.SetParent(this.transform);

        var session = sessionTarget.GetComponent<WWWDownloadSession>();

        session.RequestPatch(name, version);

        return session;
    }

    /// <summary>
    /// Starts a plain resource download that is cleaned up in the same way.
    /// </summary>
    public WWWDownloadSession GetPatchSession(string resourcePath)
    {
        var sessionTarget = PrefabPoolingSingletonComponent.Instance.Spawn(_patchSessionPrefab, GameObjectLifecycle.Game);

        sessionTarget.transform.SetParent(this.transform);

        var session = sessionTarget.GetComponent<WWWDownloadSession>();

        session.RequestDownload(resourcePath);

        return session;
    }

    /// <summary>
    /// Detaches the session from this manager before returning it to the pool.
    /// </summary>
    private void OnPatchSessionFinish(WWWDownloadSession patchSession)
    {
        patchSession.transform.parent = null;

        PrefabPoolingSingletonComponent.Instance.Despawn(patchSession.gameObject);
    }

    /// <summary>
    /// Skips the queue and sends at once, even while a queued request is in flight, and is tracked
    /// in _sessions until it finishes.
    /// </summary>
    public int SendUrgentPacket(Protocol packet, params string[] args)
    {
        WWWSession session = SpawnSession(NetworkHandler.HandleMessage);

        session.Init(url, packet, SessionTimeout, args);
        _sessions.Add(session);
        session.Send();

        return session.SessionId;
    }
}
