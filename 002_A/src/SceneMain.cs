/*
 * Drives the main lobby scene. Awake sets the frame rate and subscribes to the messaging system,
 * and InitScene builds the pooled 3D background, fits the cameras, spawns a random league hero and
 * decides between tutorials and startup popups. Message handlers and public button callbacks later
 * reopen popups, refresh the top-left icon grid, or route scene changes through a single guarded
 * path. ShowPopups shows at most one of several queued popups per call in a fixed priority, and
 * the league assistant logic compares the stored "LastLoginRanking" value against the current rank
 * to pick an NPC line. OnDisable returns the background to the pool and OnDestroy detaches every
 * listener that Awake attached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.GameClient.Script.Data;
using Assets.GameClient.Script.Base;

public class SceneMain : SceneBase
{
    [SerializeField]
    MyLeagueInfo myLeagueInfo;
    [SerializeField]
    AccountInfoPanel accountInfoPanel;
    [SerializeField]
    GameObject TopLeftButtonsGrid;
    /// <summary>
    /// Set by TryChangeScene so repeated change requests are ignored until InitScene clears it
    /// again or the tournament path resets it.
    /// </summary>
    private bool isChangingScene = false;

    [SerializeField]
    string BackgroundPrefabName = string.Empty;
    /// <summary>
    /// Pooled instance spawned in SpawnObject. OnDisable hands it back to the pool, so it must not
    /// be destroyed directly.
    /// </summary>
    GameObject backgroundResource;
    SceneMainBackground background;

    [SerializeField]
    GameObject TutorialCamera;
    [SerializeField]
    GameObject TutorialScreen;

    [SerializeField]
    GameObject AttendEventButton;
    [SerializeField]
    GameObject GrowPackagebutton;

    [SerializeField]
    private GameObject WebViewEventIconPref;
    [SerializeField]
    private GameObject MarathonEventIconPrefab;

    /// <summary>
    /// Created lazily and only ever grown. Icons beyond the current event count are kept and given
    /// id 0 instead of being removed.
    /// </summary>
    private List<WebViewEventBannerIcon> WebViewIconList;
    private List<MarathonEventBannerIcon> MarathonEventIconList;

    [SerializeField]
    private GameObject GameCenterIconPref;
    private GameObject GameCenterIcon;

    [SerializeField]
    Camera UICamera;
    Camera GameCamera;

    [SerializeField]
    SceneMainFloatingFollower[] MenuFollowers;
    [SerializeField]
    SceneMainFloatingMenu[] Menus;
    [SerializeField]
    SceneMainDragHandler DragHandler;

    /// <summary>
    /// Pairs a background object type with the UI component that tracks that object on screen.
    /// InitFollowers wires each entry to the background's object and animator.
    /// </summary>
    [Serializable]
    public struct SceneMainFloatingFollower
    {
        public SceneMainBackgroundObjectType Type;
        public UIFollowTarget Comp;
    }

    /// <summary>
    /// Candidate league assistant topics. CheckAssistant_League picks one and
    /// GetAssistantTextForLeague turns it into text.
    /// </summary>
    private enum Assistant_LeagueKind
    {
        None = 0,
        Result = 1,
        RankChange = 2,
        Tournament = 3,
        GradeUp = 4,
    }

    /// <summary>
    /// Display-only hero created in InitLeagueSceneHeroes. OnDestroy destroys its GameObject
    /// because it is parented under the background, not this scene.
    /// </summary>
    HeroActor RandomLeagueHero;

    /// <summary>
    /// Makes the NeedToAttend branch of CheckAttendEventPopupOnMainStart fire at most once per
    /// scene instance.
    /// </summary>
    private bool AttendChecked;

    /// <summary>
    /// Only an option value of exactly "0" selects 60 fps. Any other value, including a missing
    /// one, gives 30. Every listener attached here has a matching DetachListener in OnDestroy.
    /// </summary>
    void Awake() 
    {
        CommunicationManager.Instance.IsLogin = true;
        var value = GamePlayer.Instance.GetClientStringData("option_fps");
        if (value == "0")
        {
             Application.targetFrameRate = 60;
        }
        else
        {
             Application.targetFrameRate = 30;
        }
        MessagingSystem.Instance.AttachListener(typeof(SceneMainPopupMessage), HandleSceneMainPopupMessage);
        MessagingSystem.Instance.AttachListener(typeof(ChangeSceneMessage), HandleChangeSceneMessage);
        MessagingSystem.Instance.AttachListener(typeof(SceneMainStartMessage), HandleSceneMainStartMessage);
        MessagingSystem.Instance.AttachListener(typeof(CompleteTutorialMessage), HandleCompleteTutorialMessage);
        MessagingSystem.Instance.AttachListener(typeof(UserInfoChangedMessage), HandleUserInfoChangedMessage);
        MessagingSystem.Instance.AttachListener(typeof(PlayHeroAniMessage), HandlePlayHeroAniMessage);
        MessagingSystem.Instance.AttachListener(typeof(TryLeagueJoinMessage), HandleTryLeagueJoinMessage);
        MessagingSystem.Instance.AttachListener(typeof(ReceiveMissionRewardMessage), HandleReceiveMissionRewardMessage);

        // 프로모션 - 특정 지점에 추가
        TapjoyManager.Instance.RequestPlacement(new TapjoyManager.PlacementEnum[]
        {
            TapjoyManager.PlacementEnum.EnterLobby1, TapjoyManager.PlacementEnum.EnterLobby2, TapjoyManager.PlacementEnum.EnterLobby3
        });
    }

    /// <summary>
    /// Despawns the pooled background before the base class runs, so the pooled object is not left
    /// attached to a disabled scene.
    /// </summary>
    protected override void OnDisable()
    {
        if (backgroundResource != null)
        {
            PrefabPoolingSingletonComponent.Instance.Despawn(backgroundResource);
        }

        base.OnDisable();
    }

    void OnDestroy()
    {
        // Detaching is skipped once the messaging singleton is no longer alive, so Instance is not
        // touched during teardown.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(SceneMainPopupMessage), HandleSceneMainPopupMessage);
            MessagingSystem.Instance.DetachListener(typeof(ChangeSceneMessage), HandleChangeSceneMessage);
            MessagingSystem.Instance.DetachListener(typeof(SceneMainStartMessage), HandleSceneMainStartMessage);
            MessagingSystem.Instance.DetachListener(typeof(CompleteTutorialMessage), HandleCompleteTutorialMessage);
            MessagingSystem.Instance.DetachListener(typeof(UserInfoChangedMessage), HandleUserInfoChangedMessage);
            MessagingSystem.Instance.DetachListener(typeof(PlayHeroAniMessage), HandlePlayHeroAniMessage);
            MessagingSystem.Instance.DetachListener(typeof(TryLeagueJoinMessage), HandleTryLeagueJoinMessage);
            MessagingSystem.Instance.DetachListener(typeof(ReceiveMissionRewardMessage), HandleReceiveMissionRewardMessage);
        }

        if (GameObjectService.IsComponentNotNull<HeroActor>(RandomLeagueHero))
            NGUITools.Destroy(RandomLeagueHero.gameObject);
        RandomLeagueHero = null;
    }

    bool HandleSceneMainPopupMessage(BaseMessage msg)
    {
        ShowPopups();
        return true;
    }

    /// <summary>
    /// Returns false for any message that is not a ChangeSceneMessage. Otherwise it forwards the
    /// target and delay to the guarded TryChangeScene.
    /// </summary>
    bool HandleChangeSceneMessage(BaseMessage msg)
    {
        var changeSceneMessage = msg as ChangeSceneMessage;
        if (changeSceneMessage != null)
        {
            TryChangeScene(changeSceneMessage.TargetScene, changeSceneMessage.Delay);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs the same tutorial-then-popup sequence as the non-completed branch of InitScene, for
    /// when a start is signalled after the scene is built.
    /// </summary>
    bool HandleSceneMainStartMessage(BaseMessage msg)
    {
        ProcessTutorials();
        ShowPopups();
        return true;
    }

    /// <summary>
    /// Once a tutorial completes, the top-left buttons may become visible and the floating menus
    /// must re-read their initial state.
    /// </summary>
    bool HandleCompleteTutorialMessage(BaseMessage msg)
    {
        CheckTopLeftButtonsVisible();
        InitMenusState();
        TapjoyManager.TrackFunnelEvent(TapjoyManager.FunnelStep.TutorialComplete);// 트랙킹 - 로비 열기
        return true;
    }

    bool HandleUserInfoChangedMessage(BaseMessage msg)
    {
        var userInfoChangedMessage = msg as UserInfoChangedMessage;
        // Reads as "not a UserInfoChangedMessage": the cast failed, so the message is reported as
        // unhandled.
        if (userInfoChangedMessage != null == false)
            return false;

        if (myLeagueInfo)
            myLeagueInfo.RefreshMyInfo();

        if (accountInfoPanel)
            accountInfoPanel.Refresh();

        return true;
    }
    bool HandlePlayHeroAniMessage(BaseMessage msg)
    {
        // Still reports the message as handled when no hero was spawned, for example when the
        // league team was empty.
        if (RandomLeagueHero == null)
            return true;

        // The MainPoseComponent is added in InitLeagueSceneHeroes, so this lookup finds it
        // whenever the hero exists.
        var pose = RandomLeagueHero.gameObject.GetComponent<MainPoseComponent>();
        if (pose != null)
            pose.PlayMainAction();

        return true;
    }
    bool HandleTryLeagueJoinMessage(BaseMessage msg)
    {
        SceneManager.Instance.ShowPopup<PanelBase>(PopupType.LeagueApplication, delegate(PanelBase popup)
        {
            popup.Show();
        }, false);
        return true;
    }
    bool HandleReceiveMissionRewardMessage(BaseMessage msg)
    {
        CheckTopLeftButtonsVisible();
        return true;
    }

    protected override void OnBackButtonPressed()
    {
        SceneManager.Instance.ShowOkCancelPopup("게임 종료", "게임을 정말로 종료하시겠습니까?", new EventDelegate(QuitApplication));
    }

    /// <summary>
    /// Order matters here. The background must exist before the viewport and hero setup, because
    /// both read from it. The hero setup also needs GameCamera, which InitializeBackground sets.
    /// </summary>
    protected override void InitScene()
    {
        base.InitScene();

        CommonUIManager.Instance.ShowTopAccountPanel();
        InitializeBackground();
        Init3DCameraViewport();
        InitLeagueSceneHeroes();

        // A fresh scene accepts scene-change requests again.
        isChangingScene = false;

        SoundEffectManager.Instance.PlayBGM();

        bool isCompleted = false;

        // Resetting the flag lets ProcessTutorials run. ShowPopups may set it again when it opens
        // a popup.
        TutorialManager.Instance.CurMainPopupFlag = TutorialManager.MainPopupFlag.None;

        // With the tutorial done and no league joined, only the league button blink starts.
        // Tutorials, popups and the hour tracking below are skipped for this entry.
        if (TutorialManager.Instance.IsTutorialCompleted() && GamePlayer.Instance.LeagueComponent.idLeague <= 0)
        {
            // 리그 도전 버튼 깜빡임 시작
            Analytics.CountLeagueBlink.StartBlink();
            isCompleted = true;
        }

        if (GamePlayer.Instance.LeagueComponent.eLeagueState == GamePlayerLeague.LeagueState.eLeagueProgress ||
            GamePlayer.Instance.LeagueComponent.eLeagueState == GamePlayerLeague.LeagueState.eLeagueWaitingJoin)
        {
            myLeagueInfo.ShowMyLeagueInfoSlide(true, false);
        }
        else
        {
            myLeagueInfo.ShowMyLeagueInfoSlide(false, false);
        }

        CheckTopLeftButtonsVisible();

        if (!isCompleted)
        {
            ProcessTutorials();
            ShowPopups();

            // LastEnterHour is static, so it survives re-entries into this scene. Example: first
            // entry at server hour 14 just records 14, a re-entry at 14 does nothing, and a
            // re-entry at 15 records 15 and starts the post-time count.
            if (LastEnterHour == -1)
            {
                LastEnterHour = GamePlayer.Instance.serverTime.Hour;
            }
            else if (LastEnterHour != GamePlayer.Instance.serverTime.Hour)
            {
                LastEnterHour = GamePlayer.Instance.serverTime.Hour;
                Analytics.CountPostTime.StartPostTime();
            }
        }
    }

    /// <summary>
    /// Applies only when the screen is 16:9 or narrower. Example: 1280x960 gives
    /// 720*1280/(1280*960) = 0.75, height = 960, y = (960-720)/2/960 = 0.125 and h = 720/960 =
    /// 0.75, a centred 16:9 band. Wider screens keep the default full rect.
    /// </summary>
    void Init3DCameraViewport()
    {
        if ((720f * Screen.width) / (1280f * Screen.height) <= 1.0f)
        {
            int height = Screen.height * 1280 / Screen.width;
            // (height - 720) / 2 is integer division, done before the float cast.
            Rect cameraRect = new Rect(0f, (height - 720) / 2 / (float)height, 1f, 720f / height);

            if (background)
                background.InitCameraViewPort(cameraRect);

            if (TutorialCamera != null)
            {
                Camera cam = TutorialCamera.GetComponent<Camera>();
                cam.rect = cameraRect;
            }
        }
    }

    static int LastEnterHour = -1;

    /// <summary>
    /// Recomputes the visibility of every top-left button and icon, then repositions the grid so
    /// icons added this call are laid out too.
    /// </summary>
    void CheckTopLeftButtonsVisible()
    {
        if (AttendEventButton)
            AttendEventButton.SetActive(GamePlayer.Instance.EventComponent.IsOnAttendEvent());
		
		GrowPackagebutton.SetActive(!GamePlayer.Instance.MissionComponent.IsGrowMissionDepleted());

        SetWebViewEventIcons();
        SetMarathonEventIcons();

        SetGameCenterIcon();

        if (TopLeftButtonsGrid)
        {
            // The whole grid stays hidden until the tutorial is complete, whatever the individual
            // buttons are set to.
            TopLeftButtonsGrid.SetActive(TutorialManager.Instance.IsTutorialCompleted());
            TopLeftButtonsGrid.GetComponent<UIGrid>().Reposition();
        }
    }

    /// <summary>
    /// Grows the icon list to match the event count, then assigns ids by position. Example: 3
    /// events and 1 icon adds 2 icons. If the count later drops to 1, icon 0 gets the id and icons
    /// 1 and 2 get 0.
    /// </summary>
    private void SetWebViewEventIcons()
    {
        int eventCount = GamePlayer.Instance.EventComponent.GetWebViewEventCount();
        int iconCount = WebViewIconList == null ? 0 : WebViewIconList.Count;

        if (eventCount > iconCount)
        {
            AddWebViewEventIcons(eventCount - iconCount);
        }

        if (WebViewIconList != null && WebViewIconList.Count > 0)
        {
            // Copies the id list so indexing by i is possible whatever collection type the event
            // component returns.
            List<int> webEventList = new List<int>(GamePlayer.Instance.EventComponent.GetWebViewEventIdList());
            for (int i = 0; i < WebViewIconList.Count; ++i)
            {
                if (i < webEventList.Count)
                {
                    WebViewIconList[i].SetWebViewEventId(webEventList[i]);
                }
                else
                {
                    WebViewIconList[i].SetWebViewEventId(0);
                }
            }
        }
    }

    /// <summary>
    /// New icons are added as children of TopLeftButtonsGrid, so the Reposition call in
    /// CheckTopLeftButtonsVisible lays them out.
    /// </summary>
    private void AddWebViewEventIcons(int count)
    {
        for (int i = 0; i < count; ++i)
        {
            if (WebViewIconList == null)
            {
                WebViewIconList = new List<WebViewEventBannerIcon>();
            }
            var obj = NGUITools.AddChild(TopLeftButtonsGrid, WebViewEventIconPref);
            WebViewIconList.Add(obj.GetComponent<WebViewEventBannerIcon>());
        }
    }

    /// <summary>
    /// Same grow-only scheme as SetWebViewEventIcons, with Init(0) for icons that have no event at
    /// their index.
    /// </summary>
    private void SetMarathonEventIcons()
    {
        int eventCount = GamePlayer.Instance.EventComponent.GetMarathonEventCount();
        int iconCount = MarathonEventIconList == null ? 0 : MarathonEventIconList.Count;

        if (eventCount > iconCount)
        {
            AddMarathonEventIcons(eventCount - iconCount);
        }

        if (MarathonEventIconList != null && MarathonEventIconList.Count > 0)
        {
            List<int> iconEventList = new List<int>(GamePlayer.Instance.EventComponent.GetMarathonEventIdList());
            for (int i = 0; i < MarathonEventIconList.Count; ++i)
            {
                if (i < iconEventList.Count)
                {
                    MarathonEventIconList[i].Init(iconEventList[i]);
                }
                else
                {
                    MarathonEventIconList[i].Init(0);
                }
            }
        }
    }

    private void AddMarathonEventIcons(int count)
    {
        for (int i = 0; i < count; ++i)
        {
            if (MarathonEventIconList == null)
            {
                MarathonEventIconList = new List<MarathonEventBannerIcon>();
            }
            var obj = NGUITools.AddChild(TopLeftButtonsGrid, MarathonEventIconPrefab);
            MarathonEventIconList.Add(obj.GetComponent<MarathonEventBannerIcon>());
        }
    }

    /// <summary>
    /// Creates the icon only on the first call. Later calls reuse the same child.
    /// </summary>
    private void SetGameCenterIcon()
    {
        if (GameCenterIcon == null)
        {
            GameCenterIcon = NGUITools.AddChild(TopLeftButtonsGrid, GameCenterIconPref);
            GameCenterIcon.name = "1_GameCenter";
        }
    }

    /// <summary>
    /// Does nothing while a main popup flag is set, so a tutorial never starts over an open startup
    /// popup. A tutorial already in progress is resumed before a newly matched one is started.
    /// </summary>
    void ProcessTutorials()
    {
        if (TutorialManager.Instance.CurMainPopupFlag == TutorialManager.MainPopupFlag.None)
        {
            if (TutorialManager.Instance.GetCurrentTutorialId() > 0)
            {
                TutorialManager.Instance.ProcessTutorial();
            }
            else if (TutorialManager.Instance.GetMatchedTutorialId() > 0)
            {
                TutorialManager.Instance.StartTutorial(TutorialManager.Instance.GetMatchedTutorialId());
                // 튜토리얼 종료 시 메뉴의 초기 상태를 갱신해줘야한다. 
                InitMenusState();
            }
        }
    }

    void InitMenusState()
    {
        for (int i = 0; i < Menus.Length; i++)
        {
            Menus[i].InitMenuState();
        }
    }

    /// <summary>
    /// Shows at most one popup per call, in priority order: daily attendance, attend event, daily
    /// bluestone package, league or login assistant, then quest list. The first-login mail is the
    /// exception: it opens without returning, so a later popup can also open in the same call.
    /// </summary>
    void ShowPopups()
    {
        if (!TutorialManager.Instance.IsTutorialCompleted())
            return;

        if (TutorialManager.Instance.GetCurrentTutorialId() > 0)
            return;

        if (TutorialManager.Instance.GetMatchedTutorialId() > 0)
            return;

        if (!GamePlayer.Instance.DailyAttendanceComponent.IsReceivedToday())
        {
            TutorialManager.Instance.SetMainPopupFlag(TutorialManager.MainPopupFlag.DailyAttendance, true);
            SceneManager.Instance.ShowPopup<DailyAttendancePopup>(PopupType.DailyAttendance, delegate(DailyAttendancePopup popup)
            {
                if (popup != null)
                {
                    popup.Init(true);
                    popup.Show();
                }
            }, false);
            return;
        }

        Mail mail = GamePlayer.Instance.PostBoxComponent.GetFirstLoginOpen();// 튜토리얼 완료 후 우편
        if (mail != null)
        {
            TutorialManager.Instance.SetMainPopupFlag(TutorialManager.MainPopupFlag.Postbox, true);
            SceneManager.Instance.ShowPopup<SceneMailContent>(PopupType.Mail, delegate(SceneMailContent popup) {
                if (popup != null)
                    popup.ShowMailContents(true, mail);
            }, false);
        }
        if (CheckAttendEventPopupOnMainStart())
            return;

        // A missing constant defaults to 0, which keeps the bluestone popup off.
        int showDailyBluestonePurchasePopupInMain = GameConstantSQLiteRepository.Instance.GetInt("ShowDailyBluestonePurchasePopupInMain", 0);
        if (DailyBlueStoneShopPopup.CheckDailyBluestonePurchasePopupCanBeOpened() == true && DailyBlueStoneShopPopup.CheckDailyBluestonePurchased() == false && showDailyBluestonePurchasePopupInMain != 0)
        {
            SceneManager.Instance.ShowPopup<PanelBase>(PopupType.DailyBluestonePackage, delegate (PanelBase popup)
            {
                popup.Show();
            }, false);
            return;
        }

        if (CheckAssistantOnMainStart())
            return;

        // 일일 퀘스트
        if (CheckQuestListOpen())
            return;
    }

    /// <summary>
    /// A pending latest reward always reopens the panel. The plain NeedToAttend case opens it only
    /// once per scene instance because AttendChecked stays set.
    /// </summary>
    public bool CheckAttendEventPopupOnMainStart()
    {        
        if (GamePlayer.Instance.EventComponent.NeedToCheckLatestReward() || (GamePlayer.Instance.EventComponent.NeedToAttend() && !AttendChecked))
        {
            AttendChecked = true;
            ShowAttendEventPanel();
            return true;
        }
        return false;
    }

    /// <summary>
    /// The login greeting takes precedence over league topics. Both branches record state so the
    /// same line is not repeated on the next entry.
    /// </summary>
    public bool CheckAssistantOnMainStart()
    {
        if(CheckAssistant_Login())
        {
            string msg = string.Format(GameData.UITextRepository.Instance.GetText(100150), GamePlayer.Instance.PlayerName);

            CommonUIManager.Instance.ShowNPCTalk(msg);
            // Moving LastLoginDateTime to now means the greeting needs another three days before
            // CheckAssistant_Login passes again.
            GamePlayer.Instance.LastLoginDateTime = GamePlayer.Instance.serverTime;
            return true;            // 리턴값은 별다른 의미 없음
        }

        Assistant_LeagueKind kind;

        if (CheckAssistant_League(out kind))
        {
            string msg = GetAssistantTextForLeague(kind);

            CommonUIManager.Instance.ShowNPCTalk(msg);
            // Marking the reward time as checked makes CheckAssistant_League return false on later
            // entries. Saving the ranking resets the baseline for the next rank-change comparison.
            GamePlayer.Instance.LeagueComponent.SetCheckRewardTime();
            SaveLastLoginRanking();
            return true;            // 리턴값은 별다른 의미 없음
        }

        return false;
    }


    /// <summary>
    /// Compares calendar dates only. Example: last login on the 1st and server date the 4th gives 3
    /// days, which passes. The last login must also come after the league-start tutorial finished.
    /// </summary>
    bool CheckAssistant_Login()
    {
        return (GamePlayer.Instance.serverTime.Date - GamePlayer.Instance.LastLoginDateTime.Date).Days >= 3
            && GamePlayer.Instance.LastLoginDateTime > TutorialManager.Instance.LeagueStartTutorialFinishDateTime;
    }

    // 리그 관련 어시스턴트를 구현. 여러 항목에 대해서 일별 랜덤하게 결정된 어시스턴트에서 동시에 체크 가능. 대화 내용은 중첩된 내용으로 표현.
    bool CheckAssistant_League(out Assistant_LeagueKind kind)
    {
        // kind stays None whenever false is returned.
        kind = Assistant_LeagueKind.None;

        if (GamePlayer.Instance.LeagueComponent.CheckedRewardTime())
            return false;

        List<Assistant_LeagueKind> showList = new List<Assistant_LeagueKind>();

        // 이전 시즌 결과
        if (CheckAssistant_LeagueResult() && GameData.UITextRepository.Instance.Keys.Contains(100160))
            showList.Add(Assistant_LeagueKind.Result);

        // 잔여경기 수가 있을 때 보이는 어시스턴트

        int leftMatchCount = GamePlayer.Instance.LeagueComponent.GetLeftMatchCount();
        if (leftMatchCount > 0)
        {
            // 기존 리그 내 순위 변동현황
            int changedRanking;
            if (CheckAssistant_LeagueRankChange(out changedRanking) && GameData.UITextRepository.Instance.Keys.Contains(100161) && GameData.UITextRepository.Instance.Keys.Contains(100162))
                showList.Add(Assistant_LeagueKind.RankChange);

            // 경기가 30% 이상 남았을 때만 체크
            int totalMatchCount = GamePlayer.Instance.LeagueComponent.GetTotalMatchCount();
            // Example: 6 of 10 matches left gives 0.6, so the tournament and grade-up checks run.
            // 8 of 10 gives 0.8, so they are skipped.
            if ((float)leftMatchCount / (float)totalMatchCount < 0.7f)
            {
                // 토너먼트 진출 실패 경고
                if (CheckAssistant_LeagueTournament() && GameData.UITextRepository.Instance.Keys.Contains(100164))
                    showList.Add(Assistant_LeagueKind.Tournament);

                // 승급 실패 경고
                int reqRanking;
                if (CheckAssistant_LeagueGradeUp(out reqRanking) && GameData.UITextRepository.Instance.Keys.Contains(100165))
                    showList.Add(Assistant_LeagueKind.GradeUp);
            }
        }

        if (showList.Count > 0)
        {
            // 순위 변동 어시스턴트가 있으면 무조건 출력한다. (데일리이벤트에서 그렇게 했기 때문에 맞춰준다)
            // 순위 변동 어시스턴트는 그 자체로 전부 표현하고 있기 때문이다
            if (showList.Contains(Assistant_LeagueKind.RankChange))
                kind = Assistant_LeagueKind.RankChange;
            else
                kind = showList[UnityEngine.Random.Range(0, showList.Count)];

            return true;
        }
        return false;
    }

    // 리그 관련 어시스턴트 텍스트를 얻는다. 랭킹 변동만 복잡하다.
    string GetAssistantTextForLeague(Assistant_LeagueKind kind)
    {
        switch (kind)
        {
            case Assistant_LeagueKind.Result:
                {
                    int unCheckedCount = GamePlayer.Instance.LeagueComponent.GetCheckResultCount();
                    return string.Format(GameData.UITextRepository.Instance.GetText(100160), GamePlayer.Instance.PlayerName, unCheckedCount);
                }
            case Assistant_LeagueKind.RankChange:
                {
                    int previousRank = GamePlayer.Instance.LeagueComponent.GetMyLastRank();
                    int changedRanking;
                    // Recomputes the difference from stored client data. This matches the earlier
                    // check because SaveLastLoginRanking only runs after this text is built.
                    CheckAssistant_LeagueRankChange(out changedRanking);
                    // changedRanking is old rank minus new rank, so a positive value means the
                    // rank number went down. Example: rank 5 to 3 gives 2, text 100162 and change
                    // text 100172. Rank 3 to 5 gives -2, text 100161 and change text 100172.
                    int textIndex = changedRanking > 0 ? 100162 : 100161;
                    int rankChangeIndex = 100170 + Math.Abs(changedRanking);
                    string rankChange = string.Format(GameData.UITextRepository.Instance.GetText(100163), GameData.UITextRepository.Instance.GetText(rankChangeIndex));
                    return string.Format(GameData.UITextRepository.Instance.GetText(textIndex), GamePlayer.Instance.PlayerName, previousRank, rankChange);
                }
            case Assistant_LeagueKind.Tournament:
                {
                    int myRank = GamePlayer.Instance.LeagueComponent.GetMyLastRank();
                    return string.Format(GameData.UITextRepository.Instance.GetText(100164), GamePlayer.Instance.PlayerName, myRank);
                }
            case Assistant_LeagueKind.GradeUp:
                {
                    int myRank = GamePlayer.Instance.LeagueComponent.GetMyLastRank();
                    // The current grade supplies the required promotion rank and the next grade
                    // supplies the league name shown.
                    LeagueGradeCSV data = A.LeagueGradeRepository.Instance.Find(GamePlayer.Instance.LeagueComponent.currentGrade);
                    LeagueGradeCSV nextData = A.LeagueGradeRepository.Instance.Find(GamePlayer.Instance.LeagueComponent.currentGrade + 1);
                    return string.Format(GameData.UITextRepository.Instance.GetText(100165),
                        GamePlayer.Instance.PlayerName, myRank, nextData.league_name, data.promotion);
                }
        }
        return string.Empty;
    }

    bool CheckAssistant_LeagueResult()
    {
        return GamePlayer.Instance.LeagueComponent.NeedToCheckReward();
    }

    bool CheckAssistant_LeagueRankChange(out int changedRanking)
    {
        changedRanking = 0;

        // Without a league there is no rank to compare, so no change is reported.
        if (GamePlayer.Instance.LeagueComponent.HasLeague == false)
            return false;

        // 만약 이전에 로그인한 리그의 순위가 존재한다면
        string lastLoginRanking = GamePlayer.Instance.GetClientStringData("LastLoginRanking");
        if (!string.IsNullOrEmpty(lastLoginRanking))
        {
            // The stored value has the form "season_rank", for example "12_4", as written by
            // SaveLastLoginRanking. Malformed values, other seasons or an unchanged rank all yield
            // false.
            string[] strs = lastLoginRanking.Split('_');
            int _idLeague, _ranking;

            // 마지막에 로그인했을 때의 순위와 현재 순위가 다르다면
            if (strs.Length == 2 && int.TryParse(strs[0], out _idLeague) && int.TryParse(strs[1], out _ranking)
                && _idLeague == GamePlayer.Instance.LeagueComponent.idSeason
                && _ranking != GamePlayer.Instance.LeagueComponent.GetMyLastRank())
            {
                changedRanking = _ranking - GamePlayer.Instance.LeagueComponent.GetMyLastRank();
                return true;
            }
        }
        return false;
    }

    void SaveLastLoginRanking()
    {
        // 현재 시즌(ID) 및 랭킹 저장
        string lastLoginRanking = string.Format("{0}_{1}", GamePlayer.Instance.LeagueComponent.idSeason, GamePlayer.Instance.LeagueComponent.GetMyLastRank());
        GamePlayer.Instance.SetClientStringData("LastLoginRanking", lastLoginRanking, true);
    }

    bool CheckAssistant_LeagueTournament()
    {
        // True when the last rank is worse than 6th. Without a league it is always false.
        if (GamePlayer.Instance.LeagueComponent.HasLeague)
            return GamePlayer.Instance.LeagueComponent.GetMyLastRank() > 6;
        return false;
    }

    bool CheckAssistant_LeagueGradeUp(out int reqRanking)
    {
        reqRanking = 0;

        if (GamePlayer.Instance.LeagueComponent.HasLeague)
        {
            LeagueGradeCSV data = A.LeagueGradeRepository.Instance.Find(GamePlayer.Instance.LeagueComponent.currentGrade);
            LeagueGradeCSV nextData = A.LeagueGradeRepository.Instance.Find(GamePlayer.Instance.LeagueComponent.currentGrade + 1);
            // The check is skipped for grade id 1 and when the next grade is missing or has open
            // equal to 0. Example: promotion 3 and rank 5 returns true with reqRanking 3.
            if ((data != null) && (data.LeagueGradeId != 1) && (nextData != null) && (nextData.open != 0))
            {
                int myRank = GamePlayer.Instance.LeagueComponent.GetMyLastRank();
                reqRanking = data.promotion;
                return myRank > reqRanking;
            }                
        }

        return false;
    }

    public bool CheckQuestListOpen()
    {
        var quest = GamePlayer.Instance.MissionComponent.GetCurrentQuest();
        if (quest != null)
        {
            // Opens the quest popup only for a finished quest whose reward has not been claimed.
            if (quest.IsCompleted && quest.IsReward == false)
            {
                SceneManager.Instance.ShowPopup<QuestPopupUI>(PopupType.QuestPopup, delegate(QuestPopupUI popup)
                    {
                        if (popup != null)
                        {
                        popup.Show();
                    }
                    }, false);
                return true;
            }
            else
                return false;
        }
        return false;
    }

    /// <summary>
    /// Clears earlier children under the character anchor first, so re-entering the scene leaves a
    /// single hero.
    /// </summary>
    void InitLeagueSceneHeroes()
    {
        Transform parent = background.GetCharacterPos();

        NGUIService.DestroyAllChildUI(parent);

        int[] teamHeros = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(VALMEBEX.GameLogic.Data.MatchTypes.League);
        if (teamHeros == null || teamHeros.Length == 0)
            return;

        // Picks one league team member uniformly at random on each scene entry.
        int teamHerosIndex = UnityEngine.Random.Range(0, teamHeros.Length);

        VALMEBEX.GameLogic.Data.HeroSetting playerHeroSetting = HeroSettingFactory.GetPlayerHeroSetting(teamHeros[teamHerosIndex]);
        if (playerHeroSetting == null)
            return;

        // The display-only hero is built from the setting alone, apart from any battle.
        var option = Battle.Hero2.FromSetting(playerHeroSetting);

        RandomLeagueHero = ActorFactory.CreateActorNotForBattleScene(playerHeroSetting, option, parent);

        if (RandomLeagueHero != null)
        {
            // The pose component is what HandlePlayHeroAniMessage looks up. The drag handler gets
            // GameCamera, which InitGameCamera set before this runs.
            var pose = GameObjectService.TryAddComponent<MainPoseComponent>(RandomLeagueHero.gameObject);
            RandomLeagueHero.Appearance.PlayUVAni(false);
            DragHandler.SetMainHero(RandomLeagueHero.transform, GameCamera);
        }
    }

    public void QuitApplication()
    {
        Application.Quit();
    }

    /// <summary>
    /// The first request wins. Later calls return early until isChangingScene is cleared.
    /// </summary>
    void TryChangeScene(string sceneName, float delay)
    {
        if (isChangingScene)
            return;

        isChangingScene = true;
        DelayedSceneChange(sceneName, delay);
    }

    void DelayedSceneChange(string sceneName, float delay)
    {
        // Both branches apply the same remapping. "SceneExplore" opens "SceneExploreBook", raid
        // objects are torn down before entering "SceneRaid", and the tournament ignores the delay.
        if (delay > 0)
        {
            if (sceneName == "SceneExplore")
                SceneManager.Instance.ChangeSceneAfterDelay("SceneExploreBook", delay);
            else if (sceneName == "SceneRaid")
            {
                RaidManager.Instance.DestroyRaidObjectsForSceneChange(RaidManager.DestoryCode.SCENE_CHANGE, false);
                SceneManager.Instance.ChangeSceneAfterDelay("SceneRaid", delay);
            }
            else if (sceneName == "SceneTournament")
            {
                // 토너먼트는 예정 오픈 시간 체크
                isChangingScene = false;
                SceneManager.Instance.RequestChangeSceneTournament();
            }
            else
                SceneManager.Instance.ChangeSceneAfterDelay(sceneName, delay);
        }
        else
        {
            if (sceneName == "SceneExplore")
                SceneManager.Instance.ChangeScene("SceneExploreBook", false);
            else if (sceneName == "SceneRaid")
            {
                RaidManager.Instance.DestroyRaidObjectsForSceneChange(RaidManager.DestoryCode.SCENE_CHANGE, false);
                SceneManager.Instance.ChangeScene("SceneRaid", false);
            }
            else if (sceneName == "SceneTournament")
            {
                // 토너먼트는 예정 오픈 시간 체크
                isChangingScene = false;
                SceneManager.Instance.RequestChangeSceneTournament();
            }
            else
                SceneManager.Instance.ChangeScene(sceneName, false);
        }
    }

    string GetBackgroundPrefabName()
    {
        return BackgroundPrefabName;
    }

    /// <summary>
    /// Detaching from any parent places the background at the scene root.
    /// </summary>
    void SpawnObject()
    {
        backgroundResource = PrefabPoolingSingletonComponent.Instance.Spawn(BackgroundPrefabName, GameObjectLifecycle.Game);
        background = GameObjectService.TryAddComponent<SceneMainBackground>(backgroundResource);

        if (background != null)
            background.transform.SetParent(null);
    }

    void InitializeBackground()
    {
        SpawnObject();
        InitGameCamera();
        InitFollowers();
    }

    void InitGameCamera()
    {
        if (background != null)
        {
            // The lookup uses this exact child name, including the two spaces. If it is missing,
            // GameCamera stays null and the followers and drag handler receive null.
            Transform camTrans = background.transform.FindChild("1.  MainCamera");
            GameCamera = camTrans != null ? camTrans.GetComponent<Camera>() : null;
        }

        if (DragHandler)
            DragHandler.SceneBgCamera = GameCamera;
    }


    /// <summary>
    /// For each entry, binds its follow component to the matching background object and gives its
    /// floating menu the matching animator.
    /// </summary>
    void InitFollowers()
    {
        if (MenuFollowers == null)
            return;

        for (int i = 0; i < MenuFollowers.Length; i++)
        {
            InitFollower(MenuFollowers[i].Comp, background.GetBgObject(MenuFollowers[i].Type));
            InitMenuAnim(MenuFollowers[i].Comp.gameObject, background.GetMenuAnimator(MenuFollowers[i].Type));
        }
    }

    void InitFollower(UIFollowTarget comp, Transform target)
    {
        // Entries whose component or background object is missing are left untouched and inactive.
        if (comp == null || target == null)
            return;

        comp.target = target;
        // The follow component needs both cameras: the game camera to project the 3D target and
        // the UI camera to place the result.
        comp.uiCamera = UICamera;
        comp.gameCamera = GameCamera;
        comp.gameObject.SetActive(true);
    }

    void InitMenuAnim(GameObject menuObj, Animator anim)
    {
        if (menuObj == null)
            return;

        menuObj.GetComponent<SceneMainFloatingMenu>().SetMenuAnimator(anim);
    }

    // Tutorial
    public void ShowTutorialBuilding(TutorialStep step)
    {
        TutorialCamera.SetActive(true);
        TutorialScreen.SetActive(true);

        if (backgroundResource.activeInHierarchy)
        {
            // This local shadows the background field and is read from the pooled instance.
            SceneMainBackground background = backgroundResource.GetComponent<SceneMainBackground>();
            if (background != null)
            {
                background.TutorialRoot.SetActive(true);

                string[] extractStrings = step.button.Split('/');
                string buttonViewName = (extractStrings.Length >= 2) ? extractStrings[extractStrings.Length - 2] : string.Empty;

                if (buttonViewName.Equals("3D_UI_raid_open"))
                {
                    buttonViewName = "3D_UI_raid";
                }

                if (buttonViewName != string.Empty)
                {
                    for (int i = 0; i < background.TutorialBuildings.Length; i++)
                    {
                        background.TutorialBuildings[i].SetActive(background.TutorialBuildings[i].name.Contains(buttonViewName));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Undoes ShowTutorialBuilding's cameras and root. Individual building states are left as set.
    /// </summary>
    public void HideTutorialBuilding()
    {
        TutorialCamera.SetActive(false);
        TutorialScreen.SetActive(false);

        if (backgroundResource.activeInHierarchy)
        {
            SceneMainBackground background = backgroundResource.GetComponent<SceneMainBackground>();
            background.TutorialRoot.SetActive(false);
        }
    }

    public void ShowDailyAttendance()
    {
        SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);
        // Opens the same popup as the automatic startup path, but initialised with false instead
        // of true.
        SceneManager.Instance.ShowPopup<DailyAttendancePopup>(PopupType.DailyAttendance, delegate(DailyAttendancePopup popup)
        {
            if (popup != null)
            {
                popup.Init(false);
                popup.Show();
            }
        }, false);
    }

    public void ShowCafe()
    {
        SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);
        // executeHome is called only when the shared instance exists.
        if (GLink.sharedInstance() != null)
            GLink.sharedInstance().executeHome();
    }

    public void ShowPostbox()
    {
        SceneManager.Instance.ShowPopup<PanelBase>(PopupType.Postbox, delegate(PanelBase popup)
        {
            if (popup != null)
            {
                popup.Show();
            }
        }, false);
    }

    public void ShowAttendEventPanel()
    {
        SceneManager.Instance.ShowPopup<AttendEventPanel>(PopupType.AttendEvent, delegate(AttendEventPanel popup)
        {
            if (popup != null)
            {
                popup.Show();
            }
        }, false);
    }

    /// <summary>
    /// Opens the growth package popup and also requests the matching promotion placement, the same
    /// way Awake does on lobby entry.
    /// </summary>
    public void OnClickGrowPackage()
    {
        SoundEffectManager.Instance.PlayClip("sfx_ui_select", true);
        SceneManager.Instance.ShowPopup<GrowthPackagePopup>(PopupType.GrowthPackage, delegate(GrowthPackagePopup popup)
        {
            if (popup != null)
            {
                popup.Init();
                popup.Show();
            }
        }, false);

        // 프로모션 - 특정 지점에 추가
        TapjoyManager.Instance.RequestPlacement(new TapjoyManager.PlacementEnum[]
        {
            TapjoyManager.PlacementEnum.ClickYuriasGift
        });
    }
}
