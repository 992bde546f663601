/*
 * Runs the title screen. On Start it sets up the display and the UI, fetches the server
 * configuration, fills the server popup and NPSN text box, and then shows the start prompt. A
 * login press runs a coroutine through a fixed chain of tasks made by TaskManager, each awaited by
 * polling its State with WaitUntil. A failed step stops and destroys its task and resets the
 * screen through RecoverLoginProcess. A full success ends in CompleteLogin and SceneMain, while a
 * new account leaves early for the prologue or account creation. OnHackDetected parses a code
 * string, looks it up in two static tables filled by InitHackInfo, and shows a box whose two
 * buttons both quit the application.
 */
#define LIVE_VERSION

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Assets.GameClient.Script.Base;

/// <summary>
/// Title 화면.
/// </summary>
public class SceneTitle : SceneBase
{
    /// <summary>
    /// Activity.
    /// </summary>
    private AndroidJavaObject _activity;

    /// <summary>
    /// 개발용 버튼 그룹.
    /// </summary>
    [SerializeField]
    private GameObject devButtonGroup;

    /// <summary>
    /// 서버 선택 버튼.
    /// </summary>
    [SerializeField]
    private GameObject btnServerSelect;

    /// <summary>
    /// 유저 입력 창.
    /// </summary>
    [SerializeField]
    private GameObject btnInputUsername;

    /// <summary>
    /// 테스트를 위한 로그아웃 버튼.
    /// </summary>
    [SerializeField]
    private GameObject btnLogout;

    /// <summary>
    /// The popup.
    /// </summary>
    private UIPopupList popup;

    /// <summary>
    /// The NPSN input.
    /// </summary>
    private UIInput npsnInput;

    /// <summary>
    /// The status label.
    /// </summary>
    private UILabel statusLabel;

    /// <summary>
    /// The main label.
    /// </summary>
    private UILabel mainLabel;

    /// <summary>
    /// The processing login.
    /// </summary>
    private bool processingLogin;

    /// <summary>
    /// Gets the server list popup.
    /// </summary>
    /// <value>The server list popup.</value>
    private UIPopupList ServerListPopup
    {
        get
        {
            // Looked up on first use and cached in popup; btnServerSelect must be assigned in the
            // inspector for GetComponent to work.
            if (popup == null)
            {
                popup = btnServerSelect.GetComponent<UIPopupList>();
            }

            return popup;
        }
    }

    /// <summary>
    /// Gets the NPSN_ text box.
    /// </summary>
    /// <value>The NPSN_ text box.</value>
    private UIInput NPSN_TextBox
    {
        get
        {
            if (npsnInput == null)
            {
                // Searches the children as well, so the UIInput may sit anywhere under
                // btnInputUsername; the result is cached in npsnInput.
                npsnInput = btnInputUsername.GetComponentInChildren<UIInput>();
            }

            return npsnInput;
        }
    }

    /// <summary>
    /// Gets status label.    
    /// </summary>
    /// <value>The status label.</value>
    private UILabel StatusLabel
    {        
        get
        {
            if (statusLabel == null)
            {
                // Transform.Find matches a direct child named Label_Debug2 under trUIRoot; if
                // there is none it returns null and the GetComponent call throws.
                statusLabel = trUIRoot.Find("Label_Debug2").GetComponent<UILabel>();
            }

            return statusLabel;
        }
    }

    /// <summary>
    /// Gets the main label.
    /// </summary>
    /// <value>The main label.</value>
    private UILabel MainLabel
    {
        get
        {
            if (mainLabel == null)
            {
                // GameObject.Find only returns active objects, so the login button label must be
                // active when this is first read.
                mainLabel = GameObject.Find("UI Root/Button_Login/Label").GetComponent<UILabel>();
            }

            return mainLabel;
        }
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        GameLogManager.ReconfigureSettings();
        UnityEngine.Application.targetFrameRate = 60;

        // Paired with the DetachListener in OnDestroy, so the handler stops receiving messages
        // once this scene object is destroyed.
        MessagingSystem.Instance.AttachListener(typeof(TitleLabelChangeMessage), HandleTitleLabelChangeMessage);
    }

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    protected override void OnEnable()
    {
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    private void OnDestroy()
    {
        // The detach runs only while the messaging system is still alive, so teardown order does
        // not matter.
        if (MessagingSystem.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(TitleLabelChangeMessage), HandleTitleLabelChangeMessage);
        }
    }

