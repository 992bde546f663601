/*
 * Runs the account-creation cutscene as a linear chain of steps: assigning Step immediately runs
 * that step's Process method, while assigning DelayedNextStep starts a screen fade and applies the
 * step after a short delay. Steps move forward from messages received through MessagingSystem,
 * from public UI callbacks and from a timer. Init starts the sequence, waits until Awake has run
 * and then enters the first dialog step. A player who already has a name skips to the hero
 * display. The final step runs server tasks one after another and then switches to the main scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AccountCreateCutscene : CutsceneBase
{
    [SerializeField]
    Animator CutsceneAnimator;

    [SerializeField]
    UILabel LoadingProgressText;

    [SerializeField]
    GameObject HeroThumbLargePrefab;

    [SerializeField]
    GameObject HeroesPanel;

    [SerializeField]
    GameObject TeamListPanel;


    [SerializeField]
    AccountCreateSelectedTeamPanel TeamSelectionPanel;

    /// <summary>
    /// Only the field is initialized here, without OnSetStep, so no step logic runs until Process
    /// assigns Step.
    /// </summary>
    AccountCreateStep _step = AccountCreateStep.PrologueDialog;

    [SerializeField]
    GameObject Background;

    /// <summary>
    /// Seconds between starting the fade in DelayedNextStep and applying the new step in
    /// DelayedStepChange.
    /// </summary>
    private float StepChangeDelay = 0.25f;
    /// <summary>
    /// Starts at the enum's first value, PrologueDialog, so a delayed request for PrologueDialog
    /// made before any other request is dropped by the equality check.
    /// </summary>
    private AccountCreateStep _NextStep;


    /// <summary>
    /// Every assignment reruns the step's Process method through OnSetStep, even when the value is
    /// unchanged.
    /// </summary>
    AccountCreateStep Step
    {
        get
        {
            return _step;
        }
        set
        {
            _step = value;
            OnSetStep();
        }
    }

    AccountCreateStep DelayedNextStep
    {
        get
        {
            return _NextStep;
        }
        set
        {
            // A request for the step that is already pending is dropped. For example, when both
            // OnTouchHeroesPanel and SkipHeroes ask for TeamSettingList, only the first one starts
            // a fade and a coroutine.
            if (_NextStep == value)
            {
                return;
            }

            _NextStep = value;
            // The fade starts right away, and DelayedStepChange applies the step StepChangeDelay
            // seconds later.
            SceneManager.Instance.ShowFadeOutAndIn(true);
            StartCoroutine(DelayedStepChange());
        }
    }
    IEnumerator DelayedStepChange()
    {
        yield return new WaitForSeconds(StepChangeDelay);
        // The pending value is read when the wait ends, not when the coroutine starts. If a second
        // request replaced it during the delay, both coroutines apply the newer step and its
        // Process method runs twice.
        Step = DelayedNextStep;
    }

    /// <summary>
    /// Declaration order matters: AdvanceStep and HandleAdvanceDelayedStepMessage add 1 to the
    /// current step, and OnCancelTeamSelect compares the numeric values. Max has no case in
    /// OnSetStep, so reaching it does nothing.
    /// </summary>
    private enum AccountCreateStep
    {
        PrologueDialog, // 유리아와 대사 한 줄 (닉네임이 설정된 상태라면 스킵)
        PrologueDialog2, // 유리아와 대사 한 줄
        PrologueDialog3, // 레나와 대사 한 줄
        PrologueDialog4, // 레나와 대사 한 줄
        PrologueDialog5, // 레나와 대사 한 줄
        NicknameSet, // 닉네임 설정창 표시
        DisplayHeroes, // 레나/유리아/인영 캐릭터가 뛰어다님.
        TeamSettingList, // 팀설정 창으로 돌아감, 자기 차례 강조
        CheckTeamSelection, // 팀 설정 후 최종확인 (stay) -> 위 팀설정 창으로 돌아감
        ProceedLogin, // 계정 생성 진행
        Max
    };

    List<int> PickedHeroList = new List<int>();

    bool bSelected = false;
    int idSelectedHero = -1;
    int selectedTeamId = 0;

    /// <summary>
    /// Set in Awake. Process polls it one frame at a time, so Init can be called before Awake
    /// without skipping setup.
    /// </summary>
    private bool isInitialized = false;
    string animationPrefix = string.Empty;

    private void Awake()
    {
        isInitialized = true;


        // Each handler below receives the BaseMessage and returns a bool.
        MessagingSystem.Instance.AttachListener(typeof(SignupNameMessage), HandleSignupNameMessage);
        MessagingSystem.Instance.AttachListener(typeof(AdvanceStepMessage), HandleAdvanceStepMessage);
        MessagingSystem.Instance.AttachListener(typeof(AdvanceDelayedStepMessage), HandleAdvanceDelayedStepMessage);
        MessagingSystem.Instance.AttachListener(typeof(SelectStarterTeamMessage), HandleSelectTeamStarterTeamMessage);
        MessagingSystem.Instance.AttachListener(typeof(TitleLabelChangeMessage), HandleTitleLabelChangeMessage);
    }


    private void OnDestroy()
    {
        // Listeners are detached only while the messaging singleton is still alive. If it was
        // destroyed first, the calls are skipped.
        if (SingletonAsComponent<MessagingSystem>.IsAlive == true)
        {


            MessagingSystem.Instance.DetachListener(typeof(SignupNameMessage), HandleSignupNameMessage);
            MessagingSystem.Instance.DetachListener(typeof(AdvanceStepMessage), HandleAdvanceStepMessage);
            MessagingSystem.Instance.DetachListener(typeof(AdvanceDelayedStepMessage), HandleAdvanceDelayedStepMessage);
            MessagingSystem.Instance.DetachListener(typeof(SelectStarterTeamMessage), HandleSelectTeamStarterTeamMessage);
            MessagingSystem.Instance.DetachListener(typeof(TitleLabelChangeMessage), HandleTitleLabelChangeMessage);
        }
    }

    /// <summary>
    /// Returns true only for a TitleLabelChangeMessage. Its text goes to LoadingProgressText, which
    /// is how the status messages raised by Login reach the screen.
    /// </summary>
    private bool HandleTitleLabelChangeMessage(BaseMessage msg)
    {
        var message = msg as TitleLabelChangeMessage;
        if (message != null)
        {
            OnLoginStateChanged(message.strMessage);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Only a false IsNameSet changes anything: it schedules ProceedLogin with a fade and turns off
    /// the frame on the team panel. A true value is accepted without effect.
    /// </summary>
    private bool HandleSignupNameMessage(BaseMessage msg)
    {
        var message = msg as SignupNameMessage;
        if (message != null)
        {
            if (message.IsNameSet == true)
            {
            }
            else
            {
                DelayedNextStep = AccountCreateStep.ProceedLogin;

                TeamSelectionPanel.SetFrame(false);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ignores the message content and advances at once, with no fade or delay.
    /// </summary>
    private bool HandleAdvanceStepMessage(BaseMessage msg)
    {
        AdvanceStep();
        return true;
    }
    /// <summary>
    /// Schedules the step after the current one. For example, from PrologueDialog2 it requests
    /// PrologueDialog3 with a fade. From ProceedLogin it requests Max, which OnSetStep ignores.
    /// </summary>
    private bool HandleAdvanceDelayedStepMessage(BaseMessage msg)
    {
        DelayedNextStep = Step + 1;
        return true;
    }
    /// <summary>
    /// Stores the chosen team for ProcessCheckTeamSelection, OnSelectTeam and OnConfirmTeamSelect.
    /// It returns true even when the message is of another type.
    /// </summary>
    private bool HandleSelectTeamStarterTeamMessage(BaseMessage msg)
    {
        var message = msg as SelectStarterTeamMessage;
        if (message != null)
        {
            selectedTeamId = message.TeamId;
        }
        return true;
    }

    private void OnSetStep()
    {
        // Max and any value outside the listed cases fall through without action.
        switch (Step)
        {
            case AccountCreateStep.PrologueDialog: ProcessPrologueDialog(); break;
            case AccountCreateStep.PrologueDialog2: ProcessPrologueDialog2(); break;
            case AccountCreateStep.PrologueDialog3: ProcessPrologueDialog3(); break;
            case AccountCreateStep.PrologueDialog4: ProcessPrologueDialog4(); break;
            case AccountCreateStep.PrologueDialog5: ProcessPrologueDialog5(); break;
            case AccountCreateStep.NicknameSet: ProcessNicknameSet(); break;
            case AccountCreateStep.DisplayHeroes: ProcessDisplayHeroes(); break;
            case AccountCreateStep.TeamSettingList: ProcessTeamSettingList(); break;
            case AccountCreateStep.CheckTeamSelection: ProcessCheckTeamSelection(); break;
            case AccountCreateStep.ProceedLogin: ProcessLogin(); break;
        }
    }

    void AdvanceStep()
    {
        // There is no fade or delay here. For example, from PrologueDialog5 this runs
        // ProcessNicknameSet immediately.
        Step = Step + 1;
    }

    public void Init()
    {
        StartCoroutine(Process());
    }
    IEnumerator Process()
    {
        while (!isInitialized)
        {
            yield return null;
        }

        HandleUIRoot(true);
        InputNotifier.Instance.Enable();

        // Clears the status label before any TitleLabelChangeMessage arrives.
        LoadingProgressText.text = string.Empty;

        SoundEffectManager.Instance.PlayBGM();

        // Assigning Step runs ProcessPrologueDialog through the setter.
        Step = AccountCreateStep.PrologueDialog;
    }

    // 유리아와 대사 한 줄 (닉네임이 설정된 상태라면 스킵)
    void ProcessPrologueDialog()
    {
        // All three panels start hidden. Background is left as it is until a later step sets it.
        HeroesPanel.gameObject.SetActive(false);
        TeamListPanel.gameObject.SetActive(false);
        TeamSelectionPanel.gameObject.SetActive(false);

        // With an empty or null name the first line of dialog is shown. Otherwise the cutscene
        // jumps, with a fade, to DisplayHeroes and skips the remaining dialog and NicknameSet
        // steps.
        if (string.IsNullOrEmpty(GamePlayer.Instance.PlayerName))
        {
            // This method does not advance the step itself. Moving past the dialog steps depends
            // on the step messages handled above.
            CommonUIManager.Instance.ShowNPCTalk(GameData.UITextRepository.Instance.GetText(110000), 1, true, false, 0.5f, true, false, 0, string.Empty, 0, "SFX/Voice/account_voice_yuria_1");
        } else
        {
            DelayedNextStep = AccountCreateStep.DisplayHeroes;
        }
    }

    // 유리아와 대사 한 줄
    void ProcessPrologueDialog2()
    {
        CommonUIManager.Instance.ShowNPCTalk(GameData.UITextRepository.Instance.GetText(110001), 1, true, false, 0.0f, true, false, 0, string.Empty, 0, "SFX/Voice/account_voice_yuria_2");
    }

    // 레나와 대사 한 줄
    void ProcessPrologueDialog3()
    {
        CommonUIManager.Instance.ShowNPCTalk(GameData.UITextRepository.Instance.GetText(110002), 2, false, true, 0.5f, true, false, 0, string.Empty, 0, "SFX/Voice/account_voice_lena_3");
    }

    // 레나와 대사 한 줄
    void ProcessPrologueDialog4()
    {
        CommonUIManager.Instance.ShowNPCTalk(GameData.UITextRepository.Instance.GetText(110003), 2, false, false,0.0f, true, false, 0, string.Empty, 0, "SFX/Voice/account_voice_lena_4");
    }

    // 레나와 대사 한 줄
    void ProcessPrologueDialog5()
    {
        CommonUIManager.Instance.ShowNPCTalk(GameData.UITextRepository.Instance.GetText(110004), 2, false, false, 0.0f, true, false, 0, string.Empty, 0, "SFX/Voice/account_voice_lena_5");
    }

    // 닉네임 설정창 표시
    void ProcessNicknameSet()
    {
        SceneManager.Instance.ShowNicknamePopup(true);
    }

    // 레나/유리아/인영 캐릭터가 뛰어다님.
    void ProcessDisplayHeroes()
    {
        HeroesPanel.gameObject.SetActive(true);
        TeamListPanel.gameObject.SetActive(false);
        TeamSelectionPanel.gameObject.SetActive(false);
        Background.SetActive(true);

        // Moves to the team list on its own after 3 seconds unless a touch has already requested
        // it.
        StartCoroutine(SkipHeroes());
    }

    IEnumerator SkipHeroes()
    {
        yield return new WaitForSeconds(3.0f);
        // If OnTouchHeroesPanel already requested TeamSettingList, the equality check in
        // DelayedNextStep makes this a no-op.
        DelayedNextStep = AccountCreateStep.TeamSettingList;
    }

    public void OnTouchHeroesPanel()
    {
        // Public callback that lets the player skip the 3-second wait in SkipHeroes.
        DelayedNextStep = AccountCreateStep.TeamSettingList;
    }

    // 팀설정 창으로 돌아감, 자기 차례 강조
    void ProcessTeamSettingList()
    {
        HeroesPanel.gameObject.SetActive(false);
        TeamListPanel.gameObject.SetActive(true);
        TeamSelectionPanel.gameObject.SetActive(false);
        Background.SetActive(true);
    }

    // 팀 설정 후 확인 (stay) -> 위 팀설정 창으로 돌아감
    void ProcessCheckTeamSelection()
    {
        HeroesPanel.gameObject.SetActive(false);
        TeamListPanel.gameObject.SetActive(false);
        TeamSelectionPanel.gameObject.SetActive(true);
        // selectedTeamId stays 0 unless a SelectStarterTeamMessage has set it.
        TeamSelectionPanel.SetSelectedTeam(selectedTeamId);
        // The only step that turns Background off.
        Background.SetActive(false);
    }

    public void OnSelectTeam()
    {
        // When no starter team matches selectedTeamId, the method returns and the step stays
        // unchanged.
        var starterTeam = A._J_StarterTeamCsvRepositories.instance.Find(selectedTeamId);
        if (starterTeam == null)
            return;

        DelayedNextStep = AccountCreateStep.CheckTeamSelection;
    }

    public void OnCancelTeamSelect()
    {
        // Once the cutscene has moved past CheckTeamSelection, that is into ProceedLogin or Max, a
        // cancel is ignored so the team list can't replace the login step.
        if ((int)Step > (int)AccountCreateStep.CheckTeamSelection)
            return;

        DelayedNextStep = AccountCreateStep.TeamSettingList;
    }

    public void OnConfirmTeamSelect()
    {
        //< 로딩 시작
        SceneManager.Instance.ShowNetLoading(true, false, string.Empty);

        // Sends the stored name, the account number and token, and the chosen team. This method
        // does not change the step; only HandleSignupNameMessage schedules ProceedLogin.
        SendManager.SendAuthSignup(GamePlayer.Instance.PlayerName, NPAManager.Instance.qwNPSN, NPAManager.Instance.strNPToken, selectedTeamId);
        TapjoyManager.TrackFunnelEvent(7);
    }




    void ProcessLogin()
    {
        StartCoroutine(Login());
    }

    /// <summary>
    /// Runs each server task in a fixed order: login, profile image, game info, missions, league,
    /// raid list, then sync. Each task is created only after the previous one reports Success and
    /// has been stopped. Each status text is sent through MessagingSystem and lands in
    /// HandleTitleLabelChangeMessage.
    /// </summary>
    IEnumerator Login()
    {
        MessagingSystem.Instance.TriggerMessage(new TitleLabelChangeMessage(GameData.UITextRepository.Instance.GetText(1000011)));
        GameServerLoginTask gameServerLoginTask = TaskManager.CreateTask<GameServerLoginTask>();
        gameServerLoginTask.Execute();
        yield return new WaitUntil(() => { return gameServerLoginTask.State == TaskState.Success; });

        DebugTools.Log("GameServer Login Success");
        gameServerLoginTask.Stop();

        MessagingSystem.Instance.TriggerMessage(new TitleLabelChangeMessage(GameData.UITextRepository.Instance.GetText(1000012)));
        ProfileImageDownloadTask profileImageTask = TaskManager.CreateTask<ProfileImageDownloadTask>();
        profileImageTask.Execute();
        yield return new WaitUntil(() => { return profileImageTask.State == TaskState.Success; });

        DebugTools.Log("ProfileImage Load Success");
        profileImageTask.Stop();

        MessagingSystem.Instance.TriggerMessage(new TitleLabelChangeMessage(GameData.UITextRepository.Instance.GetText(1000013)));
        GameServerAuthGameInfoTask gameServerAuthGameTask = TaskManager.CreateTask<GameServerAuthGameInfoTask>();
        gameServerAuthGameTask.Execute();
        yield return new WaitUntil(() => { return gameServerAuthGameTask.State == TaskState.Success; });

        DebugTools.Log("GameServer Sync Gameplay Info Success");
        gameServerAuthGameTask.Stop();

        MessagingSystem.Instance.TriggerMessage(new TitleLabelChangeMessage(GameData.UITextRepository.Instance.GetText(1000014)));
        LoadMissionTask loadMissionInProgressTask = TaskManager.CreateTask<LoadMissionTask>();
        loadMissionInProgressTask.Execute();
        yield return new WaitUntil(() => { return loadMissionInProgressTask.State == TaskState.Success; });

        DebugTools.Log("Load Mission List which in Progress Success");
        loadMissionInProgressTask.Stop();

        MessagingSystem.Instance.TriggerMessage(new TitleLabelChangeMessage(GameData.UITextRepository.Instance.GetText(1000015)));
        GameServerAuthLeagueInfoTask gameServerAuthLeagueInfoTask = TaskManager.CreateTask<GameServerAuthLeagueInfoTask>();
        gameServerAuthLeagueInfoTask.Execute();
        yield return new WaitUntil(() => { return gameServerAuthLeagueInfoTask.State == TaskState.Success; });

        DebugTools.Log("Load League Success");
        gameServerAuthLeagueInfoTask.Stop();

        MessagingSystem.Instance.TriggerMessage(new TitleLabelChangeMessage(GameData.UITextRepository.Instance.GetText(1000016)));
        RaidListTask raidListTask = TaskManager.CreateTask<RaidListTask>();
        raidListTask.Execute();
        yield return new WaitUntil(() => { return raidListTask.State == TaskState.Success; });

        DebugTools.Log("Load Raid List Success");
        raidListTask.Stop();

        // The sync task sends no status text, so the label keeps the raid-list text until the
        // final message.
        GameServerAuthSyncTask gameServerAuthSyncTask = TaskManager.CreateTask<GameServerAuthSyncTask>();
        gameServerAuthSyncTask.Execute();
        yield return new WaitUntil(() => { return gameServerAuthSyncTask.State == TaskState.Success; });

        DebugTools.Log("Auth Sync Success");
        gameServerAuthSyncTask.Stop();

        MessagingSystem.Instance.TriggerMessage(new TitleLabelChangeMessage(GameData.UITextRepository.Instance.GetText(1000018)));

        CompleteLogin();
        yield return null;
    }

    /// <summary>
    /// Starts notifications and game logic. When the Show_Cafe constant is positive (0 is passed as
    /// the fallback), the shared IGLink instance, if present, runs its home view. It then records a
    /// login event with the player's rank and loads SceneMain.
    /// </summary>
    void CompleteLogin()
    {
        NotificationManager.Instance.StartManager();

        GameLogic.Instance.Initialize();

        var showCafe = GameConstantSQLiteRepository.Instance.GetInt("Show_Cafe", 0);
        if (showCafe > 0)
        {
            IGLink gLink = GLink.sharedInstance();
            if (gLink != null)
            {
                gLink.executeHome();
                gLink.setShowWidgetWhenUnloadSDK(false);
            }
        }

        TapjoyManager.TrackScenarioEvent(TapjoyManager.CustomEventScenarioCategory.Login, GamePlayer.Instance.PlayerRank.ToString(), TapjoyManager.GetCommonInfoString(false));

        SceneManager.Instance.ChangeScene("SceneMain", true);
    }

    public void OnLoginStateChanged(string strMessage)
    {
        // Public so it can also be called directly. It simply replaces the label text.
        LoadingProgressText.text = strMessage;
    }

}