    /// <summary>
    /// Handles the title label change message.
    /// </summary>
    /// <returns><c>true</c>, if title label change message was handled, <c>false</c> otherwise.</returns>
    /// <param name="msg">Message.</param>
    private bool HandleTitleLabelChangeMessage(BaseMessage msg)
    {
        // The as-cast yields null for any other message type, and the handler then returns false
        // without touching the label.
        TitleLabelChangeMessage changeMessage = msg as TitleLabelChangeMessage;

        if (changeMessage != null)
        {
            StatusLabel.text = changeMessage.strMessage;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        InitScene();
        SceneManager.Instance.CurrentSceneName = "SceneTitle";

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // quality manager init
        QualityManager.Instance.Init();

        // A width of 0 means no resolution has been stored yet, so the current screen size becomes
        // the stored one before the fullscreen call below.
        if (Auth.Resolution.Width == 0)
        {
            Auth.Resolution.Width = Screen.width;
            Auth.Resolution.Height = Screen.height;
        }

        Screen.SetResolution(Auth.Resolution.Width, Auth.Resolution.Height, true);

        // 서버 settings 파일을 가져옴
        StartLoadServerConfig();

        TapjoyManager.Instance.Connect();

        InitHackInfo();
    }

    /// <summary>
    /// Starts the load server config.
    /// </summary>
    private void StartLoadServerConfig()
    {
        // Only the live path is taken here, and the retry popup in LoadServerConfigFailed calls
        // back into this method, so each retry hides the controls again and creates a new config
        // task.
        Live_Start();
    }

    /// <summary>
    /// 개발용 버튼을 보이고 서버 설정을 읽어온다.
    /// </summary>
    private void Dev_Start()
    {
        // Input is blocked until LoadServerConfig either finishes or fails, and both of those
        // paths unblock it.
        UICamera.BlockInteraction = true;
        devButtonGroup.SetActive(true);
        btnServerSelect.SetActive(true);
        btnInputUsername.SetActive(true);
        btnLogout.SetActive(true);

        StatusLabel.text = GameData.UITextRepository.Instance.GetText((int)TextKey.UI_LOAD_SERVERCONFIG);

        StartCoroutine(LoadServerConfig());
    }

    private void Live_Start()
    {
        // Input stays blocked until LoadServerConfig ends. Every control is null-checked because
        // the live layout may leave them unassigned.
        UICamera.BlockInteraction = true;

        if (devButtonGroup != null)
        {
            devButtonGroup.SetActive(false);
        }

        if (btnServerSelect != null)
        {
            UIWidget tempWidget = btnServerSelect.GetComponent<UIWidget>();
            if (tempWidget != null)
            {
                // The server selector is made invisible through alpha rather than deactivated. Its
                // UIPopupList is still filled by InitServerPopupList after the config loads.
                tempWidget.alpha = 0.0f;
            }           
        }

        if (btnInputUsername != null)
        {
            btnInputUsername.SetActive(false);
        }

        if (btnLogout != null)
        {
            btnLogout.SetActive(false);
        }        
        
        StatusLabel.text = GameData.UITextRepository.Instance.GetText((int)TextKey.UI_LOAD_SERVERCONFIG2);

        StartCoroutine(LoadServerConfig());
    }

    [System.Diagnostics.DebuggerHidden]
    private IEnumerator LoadServerConfig()
    {
        var configTask = TaskManager.CreateTask<GetServerConfigTask>();
        configTask.Execute();

        // WaitUntil checks the predicate once each frame, so the coroutine resumes on the first
        // frame the task reaches Success or Failed.
        yield return new WaitUntil(() => configTask.State == TaskState.Success || configTask.State == TaskState.Failed);

        if (configTask.State == TaskState.Success)
        {
            DebugTools.Log("Read Server Config OK");
            configTask.Stop();
        }
        else
        {
            DebugTools.Log("server config download fail");
            // Input is unblocked before the failure popup is shown, so the user can press its
            // confirm button.
            UICamera.BlockInteraction = false;
            LoadServerConfigFailed(configTask);
            yield break;
        }

        // The configs reach CommunicationManager first; the popup and text box are then filled
        // from its CurrentServerName and PreviousNpsn.
        CommunicationManager.Instance.InitServerConfigs(configTask.ConfigTable);
        InitServerPopupList(configTask.ConfigTable);
        InitUserNameTextBox();

        StatusLabel.text = string.Empty;

        // Only once the config has loaded does the button label change to the start text, which
        // signals that login can begin.
        MainLabel.text = GameData.UITextRepository.Instance.GetText((int)TextKey.UI_START_BTN);

        UICamera.BlockInteraction = false;

        yield return null;
    }

    /// <summary>
    /// Loads the server config failed.
    /// </summary>
    /// <param name="task">Task.</param>
    private void LoadServerConfigFailed(AbstractTask task)
    {
        // The failed task is stopped and then destroyed after the popup is queued; the retry
        // callback creates a new task rather than reusing this one.
        task.Stop();

        string message = GameData.UITextRepository.Instance.GetText((int)TextKey.UI_CONNECTION_SERVER_FAIL);
        string title = GameData.UITextRepository.Instance.GetText((int)TextKey.UI_ERROR);
        // Confirming the popup calls StartLoadServerConfig, so the whole config load repeats from
        // the start.
        SceneManager.Instance.ShowConfirmPopup(message, title, new EventDelegate(this.StartLoadServerConfig), string.Empty);
        Destroy(task);
    }

    /// <summary>
    /// Inits the server popup list.
    /// </summary>
    /// <param name="configTable">Config table.</param>
    private void InitServerPopupList(IDictionary<string, ServerConfig> configTable)
    {
        // Clearing first keeps a retried config load from adding the same servers twice.
        ServerListPopup.items.Clear();

        foreach (KeyValuePair<string, ServerConfig> item in configTable)
        {
            // 표시할 서버 리스트의 포맷은 [게임서버 주소]#[선택한 서버의 이름]
            string itemString = item.Value.GameServer + "#" + item.Key;
            // Each entry reads as game server, then '#', then config key; for example, key "alpha"
            // with GameServer "gs" gives "gs#alpha".
            ServerListPopup.items.Add(itemString);

            // An ordinal, case-sensitive match preselects the current server. If no key matches,
            // the popup value is left as it was.
            if (string.CompareOrdinal(item.Key, CommunicationManager.Instance.CurrentServerName) == 0)
            {
                ServerListPopup.value = itemString;
            }
        }
    }

    /// <summary>
    /// Inits the user name text box.
    /// </summary>
    private void InitUserNameTextBox()
    {
        NPSN_TextBox.value = CommunicationManager.Instance.PreviousNpsn;
    }

    /// <summary>
    /// Raises the disable event.
    /// </summary>
    protected override void OnDisable()
    {
        // The downscale applies only to stored widths above 1280, and only when the client option
        // option_resolution is exactly "1"; if the option is empty or holds any other value, the
        // resolution is left alone.
        if (Auth.Resolution.Width > 1280)
        {
            string option = GamePlayer.Instance.GetClientStringData("option_resolution");
            if (!string.IsNullOrEmpty(option) && option.Equals("1"))
            {
                // This keeps the aspect ratio. For 2560x1440 it gives 1280*1440/2560 = 720.
                // Multiplying before dividing keeps the integer result exact for such sizes.
                int height = (1280 * Auth.Resolution.Height / Auth.Resolution.Width);
                Screen.SetResolution(1280, height, true);
            }
        }
    }

    /// <summary>
    /// Call When Login Button Is Pressed
    /// </summary>
    public void OnButtonPressed_Login()
    {
        // Presses that arrive while a login coroutine is running are ignored; the flag is cleared
        // only by RecoverLoginProcess.
        if (processingLogin)
        {
            return;
        }

        // On either failed check the screen is reset and processingLogin is never set, so the user
        // can press again.
        if (!SetConnectingServer())
        {
            StatusLabel.text = "Invalid Server";
            RecoverLoginProcess();
            return;
        }

        if (!SetNpsn())
        {
            StatusLabel.text = "Invalid NPSN";
            RecoverLoginProcess();
            return;
        }

        // 중복입력방지
        processingLogin = true;

        MainLabel.text = string.Empty;
        
        SoundEffectManager.Instance.PlayClip("sfx_ui_button_ok");
        StartCoroutine(Login());
    }

    /// <summary>
    /// Login
    /// </summary>
    /// <returns></returns>
    [System.Diagnostics.DebuggerHidden]
    private IEnumerator Login()
    {
        // 버전 정보 확인
        if (CommunicationManager.Instance.CurrentServerConfig == null || !CommunicationManager.Instance.CurrentServerConfig.IsNewVersionServer)
        {
            // The banner is shown when there is no current server config, or when that config is
            // not flagged as a new-version server.
            NPAManager.Instance.ShowBanner(1);
        }
        StatusLabel.text = GameData.UITextRepository.Instance.GetText((int)TextKey.UI_AUTHORIZE);

        // Each step below follows one pattern: create the task, Execute it, wait until it reaches
        // Success or Failed, and Stop it on success. On failure, LoginProcessFailed destroys the
        // task and resets the screen, and the coroutine ends before any later step runs.
        var checkAppVersionTask = TaskManager.CreateTask<AppAvailabilityCheckTask>();
        checkAppVersionTask.Execute();

        yield return new WaitUntil(() => checkAppVersionTask.State == TaskState.Success || checkAppVersionTask.State == TaskState.Failed);

        if (checkAppVersionTask.State == TaskState.Success)
        {
            DebugTools.Log("App available");
            checkAppVersionTask.Stop();
        }
        else
        {
            DebugTools.Log("App unavailable");
            LoginProcessFailed(checkAppVersionTask);
            yield break;
        }

        // meta 파일 체크
        StatusLabel.text = GameData.UITextRepository.Instance.GetText((int)TextKey.UI_CHECK_DATA_UPDATE);

        var checkMetadataTask = TaskManager.CreateTask<GameplayDBFileMetadataCheckTask>();
        checkMetadataTask.Execute();

        yield return new WaitUntil(() => checkMetadataTask.State == TaskState.Success || checkMetadataTask.State == TaskState.Failed);

        if (checkMetadataTask.State == TaskState.Success)
        {
            DebugTools.Log(string.Format("metadata check complete. db : [{0}] / rdm : [{1}]", DataFileManager.Instance.DBUrl, DataFileManager.Instance.NewRDMFileList.Count));
            checkMetadataTask.Stop();
        }
        else
        {
            DebugTools.Log("metadata check fail");
            LoginProcessFailed(checkMetadataTask);
            yield break;
        }

        // DB 파일 다운로드 task
        StatusLabel.text = GameData.UITextRepository.Instance.GetText((int)TextKey.UI_NEW_DATA_DOWNLOAD);

        var downloadDB_Task = TaskManager.CreateTask<GameplayDBDownloadTask>();
        downloadDB_Task.Execute();

        yield return new WaitUntil(() => downloadDB_Task.State == TaskState.Success || downloadDB_Task.State == TaskState.Failed);

        if (downloadDB_Task.State == TaskState.Success)
        {
            DebugTools.Log("db Download complete");
            downloadDB_Task.Stop();
        }
        else
        {
            DebugTools.Log("db Download fail");
            LoginProcessFailed(downloadDB_Task);
            yield break;
        }

        // 플레이 파일 다운로드 task
        var downloadFile_Task = TaskManager.CreateTask<GameplayFileDownloadTask>();
        downloadFile_Task.Execute();

        yield return new WaitUntil(() => downloadFile_Task.State == TaskState.Success || downloadFile_Task.State == TaskState.Failed);

        if (downloadFile_Task.State == TaskState.Success)
        {
            DebugTools.Log("file Download complete");
            downloadFile_Task.Stop();
        }
        else
        {
            DebugTools.Log("file Download fail");
            LoginProcessFailed(downloadFile_Task);
            yield break;
        }

        // Patch파일 다운로드 task
        var downloadPatchFile_Task = TaskManager.CreateTask<PatchFileDownloadTask>();
        downloadPatchFile_Task.Execute();

        yield return new WaitUntil(() => downloadPatchFile_Task.State == TaskState.Success || downloadPatchFile_Task.State == TaskState.Failed);

        if (downloadPatchFile_Task.State == TaskState.Success)
        {
            DebugTools.Log("Patch Download complete");
            downloadPatchFile_Task.Stop();
        }
        else
        {
            DebugTools.Log("Patch Download fail");
            LoginProcessFailed(downloadPatchFile_Task);
            yield break;
        }

        // //////////////////////////////////////////////////////////////////////////////
        // 파일 다운로드가 끝나면 게임서버와 통신해서 인증요청함
        // //////////////////////////////////////////////////////////////////////////////

        StatusLabel.text = GameData.UITextRepository.Instance.GetText((int)TextKey.UI_PLAYER_SYNC);

        var npaAuthTask = TaskManager.CreateTask<NPAAuthTask>();
        npaAuthTask.Execute();

        yield return new WaitUntil(() => npaAuthTask.State == TaskState.Success || npaAuthTask.State == TaskState.Failed);

        if (npaAuthTask.State == TaskState.Success)
        {
            Debug.Log("Toy Login Success");
            npaAuthTask.Stop();
        }
        else
        {
            Debug.Log("인증 실패");
            LoginProcessFailed(npaAuthTask);
            yield break;
        }

        StatusLabel.text = GameData.UITextRepository.Instance.GetText((int)TextKey.UI_LOAD_GAMEPLAY_DATA);

        // This runs after the downloads and the auth step. A false result resets the screen
        // directly, because there is no task to destroy.
        if (!LoadGameplayFile())
        {
            StatusLabel.text = GameData.UITextRepository.Instance.GetText((int)TextKey.UI_NOT_EXIST_FILE);
            RecoverLoginProcess();
            yield break;
        }

        // IAP Product 정보 받기
		RequestIAPProductInfo();

        StatusLabel.text = GameData.UITextRepository.Instance.GetText((int)TextKey.UI_GAME_SERVER_COMM);

        var authTask = TaskManager.CreateTask<GameServerAuthTask>();
        authTask.Execute();

        yield return new WaitUntil(() => authTask.State == TaskState.Success || authTask.State == TaskState.Failed);

        if (authTask.State == TaskState.Success)
        {
            authTask.Stop();
            // A new account skips every later step. The scene changes and the coroutine ends, and
            // processingLogin stays set because the scene is being left.
            if (authTask.IsNewAccount == false)
            {
                DebugTools.Log("GameServer Auth Success");
            }
            else
            {
                if(string.IsNullOrEmpty(GamePlayer.Instance.PlayerName))
                {
                    // SkipPrologue defaults to 0 when the constant is absent, so a new account
                    // with no player name goes to the prologue unless the constant is positive.
                    if (GameConstantSQLiteRepository.Instance.GetInt("SkipPrologue", 0) > 0)
                    {
                        SceneManager.Instance.ChangeScene("SceneAccountCreate", false);
                    }
                    else
                    {
                        SceneManager.Instance.ChangeScene("ScenePrologue", false);
                    }                   
                }
                else
                {
                    SceneManager.Instance.ChangeScene("SceneAccountCreate", false);
                }
                yield break;
            }
        }
        else
        {
            DebugTools.Log("GameServer Auth Failed");
            LoginProcessFailed(authTask);
            yield break;
        }

        StatusLabel.text = GameData.UITextRepository.Instance.GetText((int)TextKey.UI_GAME_LOGIN);

        var loginTask = TaskManager.CreateTask<GameServerLoginTask>();
        loginTask.Execute();

        yield return new WaitUntil(() => loginTask.State == TaskState.Success || loginTask.State == TaskState.Failed);

        if (loginTask.State == TaskState.Success)
        {
            DebugTools.Log("GameServer Login Success");
            loginTask.Stop();
        }
        else
        {
            DebugTools.Log("GameServer Login Failed");
            LoginProcessFailed(loginTask);
            yield break;
        }

        StatusLabel.text = GameData.UITextRepository.Instance.GetText((int)TextKey.UI_LOAD_PROFILE);

        var imageDlTask = TaskManager.CreateTask<ProfileImageDownloadTask>();
        imageDlTask.Execute();

        // This wait checks only for Success, so the coroutine stays on this line until the task
        // succeeds. The sync, raid, auth-sync and shop-purchase waits below work the same way.
        yield return new WaitUntil(() => imageDlTask.State == TaskState.Success);

        DebugTools.Log("ProfileImage Load Success");
        imageDlTask.Stop();

        StatusLabel.text = GameData.UITextRepository.Instance.GetText((int)TextKey.UI_GAME_INFO_SYNC);

        var syncTask = TaskManager.CreateTask<GameServerAuthGameInfoTask>();
        syncTask.Execute();

        yield return new WaitUntil(() => syncTask.State == TaskState.Success);

        DebugTools.Log("GameServer Sync Gameplay Info Success");
        syncTask.Stop();

        StatusLabel.text = GameData.UITextRepository.Instance.GetText((int)TextKey.UI_MISSION_INFO_LOAD);

        var loadMissionTask = TaskManager.CreateTask<LoadMissionTask>();
        loadMissionTask.Execute();

        yield return new WaitUntil(() => loadMissionTask.State == TaskState.Success || loadMissionTask.State == TaskState.Failed);

        if (loadMissionTask.State == TaskState.Success)
        {
            DebugTools.Log("Load Mission List which in Progress Success");
            loadMissionTask.Stop();
        }
        else
        {
            DebugTools.Log("GameServer Login Failed");
            LoginProcessFailed(loadMissionTask);
            yield break;
        }

        StatusLabel.text =  GameData.UITextRepository.Instance.GetText((int)TextKey.UI_LOAD_LEAGUE);

        var leagueTask = TaskManager.CreateTask<GameServerAuthLeagueInfoTask>();
        leagueTask.Execute();

        yield return new WaitUntil(() => leagueTask.State == TaskState.Success || leagueTask.State == TaskState.Failed);

        if (leagueTask.State == TaskState.Success)
        {
            DebugTools.Log("Load League Success");
            leagueTask.Stop();
        }
        else
        {
            DebugTools.Log("Load League Failed");
            LoginProcessFailed(leagueTask);
            yield break;

        }

        DebugTools.Log("Load League Success");
        leagueTask.Stop();

        StatusLabel.text = GameData.UITextRepository.Instance.GetText((int)TextKey.UI_RAID_INFO_LOAD);

        var raidTask = TaskManager.CreateTask<RaidListTask>();
        raidTask.Execute();

        yield return new WaitUntil(() => raidTask.State == TaskState.Success);

        DebugTools.Log("Load Raid List Success");
        raidTask.Stop();

        var gameServerAuthSyncTask = TaskManager.CreateTask<GameServerAuthSyncTask>();
        gameServerAuthSyncTask.Execute();

        yield return new WaitUntil(() => gameServerAuthSyncTask.State == TaskState.Success);

        DebugTools.Log("Auth Sync Success");
        gameServerAuthSyncTask.Stop();

        StatusLabel.text = GameData.UITextRepository.Instance.GetText((int)TextKey.UI_COMPLETE);

        var shopPurchaseTask = TaskManager.CreateTask<ShopPurchaseConditionTask>();
        shopPurchaseTask.Execute();

        yield return new WaitUntil(() => shopPurchaseTask.State == TaskState.Success);

        DebugTools.Log("Shop Purchase Condition Success");
        shopPurchaseTask.Stop();

        StatusLabel.text = GameData.UITextRepository.Instance.GetText((int)TextKey.UI_ENTER_GAME);

        CompleteLogin();

        yield return null;
    }

    /// <summary>
    /// Loads the gameplay file.
    /// </summary>
    /// <returns><c>true</c>, if gameplay file was loaded, <c>false</c> otherwise.</returns>
    private bool LoadGameplayFile()
    {
        try
        {
            // The gameplay data is read from Application.persistentDataPath. Any exception shows
            // an exception popup and hides the net-loading indicator, and false is returned so
            // that Login resets the screen.
            return DataFileManager.Instance.LoadGameplayData(Application.persistentDataPath);
        }
        catch (System.Exception ex)
        {
            SceneManager.Instance.ShowExceptionPopup(this.ToString(), ex);
            SceneManager.Instance.ShowNetLoading(false);
            return false;
        }
    }

    /// <summary>
    /// Completes the login.
    /// </summary>
    private void CompleteLogin()
    {
        // The notification manager and GameLogic are started before any scene change, so both are
        // ready when SceneMain loads.
        NotificationManager.Instance.StartManager();

        GameLogic.Instance.Initialize();

        // The Show_Cafe constant defaults to 0, so the home screen is opened only when it is set
        // positive and GLink.sharedInstance returns a linker.
        if (GameConstantSQLiteRepository.Instance.GetInt("Show_Cafe", 0) > 0)
        {
            IGLink OnLinker = GLink.sharedInstance();
            if (OnLinker != null)
            {
                OnLinker.executeHome();
                OnLinker.setShowWidgetWhenUnloadSDK(false);
            }
        }
        
        // The login event is tracked with the player's rank and common info, and this happens
        // before the scene is left.
        TapjoyManager.TrackScenarioEvent(TapjoyManager.CustomEventScenarioCategory.Login, GamePlayer.Instance.PlayerRank.ToString(), TapjoyManager.GetCommonInfoString(false));

        SceneManager.Instance.ChangeScene("SceneMain", true);
    }

    /// <summary>
    /// Call When Select Other Server On Title Screen
    /// </summary>
    public void OnButtonPressed_EnableServerSelect()
    {
    }

    /// <summary>
    /// 전투 테스트 신으로 로딩.
    /// </summary>
    public void OnButtonPressed_Simulator()
    {
        SoundEffectManager.Instance.PlayClip("sfx_ui_button_ok");
        SceneManager.Instance.ChangeScene("SceneBattleSimulator", false);
    }

    /// <summary>
    /// 테스트를 위한 로그아웃.
    /// </summary>
    public void OnButtonPressed_ToyLogout()
    {
        // After logout the title scene is loaded again, which reruns Start and the config load
        // from the beginning.
        NPAManager.Instance.Logout();
        SceneManager.Instance.ChangeScene("SceneTitle", false);
    }

    /// <summary>
    /// UserName TextBox에서 Enter를 쳤을때.
    /// </summary>
    public void OnInputBoxCompleted_UserName()
    {
        // Enter in the text box goes through the same processingLogin guard as the button.
        OnButtonPressed_Login();
    }

    /// <summary>
    /// Set User's Server Connecting Url And Port
    /// </summary>
    public void SetServer()
    {
    }

    /// <summary>
    /// Check And Settings Server
    /// </summary>
    private bool SetConnectingServer()
    {
        // The server is selected again using the name CommunicationManager already holds.
        CommunicationManager.Instance.SetCurrentServer(CommunicationManager.Instance.CurrentServerName);
        return true;
    }

    /// <summary>
    /// Check And Settings Username
    /// </summary>
    private bool SetNpsn()
    {
        return true;
    }

    /// <summary>
    /// textBox에 입력된 npsn을 가져온다
    /// </summary>
    /// <param name="npsn">출력값 npsn.</param>
    private bool TryGetNpsnFromTextbox(out ulong npsn)
    {
        // A plain decimal number parses, so "12345" gives 12345 and true. An empty box, "-1" or
        // "abc" gives false.
        if (ulong.TryParse(NPSN_TextBox.value, out npsn))
        {
            return true;
        }
        else
        {
            npsn = 0;
            return false;
        }
    }

    /// <summary>
    /// 유져 닉네임 재등록.
    /// </summary>
    public void CancelNickname()
    {
        SceneManager.Instance.ShowNicknamePopup(true);
    }

    /// <summary>
    /// 로그인 프로세스 실패
    /// </summary>
    /// <param name="task">Task.</param>
    private void LoginProcessFailed(AbstractTask task)
    {
        // The task is stopped before it is destroyed, and the screen is then reset so that another
        // login press is accepted.
        task.Stop();
        Debug.Log("Login Task Failed = " + task);
        Destroy(task);
        RecoverLoginProcess();
    }

    private void RecoverLoginProcess()
    {
        // Clearing the flag re-enables OnButtonPressed_Login; the main label goes back to the
        // fixed touch prompt.
        processingLogin = false;
        StatusLabel.text = string.Empty;
        MainLabel.text = "화면을 터치해 주세요.";
    }

    /// <summary>
    /// Iaps the product info.
    /// </summary>
    private void RequestIAPProductInfo()
    {
        // Only products with a non-empty AOS_MarketId are requested. For example, ids "gem_10" and
        // "" yield a single-entry list.
        List<string> lstProduct = new List<string>();
        foreach (IAPInformationTable table in A.IAPInformationRepository.Instance.Products)
        {
            if (!string.IsNullOrEmpty(table.AOS_MarketId))
            {
                lstProduct.Add(table.AOS_MarketId);
            }
        }
        NPAManager.Instance.RequestProductList(lstProduct);
    }

    public void CallFromJavaTest(string message)
    {
        DebugTools.Log("CallFromJavaTest1");
    }

    /// <summary>
    /// These tables are static and shared by every instance, so InitHackInfo clears them before
    /// each fill. Dictionary.Add throws on a duplicate key, which would happen when the title scene
    /// loads a second time.
    /// </summary>
    private static Dictionary<uint, string> hackMessages = new Dictionary<uint, string>();
    private static Dictionary<uint, string> hackURLs = new Dictionary<uint, string>();
    /// <summary>
    /// This holds the URL of the last detected code, for OnAskForInfo to open when its button is
    /// pressed.
    /// </summary>
    private string strHackURL = string.Empty;

    void InitHackInfo()
    {
        // Clearing first lets the title scene start again, for example after
        // OnButtonPressed_ToyLogout, without Add throwing.
        hackMessages.Clear();
        hackURLs.Clear();

        // Both tables use the same seven keys, so once the ContainsKey check in OnHackDetected
        // passes, the hackURLs lookup always finds an entry.
        hackMessages.Add(0xE0191017, GameData.UITextRepository.Instance.GetText((int)TextKey.UI_HACKTYPE_ROOT)); // 루팅
        hackMessages.Add(0xE0191015, GameData.UITextRepository.Instance.GetText((int)TextKey.UI_HACKTYPE_XPOSED)); // 솔티 (Xposed API Detected)
        hackMessages.Add(0xE019100B, GameData.UITextRepository.Instance.GetText((int)TextKey.UI_HACKTYPE_ADBDEBUG)); // ADB 개발자 디버그
        hackMessages.Add(0xE0191019, GameData.UITextRepository.Instance.GetText((int)TextKey.UI_HACKTYPE_MOCKLOCATION)); // 가짜 위치 앱
        hackMessages.Add(0xE0191016, GameData.UITextRepository.Instance.GetText((int)TextKey.UI_HACKTYPE_SUBSTRATE)); // Substrate 발견
        hackMessages.Add(0xE0191018, GameData.UITextRepository.Instance.GetText((int)TextKey.UI_HACKTYPE_DEBUG)); // Debug 모듈 로드
        hackMessages.Add(0xE019100E, GameData.UITextRepository.Instance.GetText((int)TextKey.UI_HACKTYPE_BUSYBEX)); // BusyBox 사용

        hackURLs.Add(0xE0191017, GameData.UITextRepository.Instance.GetText((int)TextKey.UI_HACKTYPE_ROOT_URL)); // 루팅
        hackURLs.Add(0xE0191015, GameData.UITextRepository.Instance.GetText((int)TextKey.UI_HACKTYPE_XPOSED_URL)); // 솔티 (Xposed API Detected)
        hackURLs.Add(0xE019100B, GameData.UITextRepository.Instance.GetText((int)TextKey.UI_HACKTYPE_ADBDEBUG_URL)); // ADB 개발자 디버그
        hackURLs.Add(0xE0191019, GameData.UITextRepository.Instance.GetText((int)TextKey.UI_HACKTYPE_ADBDEBUG_URL)); // 가짜 위치 앱
        hackURLs.Add(0xE0191016, GameData.UITextRepository.Instance.GetText((int)TextKey.UI_HACKTYPE_SUBSTRATE_URL)); // Substrate 발견
        hackURLs.Add(0xE0191018, GameData.UITextRepository.Instance.GetText((int)TextKey.UI_HACKTYPE_ETC_URL)); // Debug 모듈 로드
        hackURLs.Add(0xE019100E, GameData.UITextRepository.Instance.GetText((int)TextKey.UI_HACKTYPE_ETC_URL)); // BusyBox 사용
    }

    public void OnHackDetected(string codeInfo)
    {
        // Defaults are used when the input is null, empty or has no ';'. Code 0 matches no table
        // key, so the generic message is shown.
        uint code = 0;
        string info = string.Empty;

        if (!string.IsNullOrEmpty(codeInfo))
        {
            int index = codeInfo.IndexOf(";");
            if (index >= 0)
            {
                // The part before the first ';' is read as hexadecimal and the rest becomes info;
                // "1A;x" gives code 26 and info "x". A non-hex prefix makes Convert throw.
                code = System.Convert.ToUInt32(codeInfo.Substring(0, index), 16);
                info = codeInfo.Substring(index + 1);
            }
        }
        DebugTools.Log("codeInfo=" + codeInfo + ",code=" + code + ", info=" + info);

        if (hackMessages.ContainsKey(code))
        {
            // A known code shows its stored message and keeps its URL for the more-info button.
            strHackURL = hackURLs[code];
            SceneManager.Instance.ShowMessageBox(MessageBoxType.eType_OkCancel, GameData.UITextRepository.Instance.GetText((int)TextKey.UI_HACK_DETECTED), hackMessages[code], null, string.Empty,
                new EventDelegate(new EventDelegate.Callback(OnAskForInfo)), GameData.UITextRepository.Instance.GetText((int)TextKey.UI_MOREINFO), new EventDelegate(new EventDelegate.Callback(OnHackExit)), GameData.UITextRepository.Instance.GetText((int)TextKey.UI_QUIT));
        }
        else
        {
            // Clearing the URL means that the more-info button on an unknown code only quits.
            strHackURL = string.Empty;

            // An unknown code shows its raw number in decimal and the info text instead of a
            // stored message.
            string msg = string.Format("code:{0}\n\ninfo:{1}\n", code, info);
            SceneManager.Instance.ShowMessageBox(MessageBoxType.eType_OkCancel, GameData.UITextRepository.Instance.GetText((int)TextKey.UI_HACK_DETECTED), msg, null, string.Empty,
                new EventDelegate(new EventDelegate.Callback(OnAskForInfo)), GameData.UITextRepository.Instance.GetText((int)TextKey.UI_MOREINFO), new EventDelegate(new EventDelegate.Callback(OnHackExit)), GameData.UITextRepository.Instance.GetText((int)TextKey.UI_QUIT));
        }
    }

    public void OnAskForInfo()
    {
        if (!string.IsNullOrEmpty(strHackURL))
        {
            // The URL is opened only when a known code set one. In either case the application
            // quits next.
            UnityEngine.Application.OpenURL(strHackURL);
        }
        UnityEngine.Application.Quit();
    }

    public void OnHackExit()
    {
        // Quits without opening any link.
        UnityEngine.Application.Quit();
    }
}
