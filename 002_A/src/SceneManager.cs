/*
 * Runs as a single scene-level component that drives scene changes, a stack of registered panels,
 * and the popups and cutscenes placed under the current scene's UI root. Reward batches pass
 * through parallel queues and are shown one at a time: a skin, hero or strategy-card cutscene
 * first, then a general item popup, with OnReceivedObjCutsceneFinished advancing each step. Update
 * watches the server clock for day and week rollover, promotes a delayed "invisible" network wait
 * to a visible loading panel, and polls the reward queue. Scene changes clear the panel stack,
 * record the previous scene name, release pooled scene objects and drop the UI root, so
 * SetCurrentSceneUIRoot must be called again before popups can be found or created.
 */
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Prime31.TransitionKit;
using Assets.GameClient.Script.Base;
using Assets.GameClient.Script.Data;
using VALMEBEX.Core.Diagnostics;

public class SceneManager : SingletonAsComponent<SceneManager>
{
    /// <summary>
    /// Returns the _Instance field inherited from SingletonAsComponent, so all other classes reach
    /// this manager through SceneManager.Instance.
    /// </summary>
    public static SceneManager Instance
    {
        get { return _Instance; }
    }

    EnchantCutscene enchant;
    AccountCreateCutscene accountCutscene;
    /// <summary>
    /// ReceivedObjectList holds the whole reward batch being processed. ObjectListToShow starts as
    /// a copy of it, and skin, hero and strategy-card entries are removed from the copy as their
    /// cutscenes start. While either field is non-null, HandleReceivedObjectCutscene will not
    /// dequeue another batch.
    /// </summary>
    List<CommonObjectInfo> ReceivedObjectList;
    List<CommonObjectInfo> ObjectListToShow;
    int ReceivedObjectMessageId;
    string ReceivedMessageArg = string.Empty;
    /// <summary>
    /// These four queues run in parallel, one entry per reward batch. ShowReceivedObjectsCutscenes
    /// enqueues into all four together and HandleReceivedObjectCutscene dequeues from all four
    /// together, so the nth entries always belong to the same batch. Only
    /// ReceivedObjectListQueue.Count is checked before dequeuing, so any change must add or remove
    /// entries in all four queues at once.
    /// </summary>
    Queue<List<CommonObjectInfo>> ReceivedObjectListQueue = new Queue<List<CommonObjectInfo>>();
    Queue<string> ReceivedStringStringQueue = new Queue<string>();
    Queue<int> ReceivedMessageIdQueue = new Queue<int>();
    Queue<bool> SkipGetItemCutsceneQueue = new Queue<bool>();
    bool SkipGetItemCutscene;
    /// <summary>
    /// Every popup lookup and spawn below goes through this transform. A scene sets it through
    /// SetCurrentSceneUIRoot, and ReleaseResources sets it back to null on every scene change.
    /// </summary>
    Transform currentUIRoot = null;
    /// <summary>
    /// These popup references are created lazily by the matching properties below. They are spawned
    /// from the pool with the Scene lifecycle and handed back by ReleasePopup when the scene
    /// changes.
    /// </summary>
    ItemEquipPopup itemEquipPopup;             // 장비 장착
    EnchantPopupUI enchantPopup;
    TeamManagePanelPopup teamManagePanel;      // 팀매니지먼트 창
    SceneCommonCardInfoPopup strategyCardInfoPopup;


    void Awake()
    {
        // Names start empty, not null, because Contains and comparisons on them run later without
        // null checks (the first use of Instance may come before Start).
        if (string.IsNullOrEmpty(CurrentSceneName))
        {
            CurrentSceneName = string.Empty;
        }
        if (string.IsNullOrEmpty(PreviousSceneName))
        {
            PreviousSceneName = string.Empty;
        }

        // The subscription lasts for this component's lifetime and is detached in OnDestroy. A
        // tournament schedule message can therefore move the player to the tournament scene from
        // whichever scene is active.
        MessagingSystem.Instance.AttachListener(typeof(TournamentScheduleMessage), HandleScheduleMessage);
    }

    void OnDestroy()
    {
        // SceneManager의 파괴는 Application  Quit 때 이루어지지만 게임종료시 MessagingSystem은 이미 파괴 완료되었으므로 예외처리함
        if (MessagingSystem.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(TournamentScheduleMessage), HandleScheduleMessage);
        }
    }

    void Start()
    {
        // Configures the HTML text engine once, when this component starts: it registers the NGUI
        // rendering device and sets "OnSceneChatLink" as LinkFunctionName.
        HTMLEngine.HtEngine.RegisterDevice(new HTMLEngine.NGUI.NGUIDevice());
        HTMLEngine.HtEngine.LinkFunctionName = "OnSceneChatLink";
    }

    // Starts on the game's time zone, the clock of GamePlayer.serverTime that it is compared with.
    DateTime lastTime = DateTime.Now.ToUniversalTime().AddHours(GlobalConstants.TimeZoneOffsetHour).AddMinutes(GlobalConstants.TimeZoneOffsetMin);

    void Update()
    {
        // Day tracking runs only while logged in. While logged out, lastTime keeps its old value,
        // so SyncLastTimeOnSyncComplete is there to re-align it with the server clock before the
        // comparison resumes.
        if (CommunicationManager.Instance.IsLogin)
        {
            DateTime serverTime = GamePlayer.Instance.serverTime;

            // Only the day-of-month is compared. For example, lastTime at 23:59 on the 14th and
            // serverTime at 00:00 on the 15th give 14 != 15, so OnDayChanged fires once, and
            // lastTime is then set to the 15th so the next frame does not fire again.
            if (serverTime.Day != lastTime.Day)
            {
                OnDayChanged();
                // A week change is raised only together with a day change, and only when the new
                // server day is a Monday.
                if (serverTime.DayOfWeek == DayOfWeek.Monday)
                {
                    OnWeekChanged();
                }
            }

            lastTime = serverTime;
        }

        // A value of 0 means no invisible wait is pending. Once a wait started with
        // ShowNetLoading(true, true) has lasted a second, the visible panel is shown. For example,
        // a wait started at Time.time 10.2 shows the panel on the first frame at 11.2 or later.
        // ShowNetLoading(true) resets the start time to 0, so this fires once per wait.
        if (invisibleLoadingPopupStartTime > 0f && Time.time - invisibleLoadingPopupStartTime >= 1f)
        {
            ShowNetLoading(true);
        }

        // Polling every frame lets a queued reward batch start as soon as the cutscene or postbox
        // animation that is blocking it closes, even though nothing calls back when they close.
        HandleReceivedObjectCutscene();
    }

    void OnApplicationPause(bool paused)
    {
        // On resume only: the cash ticket list is requested when logged in and no in-app purchase
        // is in progress. The chat reconnect runs whether or not the player is logged in.
        if (paused == false)
        {
            if (CommunicationManager.Instance.IsLogin && IAPManager.Instance.InProcess == false)
            {
                SendManager.SendCash_TicketList();
            }

            IrcChatManager.Instance.Reconnect();
        }
    }

    bool HandleScheduleMessage(BaseMessage msg)
    {
        // The move happens only from the main scene, "SceneLeagueNew", or any scene whose name
        // contains "SceneBattle". In every other scene the message is ignored, and true is
        // returned in all cases.
        if (CurrentSceneName == SceneType.SceneMain.ToString() ||
            CurrentSceneName == "SceneLeagueNew" ||
            CurrentSceneName.Contains("SceneBattle"))
        {
            // SceneTournment로 바로 이동
            ChangeScene(SceneType.SceneTournament.ToString());
        }

        return true;
    }

    /// <summary>
    /// Returns the component's GameObject to the prefab pool. A null component is skipped.
    /// </summary>
    void ReleaseComponent<T>(T comp) where T : Component
    {
        if (comp != null)
        {
            PrefabPoolingSingletonComponent.Instance.Despawn(comp.gameObject);
        }

        comp = null;
    }

    /// <summary>
    /// Lazily spawns the enchant cutscene from the pool with the Scene lifecycle and caches it.
    /// After a scene change, ReleaseCutscene hands the cached object back, and the IsComponentNull
    /// check here decides whether a new one is spawned on the next access.
    /// </summary>
    EnchantCutscene EnchantCutscene
    {
        get
        {
            if (GameObjectService.IsComponentNull(enchant))
            {
                GameObject prefab = ResourceWrapper.Load<GameObject>("Prefab/Enchanter/EnchantCutsceneRoot");
                GameObject go = PrefabPoolingSingletonComponent.Instance.Spawn(prefab, GameObjectLifecycle.Scene);
                if (go != null)
                {
                    enchant = go.GetComponent<EnchantCutscene>();
                }
            }
            return enchant;
        }
    }

    /// <summary>
    /// The cutscene object is switched on before the data is passed, so ShowEnchantCutscene runs on
    /// an active object.
    /// </summary>
    public void ShowEnchantCutscene(int itemIndex, int prevEnchantCount, int prevEnchantXP, List<int> enchantMaterialIds, int resultTypeId, int limitBreak)
    {
        if (EnchantCutscene.isActiveAndEnabled == false)
        {
            EnchantCutscene.gameObject.SetActive(true);
        }
        EnchantCutscene.ShowEnchantCutscene(itemIndex, prevEnchantCount, prevEnchantXP, enchantMaterialIds, resultTypeId, limitBreak);
    }

    /// <summary>
    /// Each call creates a new instance with Instantiate instead of the pool. This manager does not
    /// keep the instance, so neither ReleaseCutscene nor the pool's scene release touches it. The
    /// same pattern is used for the skin, hero, grade-up and prologue cutscenes below.
    /// </summary>
    public void ShowElevationCutscene(int baseItemId, int resultItemId)
    {
        ElevationCutscene elevationCutscene = null;
        if (elevationCutscene == null)
        {
            GameObject prefab = ResourceWrapper.Load<GameObject>("Prefab/tran_item/TranCutsceneRoot");
            GameObject go = GameObject.Instantiate(prefab);
            elevationCutscene = go.GetComponent<ElevationCutscene>();
        }
        if (elevationCutscene != null)
        {
            elevationCutscene.gameObject.SetActive(true);
            elevationCutscene.Init(baseItemId, resultItemId);
        }
    }

    public void ShowGetSkinCutscene(int skinId)
    {
        GetSkinCutscene getSkinCutscene = null;
        if (getSkinCutscene == null)
        {
            GameObject prefab = ResourceWrapper.Load<GameObject>("Prefab/Get_Skin/Get_Skin");
            GameObject go = GameObject.Instantiate(prefab);
            getSkinCutscene = go.GetComponent<GetSkinCutscene>();
        }
        if (getSkinCutscene != null)
        {
            getSkinCutscene.gameObject.SetActive(true);
            getSkinCutscene.Init(skinId);
        }
    }

    public void ShowGetHeroCutscene(int heroId)
    {
        GetHeroCutscene getHeroCutScene = null;
        if (getHeroCutScene == null)
        {
            GameObject prefab = ResourceWrapper.Load<GameObject>("Prefab/get_character/GetCutsceneRoot");
            GameObject go = GameObject.Instantiate(prefab);
            getHeroCutScene = go.GetComponent<GetHeroCutscene>();
        }
        if (getHeroCutScene != null)
        {
            getHeroCutScene.gameObject.SetActive(true);
            getHeroCutScene.Init(heroId);
        }
    }

    /// <summary>
    /// Unlike the other cutscenes, Init is called before the object is activated, so the grade-up
    /// cutscene receives its hero index while still inactive.
    /// </summary>
    public void ShowHeroGradeUpCutscene(int heroIndex)
    {
        HeroGradeUpCutscene heroGradeUp = null;
        if (heroGradeUp == null)
        {
            GameObject prefab = ResourceWrapper.Load("Prefab/tran_character/TranCutsceneRoot") as GameObject;
            GameObject go = Instantiate(prefab) as GameObject;
            heroGradeUp = go.GetComponent<HeroGradeUpCutscene>();
        }

        if (heroGradeUp != null)
        {
            heroGradeUp.Init(heroIndex);
            heroGradeUp.gameObject.SetActive(true);
        }
    }

    public void ShowPrologueCutscene()
    {
        PrologueCutscene prologue = null;
        if (prologue == null)
        {
            GameObject prefab = ResourceWrapper.Load<GameObject>("Prefab/Prologue/PrologueCutsceneRoot");
            GameObject go = GameObject.Instantiate(prefab);
            prologue = go.GetComponent<PrologueCutscene>();
        }
        if (prologue != null)
        {
            prologue.gameObject.SetActive(true);
            prologue.Init();
        }
    }

    /// <summary>
    /// Lazily spawns and caches the account-creation cutscene from the pool, the same way the
    /// EnchantCutscene property does.
    /// </summary>
    AccountCreateCutscene AccountCutscene
    {
        get
        {
            if (GameObjectService.IsComponentNull(accountCutscene))
            {
                GameObject prefab = ResourceWrapper.Load<GameObject>("Prefab/AccountCreate/AccountCreateRoot");
                GameObject go = PrefabPoolingSingletonComponent.Instance.Spawn(prefab, GameObjectLifecycle.Scene);
                if (go != null)
                {
                    accountCutscene = go.GetComponent<AccountCreateCutscene>();
                }
            }
            return accountCutscene;
        }
    }

    public void ShowAccountCreateCutscene()
    {
        if (AccountCutscene.isActiveAndEnabled == false)
        {
            AccountCutscene.gameObject.SetActive(true);
        }
        AccountCutscene.Init();
    }

    /// <summary>
    /// Only the two pooled, cached cutscenes are handed back here; the instantiated cutscenes are
    /// not tracked by this class.
    /// </summary>
    void ReleaseCutscene()
    {
        ReleaseComponent(accountCutscene);
        ReleaseComponent(enchant);
    }

    /// <summary>
    /// Adds one batch to the parallel queues and tries to start it right away. If another batch or
    /// a blocking cutscene is active, Update retries every frame. The list must not be null,
    /// because it is copied with new List&lt;CommonObjectInfo&gt;(list) when dequeued, and that
    /// constructor throws ArgumentNullException on null.
    /// </summary>
    public void ShowReceivedObjectsCutscenes(List<CommonObjectInfo> list, int messageboxId, string messageArg, bool bSkipGetItemCutscene = false)
    {
        ReceivedObjectListQueue.Enqueue(list);
        ReceivedMessageIdQueue.Enqueue(messageboxId);
        ReceivedStringStringQueue.Enqueue(messageArg);
        SkipGetItemCutsceneQueue.Enqueue(bSkipGetItemCutscene);

        HandleReceivedObjectCutscene();
    }

    /// <summary>
    /// Starts the next batch only when the queue is non-empty, no batch is in progress, and neither
    /// the postbox open animation nor the get-item popup is active. Both activity checks pass
    /// doNotInstantiate, so they never spawn the objects they look for. A missing object counts as
    /// not active.
    /// </summary>
    void HandleReceivedObjectCutscene()
    {
        if (ReceivedObjectListQueue.Count < 1)
        {
            return;
        }

        if (ReceivedObjectList != null)
        {
            //현재 처리 중인 컷씬이 있음
            return;
        }

        if (ObjectListToShow != null)
        {
            //얻은 보상이 있고 컷씬이 남아있음
            return;
        }

        if (IsPostboxOpenCutscenActive())
        {
            //우편함 오픈 컷씬이 처리중
            return;
        }

        if (IsGetItemCutsceneActive())
        {
            //아이템 얻기 UI가 연출중
            return;
        }

        // Dequeuing from all four queues in the same order keeps each list paired with its message
        // id, argument and skip flag.
        ReceivedObjectList = ReceivedObjectListQueue.Dequeue();
        ObjectListToShow = new List<CommonObjectInfo>(ReceivedObjectList);
        ReceivedObjectMessageId = ReceivedMessageIdQueue.Dequeue();
        ReceivedMessageArg = ReceivedStringStringQueue.Dequeue();
        SkipGetItemCutscene = SkipGetItemCutsceneQueue.Dequeue();

        // The batch is started through OnReceivedObjCutsceneFinished, so the first cutscene is
        // chosen by the same path that picks each later one.
        OnReceivedObjCutsceneFinished();
    }
    /// <summary>
    /// 겟아이템 창이 활성화 중인지 검사
    /// </summary>
    /// <returns></returns>
    private bool IsGetItemCutsceneActive()
    {
        GameObject getItemCutscene;
        // If the popup has never been spawned under the current root, this returns false without
        // loading the prefab.
        if (TryGetUIUnderUIRoot("Prefab/Get_Item", "GetItemCutscene", out getItemCutscene, true))
        {
            // GetItemCutscene가 활성화 중이면 true 반환
            return getItemCutscene.activeInHierarchy;
        }

        return false;
    }
    /// <summary>
    /// 우편함 열기 연출 컷씬이 연출중인지 검사
    /// </summary>
    /// <returns></returns>
    private bool IsPostboxOpenCutscenActive()
    {
        GameObject postBox;
        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/ScenePostbox", "Postbox_UI_Open", out postBox, true))
        {
            return postBox.activeInHierarchy;
        }

        return false;
    }

    /// <summary>
    /// Advances the current batch by one step. With no batch it only finishes up: it advances a
    /// tutorial step that waits for reward cutscenes and shows any completed-quest popup. Example:
    /// a batch of [skin S, hero H, gold] shows S first, leaving [H, gold]. The next call shows H,
    /// leaving [gold]. The third call finds no skin, hero or card, so it opens the item popup with
    /// the full batch and clears both fields. A later call then takes the no-batch path.
    /// </summary>
    public void OnReceivedObjCutsceneFinished()
    {
        if (ObjectListToShow == null && ReceivedObjectList == null)
        {
            if (TutorialManager.Instance.GetCurrentStep() != null && TutorialManager.Instance.GetCurrentStep().type == TutorialStepType.wait_reward_cutscene)
            {
                TutorialManager.Instance.AdvanceStep(false);
            }

            GamePlayer.Instance.MissionComponent.CheckAndShowQuestCompletePopup();

            return;
        }

        // Closes the batch when only the working copy is gone: it runs the same tutorial and quest
        // follow-up as above and clears both fields, so the next batch can be dequeued.
        if (ObjectListToShow == null)
        {
            if (TutorialManager.Instance.GetCurrentStep() != null && TutorialManager.Instance.GetCurrentStep().type == TutorialStepType.wait_reward_cutscene)
            {
                TutorialManager.Instance.AdvanceStep(false);
            }

            GamePlayer.Instance.MissionComponent.CheckAndShowQuestCompletePopup();

            ObjectListToShow = null;
            ReceivedObjectList = null;
            return;
        }


        ShowCutsceneFromList(ObjectListToShow);
    }

    /// <summary>
    /// Shows at most one thing per call, in a fixed priority: a skin cutscene, then a hero
    /// cutscene, then a strategy-card cutscene, then the general item popup. The item popup
    /// receives the whole ReceivedObjectList, not the remaining copy, so an item already shown as a
    /// cutscene is also listed there. Both fields are cleared after the popup is requested, or
    /// right away when the skip flag is set. From then on, IsGetItemCutsceneActive is what holds
    /// back the next batch.
    /// </summary>
    void ShowCutsceneFromList(List<CommonObjectInfo> itemList)
    {
        if (!TryShowGetSkinCutscene(itemList))
        {
            if (!TryShowGetHeroCutscene(itemList))
            {
                if (!TryShowGetStrategyCardCutscene(itemList))
                {
                    if (SkipGetItemCutscene == false)
                    {
                        // The callback runs only if the popup is found or spawned under the
                        // current root and carries a GetItemCutscene component. It fills the popup
                        // before activating it.
                        ShowPopup<GetItemCutscene>(PopupType.GetItemCutscene, popup =>
                    {
                        if (popup != null)
                        {
                            popup.ShowGetItemCutscene(ReceivedObjectMessageId, ReceivedMessageArg, ReceivedObjectList);
                            popup.gameObject.SetActive(true);
                        }
                    });
                    }

                    ObjectListToShow = null;
                    ReceivedObjectList = null;
                }
            }
        }
    }

    /// <summary>
    /// The itemList argument is used only for the empty check. The search and the removal act on
    /// ObjectListToShow, taking the first entry whose Container is 6. Removing it before returning
    /// means the next step moves on to the next entry.
    /// </summary>
    private bool TryShowGetSkinCutscene(List<CommonObjectInfo> itemList)
    {
        if (itemList == null || itemList.Count < 1)
        {
            return false;
        }

        CommonObjectInfo obj = ObjectListToShow.Find(x => x.Container == 6);

        if (CommonObjectInfo.IsValid(obj))
        {
            ShowGetSkinCutscene(obj.ObjectId);
            ObjectListToShow.Remove(obj);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same as the skin step, but for the first entry whose Container is 1, which is shown with the
    /// hero cutscene.
    /// </summary>
    private bool TryShowGetHeroCutscene(List<CommonObjectInfo> itemList)
    {
        if (itemList == null || itemList.Count < 1)
        {
            return false;
        }

        CommonObjectInfo obj = ObjectListToShow.Find(x => x.Container == 1);

        if (CommonObjectInfo.IsValid(obj))
        {
            ShowGetHeroCutscene(obj.ObjectId);
            ObjectListToShow.Remove(obj);
            return true;
        }

        return false;
    }

    private bool TryShowGetStrategyCardCutscene(List<CommonObjectInfo> itemList)
    {
        // There is no empty check here. On an empty list, Find returns the default value, and
        // CommonObjectInfo.IsValid decides the outcome. The popup callback runs synchronously
        // inside ShowPopup, so obj is removed only after the cutscene has been given its id.
        CommonObjectInfo obj = ObjectListToShow.Find(x => x.Container == 5);

        if (CommonObjectInfo.IsValid(obj))
        {
            ShowPopup<GetStrategyCardCutscene>(PopupType.GetStrategyCardCutscene, cutscene =>
            {
                if (cutscene != null)
                {
                    cutscene.ShowGetStrategyCardCutscene(obj.ObjectId);
                    cutscene.gameObject.SetActive(true);
                }
            });

            ObjectListToShow.Remove(obj);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Aligns lastTime with the current server time, so the next Update does not report a day
    /// change caused by an old value. For example, a session last ticked on the 14th that syncs on
    /// the 15th moves on without calling OnDayChanged.
    /// </summary>
    public void SyncLastTimeOnSyncComplete()
    {
        lastTime = GamePlayer.Instance.serverTime;
    }

    void OnDayChanged()
    {
        GamePlayer.Instance.OnDayChanged();
    }

    void OnWeekChanged()
    {
        GamePlayer.Instance.OnWeekChanged();
    }

    /// <summary>
    /// Treats panelList as a stack whose last element is the top. It returns null when the list is
    /// empty.
    /// </summary>
    public PanelBase TopPanel
    {
        get { return (panelList.Count > 0) ? panelList[panelList.Count - 1] : null; }
    }
    PanelBase PreviousPanel
    {
        get { return (panelList.Count >= 2) ? panelList[panelList.Count - 2] : null; }
    }
    /// <summary>
    /// Holds registered panels from oldest to newest. ChangeScene and ChangeSceneAfterDelay clear
    /// it without hiding anything, while ClearAllPanel hides each panel first.
    /// </summary>
    List<PanelBase> panelList = new List<PanelBase>();

    /// <summary>
    /// Registering the panel that is already on top does nothing, but a panel deeper in the stack
    /// can be added a second time. When a full-screen panel is pushed, the panel now just beneath
    /// it is deactivated. Example: [A] + full-screen B gives [A, B] with A hidden.
    /// </summary>
    public void RegisterPanel(PanelBase panel)
    {
        if (panel != TopPanel)
        {
            panelList.Add(panel);
            if (PreviousPanel != null && panel.PanelType == PanelType.FullScreen)
            {
                PreviousPanel.gameObject.SetActive(false);
            }
            CommonUIManager.Instance.CloseTooltip();
        }
    }

    /// <summary>
    /// Only the top panel can be removed; calling this for any other panel does nothing. If the
    /// removed panel was full-screen, the newly exposed top is reactivated. Example: [A, B] with B
    /// full-screen gives [A] with A active again.
    /// </summary>
    public void UnregisterPanel(PanelBase panel)
    {
        if (panel == TopPanel)
        {
            panelList.Remove(panel);
            if (TopPanel != null && panel.PanelType == PanelType.FullScreen)
            {
                TopPanel.gameObject.SetActive(true);
            }
        }
    }

    public bool IsTopPanel(PanelBase panel)
    {
        // Panels are compared by TypeName with an ordinal comparison, so a different instance of
        // the same panel type also counts as top. The result is false when either side is null.
        return (TopPanel != null && panel != null) ? string.CompareOrdinal(TopPanel.TypeName, panel.TypeName) == 0 : false;
    }

    public bool HasPanel()
    {
        return panelList.Count > 0;
    }

    public void ClearAllPanel()
    {
        foreach (PanelBase panel in panelList)
        {
            panel.Hide();
        }
        panelList.Clear();
    }

    /// <summary>
    /// ChangeScene and ChangeSceneAfterDelay set this before loading starts, so while a scene is
    /// loading it already names the target scene.
    /// </summary>
    public string CurrentSceneName { get; set; }
    public string PreviousSceneName { get; set; }

    public bool IsCurrentSceneKindOfSceneBattle()
    {
        // This reads Unity's active scene instead of CurrentSceneName, so during a load the two
        // can disagree.
        var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        if (!string.IsNullOrEmpty(scene.name))
        {
            return scene.name.Contains("SceneBattle");
        }
        return false;
    }

    public void GoPrevScene()
    {
        // From a battle scene it returns to whatever scene was recorded before the battle; from
        // any other scene it always goes to the main scene.
        if (CurrentSceneName.Contains("SceneBattle"))
        {
            ChangeScene(PreviousSceneName);
        }
        else
        {
            ChangeScene(SceneType.SceneMain.ToString());
        }
    }

    public void RequestChangeSceneTournament()
    {
        // Only shows the loading state and sends the request. No scene change is started here.
        ShowNetLoading(true);
        SendManager.SendTournamentRivalGet();
    }

    public void ChangeSceneAfterDelay(string sceneName, float delay)
    {
        panelList.Clear();
        // PreviousSceneName is updated only when the target differs from the current scene and the
        // previous name is not already the current one. Example: current Main, previous Shop,
        // target SceneBattleX gives previous Main, current SceneBattleX. Repeating the same target
        // then leaves previous at Main.
        if (sceneName != CurrentSceneName && PreviousSceneName != CurrentSceneName)
        {
            PreviousSceneName = CurrentSceneName;
        }
        CurrentSceneName = sceneName;

        StartCoroutine(AsyncLoad(sceneName, delay));
    }

    IEnumerator AsyncLoad(string sceneName, float delay)
    {
        // The new scene loads in the background with activation held back. Resources are released
        // at once, and the switch happens only after the delay, so the old scene stays on screen
        // for that time.
        var async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
        async.allowSceneActivation = false;
        ReleaseResources();

        yield return new WaitForSeconds(delay);

        async.allowSceneActivation = true;
    }

    public void ChangeScene(string strSceneName, bool bForceLoadingTip = false)
    {
        panelList.Clear();
        // Records previous and current scene names by the same rule as ChangeSceneAfterDelay.
        if (strSceneName != CurrentSceneName && PreviousSceneName != CurrentSceneName)
        {
            PreviousSceneName = CurrentSceneName;
        }
        CurrentSceneName = strSceneName;

        // 프롤로그 레이드 전투씬은 로딩 씬을 생략하고 로드한다.
        if (strSceneName.Contains("SceneBattlePrologueRaid"))
        {
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(CurrentSceneName);
        }
        else if (bForceLoadingTip || strSceneName.Contains("SceneBattle"))
        {
            DisableUIExceptCamera();
            FadeTransition fade = new FadeTransition()
            {
                fadeToColor = Color.black,
                IncrementDuration = 0.0f,
                DecrementDuration = 0.0f,
                SceneName = SceneType.SceneLoading.ToString()
            };

            TransitionKit.instance.StartTransition(fade);
            ReleaseResources();
        }
        else
        {
            // Leaving a battle scene also hides the current root's children that are not cameras
            // before the fade starts.
            if (PreviousSceneName.Contains("SceneBattle"))
            {
                DisableUIExceptCamera();
            }

            // Used as the fade's IncrementDuration in seconds; the fade back in is zero.
            const float FADE_OUT = 0.33f;
            StartCoroutine(TransitScene(strSceneName, FADE_OUT));
        }
    }

    /// <summary>
    /// Starts the fade toward the target scene and waits until the end of the frame before
    /// releasing resources, so the release runs after the transition has started.
    /// </summary>
    IEnumerator TransitScene(string sceneName, float fadeOut)
    {
        FadeTransition fade = new FadeTransition()
        {
            fadeToColor = Color.black,
            IncrementDuration = fadeOut,
            DecrementDuration = 0.0f,
            SceneName = sceneName
        };

        TransitionKit.instance.StartTransition(fade);

        yield return new WaitForEndOfFrame();

        ReleaseResources();
    }

    //씬 전환시 매니져 싱글톤 관련 멤버 인스턴스 처리
    void ReleaseResources()
    {
        ReleaseCutscene();
        ReleasePopup();

        CommonUIManager.Instance.ReleaseAll();   // 왼쪽 패널의 스테이지 창 내려 갈 때..
        SoundEffectManager.Instance.ReleaseAll();               // 배틀이 끝나고 소떼 씬으로 돌아갈 때 사운드가 깨지는 현상..
        GameLogic.Instance.ForceCloseTicker();                  // 메인로비에서 로딩중에 공지 Ticker가 보이는 현상.
        UIDrawCall.ReleaseInactive();                           // UI 리소스를 해제한다.
        PrefabPoolingSingletonComponent.Instance.ReleaseAll(GameObjectLifecycle.Scene);     // 씬 전환시 프리팹을 프리팹풀링에서 해재해줌.
        SetCurrentSceneUIRoot(null);                            // 씬 전환시 스데틱으로 갖고 있는 현재의 uiroot 위치 지정을 해제해줌.
        AtlasManager.Instance.UnregisterAtlases("ItemUI");   //SceneInventory 를 벗어날 때 ItemUI atlas를 제거
        AtlasManager.Instance.UnregisterAtlases("BattleUI");

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// A coroutine version of the final unload step that waits until Resources.UnloadUnusedAssets
    /// reports it is done.
    /// </summary>
    IEnumerator UnloadAll()
    {
        var instance = Resources.UnloadUnusedAssets();
        yield return new WaitUntil(() => instance.isDone);
    }

    /// <summary>
    /// Holds actions queued before a scene change to run when the next scene starts. Null entries
    /// are allowed, since the parameter defaults to null, and are skipped when run.
    /// </summary>
    List<System.Action> ActionToExecuteInNextSceneStartList = new List<System.Action>();
    public void RegisterNextSceneOpenAction(System.Action action = null)
    {
        ActionToExecuteInNextSceneStartList.Add(action);
    }

    public void ExecuteActionRegisteredInPreviousScene()
    {
        // Runs actions in the order they were registered and then clears the list, so each action
        // runs once.
        foreach (System.Action action in ActionToExecuteInNextSceneStartList)
        {
            if (action != null)
            {
                action.Invoke();
            }
        }

        ActionToExecuteInNextSceneStartList.Clear();
    }

    #region Change Scene Helper

    public void ChangeToRaidSceneWithInfoReq(int raidNo)
    {
        // The target raid id is stored and the info request is sent before the scene change
        // starts.
        GamePlayer.Instance.RaidComponent.TargetRaidId = raidNo;
        SendManager.SendRaidInfo(raidNo);
        Instance.ChangeScene(SceneType.SceneRaid.ToString());
    }

    #endregion

    #region Popup TextCSV Id로 메시지 창 띄우기

    // Yes/No 버튼을 띄우고 List<CommonItemObject>를 아이템 그리드에 표시해준다.
    // caller must set currentUIRoot before calling
    public void ShowOkCancelPopup(string title, string message, EventDelegate okFunc = null, string okText = "", EventDelegate cancelFunc = null, string cancelText = "", List<CommonItemObject> ItemList = null, bool showCloseButton = false, CurrencyType currencyType = CurrencyType.CURRENCY_NONE, int currencyAmount = 0,
        Dictionary<CurrencyType, int> currencyDict = null, bool forceCreateNew = false)
    {
        // The ok and cancel callbacks go into their own slots of ShowMessageBox, and the confirm
        // slot stays empty, so the box is built as an OK/Cancel box.
        ShowMessageBox(MessageBoxType.eType_OkCancel, title, message, null, string.Empty, okFunc, okText, cancelFunc, cancelText, ItemList,
            currencyType, currencyAmount, currencyDict, showCloseButton, forceCreateNew);
    }

    public void ShowOkCancelPopup(int TextCSVId, EventDelegate okFunc = null, EventDelegate cancelFunc = null, List<CommonItemObject> ItemList = null, CurrencyType currencyType = CurrencyType.CURRENCY_NONE, int currencyAmount = 0,
        Dictionary<CurrencyType, int> currencyDict = null, bool showCloseButton = false, bool forceCreateNew = false)
    {
        // If the CSV id is missing, the title and contents fall back to error text that includes
        // the id. Empty or missing Ok and Cancel labels become empty strings.
        MessageBoxCSV csv = GameData.MessageBoxRepository.Instance.Find(TextCSVId);
        // caller must set currentUIRoot before calling
        ShowOkCancelPopup(csv == null ? "메시지창 오류" : csv.Title,
            csv == null ? "MessageBoxId를 찾는데 실패했습니다 : " + TextCSVId : csv.Contents,
            okFunc,
            csv == null || string.IsNullOrEmpty(csv.Ok) ? string.Empty : csv.Ok,
            cancelFunc,
            csv == null || string.IsNullOrEmpty(csv.Cancel) ? string.Empty : csv.Cancel,
            ItemList, showCloseButton, currencyType, currencyAmount, currencyDict, forceCreateNew);
    }

    public void ShowOkCancelPopup(int TextCSVId, string arg1, string arg2, EventDelegate okFunc = null, EventDelegate cancelFunc = null, List<CommonItemObject> ItemList = null, CurrencyType currencyType = CurrencyType.CURRENCY_NONE, int currencyAmount = 0,
        Dictionary<CurrencyType, int> currencyDict = null)
    {
        MessageBoxCSV csv = GameData.MessageBoxRepository.Instance.Find(TextCSVId);

        // Formatting depends on which arguments are non-empty. Both set fills two placeholders;
        // only arg1 set fills one. Only arg2, or neither, leaves Contents unformatted. Example:
        // Contents "{0} x{1}" with ("Gold", "3") gives "Gold x3", while ("", "3") leaves "{0}
        // x{1}" as is.
        string message = string.Empty;
        if (csv != null)
        {
            if (!string.IsNullOrEmpty(arg1) && !string.IsNullOrEmpty(arg2))
            {
                message = string.Format(csv.Contents, arg1, arg2);
            }
            else if (!string.IsNullOrEmpty(arg1) && string.IsNullOrEmpty(arg2))
            {
                message = string.Format(csv.Contents, arg1);
            }
            else
            {
                message = csv.Contents;
            }
        }
        else
        {
            message = "MessageBoxId를 찾는데 실패했습니다 : " + TextCSVId;
        }


        // caller must set currentUIRoot before calling
        ShowOkCancelPopup(csv == null ? "메시지창 오류" : csv.Title,
            message,
            okFunc,
            csv == null || string.IsNullOrEmpty(csv.Ok) ? string.Empty : csv.Ok,
            cancelFunc,
            csv == null || string.IsNullOrEmpty(csv.Cancel) ? string.Empty : csv.Cancel,
            ItemList, false, currencyType, currencyAmount, currencyDict);
    }

    /// <summary>
    /// A confirm-only box: only the confirm callback and label are set, and the ok and cancel slots
    /// are empty.
    /// </summary>
    public void ShowConfirmPopup(string title, string message, EventDelegate confirmFunc = null, string confirmText = "", List<CommonItemObject> ItemList = null, CurrencyType currencyType = CurrencyType.CURRENCY_NONE, int currencyAmount = 0,
        Dictionary<CurrencyType, int> currencyDict = null, bool showCloseButton = false, bool forceCreateNew = false)
    {
        ShowMessageBox(MessageBoxType.eType_ConfirmOnly, title, message, confirmFunc, confirmText, null, string.Empty, null, string.Empty, ItemList, currencyType, currencyAmount,
            currencyDict, showCloseButton, forceCreateNew);
    }

    public void ShowConfirmPopup(int TextCSVId, string arg1 = "", string arg2 = "", EventDelegate confirmFunc = null, List<CommonItemObject> ItemList = null, CurrencyType currencyType = CurrencyType.CURRENCY_NONE,
        int currencyAmount = 0, Dictionary<CurrencyType, int> currencyDict = null)
    {
        // Uses the same argument rules as the OK/Cancel overload, but a missing CSV id gives an
        // empty title. The defaults let a call such as ShowConfirmPopup(15000) show the stored
        // text as it is.
        MessageBoxCSV csv = GameData.MessageBoxRepository.Instance.Find(TextCSVId);
        string message = string.Empty;
        if (csv != null)
        {
            if (!string.IsNullOrEmpty(arg1) && !string.IsNullOrEmpty(arg2))
            {
                message = string.Format(csv.Contents, arg1, arg2);
            }
            else if (!string.IsNullOrEmpty(arg1) && string.IsNullOrEmpty(arg2))
            {
                message = string.Format(csv.Contents, arg1);
            }
            else
            {
                message = csv.Contents;
            }
        }
        else
        {
            message = "MessageBoxId를 찾는데 실패했습니다 : " + TextCSVId;
        }

        ShowConfirmPopup(csv == null ? string.Empty : csv.Title, message,
            confirmFunc,
            csv == null || string.IsNullOrEmpty(csv.Ok) ? string.Empty : csv.Ok,
            ItemList, currencyType, currencyAmount, currencyDict);
    }

    /// <summary>
    /// Normally reuses the single MsgPopupPanel under the current root, spawning it if absent, and
    /// overwrites all its fields. An already open box is therefore replaced in place. With
    /// forceCreateNew, a fresh copy is added with NGUITools.AddChild outside the pool, so several
    /// boxes can exist at once. That path needs currentUIRoot to be set.
    /// </summary>
    public void ShowMessageBox(MessageBoxType eType, string title, string message, EventDelegate confirmFunc = null, string confirmText = "",
        EventDelegate okFunc = null, string okText = "", EventDelegate cancelFunc = null, string cancelText = "",
        List<CommonItemObject> ItemList = null, CurrencyType currencyType = CurrencyType.CURRENCY_NONE, int currencyAmount = 0,
        Dictionary<CurrencyType, int> currencyDict = null, bool showCloseButton = false, bool forceCreateNew = false)
    {
        GameObject popupShow = null;
        string prefabPath = "Prefab/UI/Scene/SceneCommon";
        string prefabName = "MsgPopupPanel";

        if (forceCreateNew == true)
        {
            GameObject prefab = ResourceWrapper.Load(string.Format("{0}/{1}", prefabPath, prefabName)) as GameObject;

            if (prefab != null)
            {
                popupShow = NGUITools.AddChild(currentUIRoot.gameObject, prefab);
                popupShow.name = prefabName;
            }
        }
        else
        {
            TryGetUIUnderUIRoot(prefabPath, prefabName, out popupShow);
        }

        if (popupShow != null)
        {
            SceneCommonMsgPopup msgPopup = popupShow.GetComponent<SceneCommonMsgPopup>();
            msgPopup.title = title;
            // Turns the two-character sequence backslash-n stored in the text data into real line
            // breaks. For example, the stored text "A\nB" shows as two lines.
            msgPopup.message = message.Replace("\\n", "\n");
            msgPopup.errorCode = string.Empty;
            msgPopup.confirmBtnFunction = confirmFunc;
            msgPopup.okBtnFunction = okFunc;
            msgPopup.cancelBtnFunction = cancelFunc;
            msgPopup.confirmText = confirmText;
            msgPopup.okText = okText;
            msgPopup.cancelText = cancelText;
            msgPopup.boxType = eType;
            msgPopup.ItemList = ItemList;
            msgPopup.bShowCloseButton = showCloseButton;
            msgPopup.currencyType = currencyType;
            msgPopup.currencyAmount = currencyAmount;
            msgPopup.CurrencyDict = currencyDict;
            msgPopup.Show();
            // Show is called before SetupUI, after every field has been assigned.
            msgPopup.SetupUI();            
        }
    }
    #endregion
    #region Scene Ui Root Help

    // 씬이 불러질 때 마다 현재 UIRoot 트랜스폼를 저장하고, 그 UIRoot 아래에 팝업을 쉽게 생성할 수 있도록 해준다.
    public void SetCurrentSceneUIRoot(Transform tr)
    {
        currentUIRoot = tr;
    }

    public Transform GetCurrentSceneUIRoot()
    {
        return currentUIRoot;
    }

    public void SetActiveCurrentSceneUIRoot(bool active)
    {
        // Unity's implicit bool conversion makes this false both when no root is set and when the
        // root object has been destroyed.
        if (currentUIRoot)
        {
            currentUIRoot.gameObject.SetActive(active);
        }
    }

    void DisableUIExceptCamera()
    {
        if (currentUIRoot == null)
        {
            return;
        }

        // Only direct children of the root are checked. A child that has a Camera component stays
        // active, and every other child is switched off.
        int count = currentUIRoot.childCount;
        for (int i = 0; i < count; ++i)
        {
            Transform tr = currentUIRoot.GetChild(i);
            if (tr.GetComponent<Camera>() == null)
            {
                tr.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Looks for a direct child with the prefab's name. An existing child is returned even if it is
    /// inactive, so callers check activity themselves. Returns false when no root is set, when the
    /// child is missing and doNotInstantiate is set, or when the prefab cannot be loaded.
    /// </summary>
    public bool TryGetUIUnderUIRoot(string prefabPath, string prefabName, out GameObject instance, bool doNotInstantiate = false)
    {
        instance = null;
        if (currentUIRoot == null)
        {
            return false;
        }

        Transform tr = currentUIRoot.FindChild(prefabName);
        if (tr)
        {
            instance = tr.gameObject;
            return true;
        }

        if (doNotInstantiate)
        {
            return false;
        }

        GameObject prefab = ResourceWrapper.Load(string.Format("{0}/{1}", prefabPath, prefabName)) as GameObject;
        if (prefab == null)
        {
            return false;
        }

        instance = PrefabPoolingSingletonComponent.Instance.Spawn(prefab, GameObjectLifecycle.Scene);
        // The spawned copy is renamed to the prefab name so the FindChild lookup above finds it on
        // the next call instead of spawning another copy.
        instance.name = prefabName;
        if (instance != null)
        {
            GameObjectService.AddChildInstance(currentUIRoot.gameObject, instance);
        }
        return true;
    }

    // currentUIRoot 아래 팝업을 쉽게 띄우는 방법. 팝업 오픈시 코드에서 필요한 초기화나 셋팅을 옵션으로 받는다.
    public void TryGetUIUnderUIRoot(string prefabPath, string prefabName, System.Action<GameObject> action, bool doNotInstantiate = false)
    {
        GameObject popupObj;
        if (TryGetUIUnderUIRoot(prefabPath, prefabName, out popupObj, doNotInstantiate))
        {
            action.Invoke(popupObj);
        }
    }

    private List<CommonItemObject> ConvertObjectList(List<CommonObjectInfo> ObjectList)
    {
        // Both null and empty input give null instead of an empty list. Each entry copies only
        // Kind, ObjectId and Amount.
        if (ObjectList == null)
        {
            return null;
        }
        if (ObjectList.Count < 1)
        {
            return null;
        }

        List<CommonItemObject> ItemList = new List<CommonItemObject>();
        for (int i = 0; i < ObjectList.Count; ++i)
        {
            CommonItemObject ItemObj = new CommonItemObject();
            ItemObj.Kind = ObjectList[i].Kind;
            ItemObj.ObjectId = ObjectList[i].ObjectId;
            ItemObj.Amount = ObjectList[i].Amount;

            ItemList.Add(ItemObj);
        }
        return ItemList;
    }
    #endregion Scene Ui Root Help
    #region Exposed Popup Open Functions
    public void ShowTeamAnalysisPopup(MatchTypes matchType, int teamId, bool isMyTeamCurrent)
    {
        GameObject analysisPopup = null;
        string TeamAnalysisPopupName = string.Empty;

        // Tournament matches use their own prefab name, so they get a separate popup instance from
        // the other match types.
        if (matchType == MatchTypes.Tournament)
        {
            TeamAnalysisPopupName = "TeamAnalysisPopupTournament";
        }
        else
        {
            TeamAnalysisPopupName = "TeamAnalysisPopup";
        }

        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneCommon/TeamAnalysis", TeamAnalysisPopupName, out analysisPopup))
        {
            TeamAnalysisUI analysisUI = analysisPopup.GetComponent<TeamAnalysisUI>();
            if (analysisUI != null)
            {
                analysisUI.Init(matchType, teamId, isMyTeamCurrent);
                analysisUI.Show();
            }
        }
    }


    /// <summary>
    /// Spawned lazily and parented under the current scene UI root, so the root must be set before
    /// first use after each scene change.
    /// </summary>
    ItemEquipPopup ItemEquipPopup
    {
        get
        {
            if (GameObjectService.IsComponentNull(itemEquipPopup))
            {
                GameObject prefab = ResourceWrapper.Load<GameObject>("Prefab/UI/Scene/SceneCommon/ItemEquipPopup");
                GameObject go = PrefabPoolingSingletonComponent.Instance.Spawn(prefab, GameObjectLifecycle.Scene);
                if (go != null)
                {
                    GameObjectService.AddChildInstance(Instance.GetCurrentSceneUIRoot().gameObject, go);
                    itemEquipPopup = go.GetComponent<ItemEquipPopup>();
                }
            }

            return itemEquipPopup;
        }
    }

    public void ShowItemEquipPopup(int itemIndex, ItemSlot slot, int heroIndex)
    {
        // Init is called before Show for the equip popup, while the enchant and team-manage popups
        // call Show first.
        ItemEquipPopup.Init(slot, heroIndex);
        ItemEquipPopup.Show();
    }

    EnchantPopupUI EnchantPopup
    {
        get
        {
            if (GameObjectService.IsComponentNull(enchantPopup))
            {
                GameObject prefab = ResourceWrapper.Load<GameObject>("Prefab/UI/Scene/SceneCommon/EnchantPopup");
                GameObject go = PrefabPoolingSingletonComponent.Instance.Spawn(prefab, GameObjectLifecycle.Scene);
                if (go != null)
                {
                    GameObjectService.AddChildInstance(Instance.GetCurrentSceneUIRoot().gameObject, go);
                    enchantPopup = go.GetComponent<EnchantPopupUI>();
                }
            }

            return enchantPopup;
        }
    }

    TeamManagePanelPopup TeamManagePanel
    {
        get
        {
            if (GameObjectService.IsComponentNull(teamManagePanel))
            {
                GameObject prefab = ResourceWrapper.Load<GameObject>("Prefab/UI/Scene/SceneTeamManage/TeamManagePanelPopup");
                GameObject go = PrefabPoolingSingletonComponent.Instance.Spawn(prefab, GameObjectLifecycle.Scene);
                if (go != null)
                {
                    GameObjectService.AddChildInstance(Instance.GetCurrentSceneUIRoot().gameObject, go);
                    teamManagePanel = go.GetComponent<TeamManagePanelPopup>();
                }
            }

            return teamManagePanel;
        }
    }

    public void ShowTeamManagePopup(MatchTypes matchType, int tabIndex = 0)
    {
        // Show runs before Init here. The EnterTeamManagement placement is requested on every
        // call.
        TeamManagePanel.Show();
        TeamManagePanel.Init(matchType, tabIndex);
        TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.EnterTeamManagement);
    }

    public void ShowStrategyCardInfoBox(int cardId)
    {
        // The info component is found with GetComponentInChildren, so it may sit below the spawned
        // root. The null check covers a spawn that did not happen.
        CreateStrategyCardInfoPopup();
        if (GameObjectService.IsComponentNotNull(strategyCardInfoPopup))
        {
            strategyCardInfoPopup.Init(cardId);
        }
    }

    void CreateStrategyCardInfoPopup()
    {
        if (GameObjectService.IsComponentNull(strategyCardInfoPopup))
        {
            GameObject prefab = ResourceWrapper.Load<GameObject>("Prefab/UI/Scene/SceneCommonPanel/StrategyCardInfoPopup");
            GameObject go = PrefabPoolingSingletonComponent.Instance.Spawn(prefab, GameObjectLifecycle.Scene);
            if (go != null)
            {
                GameObjectService.AddChildInstance(Instance.GetCurrentSceneUIRoot().gameObject, go);
                strategyCardInfoPopup = go.GetComponentInChildren<SceneCommonCardInfoPopup>();
            }
        }
    }

    /// <summary>
    /// Hands back the four lazily created popups on a scene change, so the properties spawn new
    /// ones under the next scene's root.
    /// </summary>
    void ReleasePopup()
    {
        ReleaseComponent(enchantPopup);
        ReleaseComponent(itemEquipPopup);
        ReleaseComponent(teamManagePanel);
        ReleaseComponent(strategyCardInfoPopup);
    }

    public void ShowItemEnchantPopup(int itemIndex)
    {
        EnchantPopup.Show();
        EnchantPopup.Init(itemIndex, true);
    }

    public void ShowCombatAnalysisPVE(int stageId, Battle.MatchResult battleSummary)
    {
        GameObject obj = null;
        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneCombatAnalysis", "Panel_CombatAnalysisPVE", out obj))
        {
            SceneCombatAnalysisPVE sceneUI = obj.GetComponent<SceneCombatAnalysisPVE>();

            // The stage shown comes from GamePlayer.Instance.selectedStage.
            sceneUI.stageId = GamePlayer.Instance.selectedStage;
            sceneUI.battleSummary = battleSummary;

            sceneUI.Show();
        }
    }

    /// <summary>
    /// Stores the Time.time at which an invisible network wait began; 0 means none is pending.
    /// Update reads it to decide when to show the visible panel.
    /// </summary>
    float invisibleLoadingPopupStartTime = 0.0f;
    /// <summary>
    /// Showing blocks UI input for 2 seconds, and the block lifts on its own after that even if the
    /// panel is still up. The invisible mode only records the start time, and Update shows the
    /// panel one second later. Hiding cancels the block, clears the timer and deactivates the
    /// panel, spawning it first if it was never created.
    /// </summary>
    public void ShowNetLoading(bool bShow = true, bool invisible = false, string strLoadingText = "")
    {
        if (bShow)
        {
            BlockUIInteraction(2f);

            if (invisible)
            {
                invisibleLoadingPopupStartTime = Time.time;
            }
            else
            {
                invisibleLoadingPopupStartTime = 0.0f;

                GameObject loadingPopup;
                if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneCommon", "Panel_NetLoading", out loadingPopup))
                {
                    loadingPopup.SetActive(true);

                    // With no custom text, the retry label is cleared by passing a count of 0. A
                    // custom text replaces the label and hides the loading animation.
                    if (string.IsNullOrEmpty(strLoadingText))
                    {
                        SetLoadingPopupRetryCount(0);
                    }
                    else
                    {
                        SetLoadingPopupText(strLoadingText);
                    }
                }
            }
        }
        else
        {
            CancelBlockUIInteraction();

            invisibleLoadingPopupStartTime = 0.0f;

            GameObject loadingPopup;
            if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneCommon", "Panel_NetLoading", out loadingPopup))
            {
                loadingPopup.SetActive(false);
            }
        }
    }

    public bool IsNetLoadingActive()
    {
        GameObject loadingPopup;
        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneCommon", "Panel_NetLoading", out loadingPopup, true))
        {
            return loadingPopup.activeSelf;
        }
        return false;
    }

    public void SetLoadingPopupRetryCount(int count)
    {
        GameObject loadingPopup;
        // Acts only on a loading panel that already exists and is active. A count of 0 or less
        // clears the label; a count of 3 shows the connecting text followed by 3.
        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneCommon", "Panel_NetLoading", out loadingPopup, true) && loadingPopup.activeSelf == true)
        {
            string fmt = string.Empty;
            if (count > 0)
            {
                fmt = "연결중입니다... " + count;
            }

            loadingPopup.transform.FindChild("Label_Retry").GetComponent<UILabel>().text = fmt;
        }
    }

    public void SetLoadingPopupText(string strText)
    {
        GameObject loadingPopup;
        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneCommon", "Panel_NetLoading", out loadingPopup, true) && loadingPopup.activeSelf == true)
        {
            // The animation child is turned off here, and nothing in this method turns it back on.
            loadingPopup.transform.FindChild("LoadingAnimation").gameObject.SetActive(false);
            loadingPopup.transform.FindChild("Label_Retry").GetComponent<UILabel>().text = strText;
        }
    }

    public void ShowNetworkErrorMsg(NetworkHandler.ErrorObject error)
    {
        // Uses message box 11000 with error.S as its first argument when that entry exists, and
        // otherwise falls back to built-in text with the same value appended.
        MessageBoxCSV csv = GameData.MessageBoxRepository.Instance.Find(11000);
        if (csv != null)
        {
            ShowConfirmPopup(11000, error.S.ToString());
        }
        else
        {
            ShowConfirmPopup("안내", "서버와의 통신 과정에서 문제가 발생했습니다.\n\n" + error.S.ToString());
        }
    }

    /// <summary>
    /// Always reuses the shared MsgPopupPanel and resets every field, so nothing from an earlier
    /// message remains. Example: protocol value 305 with errorCode 2 shows "Code : 305, 2". The
    /// close button appears only when no handler is given.
    /// </summary>
    public void ShowNetworkErrorPopup(string message, Protocol protocol, int errorCode, EventDelegate handler)
    {
        GameObject confirmPopup = null;
        string prefabPath = "Prefab/UI/Scene/SceneCommon";
        string prefabName = "MsgPopupPanel";

        TryGetUIUnderUIRoot(prefabPath, prefabName, out confirmPopup);

        if (confirmPopup != null)
        {
            SceneCommonMsgPopup msgPopup = confirmPopup.GetComponent<SceneCommonMsgPopup>();
            msgPopup.title = "안내";
            msgPopup.message = message.Replace("\\n", "\n");
            msgPopup.errorCode = string.Format("Code : {0}, {1}", (int)protocol, errorCode);
            msgPopup.confirmBtnFunction = handler;
            msgPopup.okBtnFunction = null;
            msgPopup.cancelBtnFunction = null;
            msgPopup.confirmText = "확인";
            msgPopup.okText = string.Empty;
            msgPopup.cancelText = string.Empty;
            msgPopup.boxType = MessageBoxType.eType_ConfirmOnly;
            msgPopup.ItemList = null;
            msgPopup.bShowCloseButton = (handler == null);
            msgPopup.currencyType = CurrencyType.CURRENCY_NONE;
            msgPopup.currencyAmount = 0;
            msgPopup.CurrencyDict = null;
            msgPopup.Show();
            msgPopup.SetupUI();
        }
    }

    /// <summary>
    /// Same reset-everything fill as ShowNetworkErrorPopup, but with a caller-supplied title and a
    /// code line holding only the error code.
    /// </summary>
    public void ShowToyErrorPopup(string title, string message, int errorCode, EventDelegate handler)
    {
        GameObject confirmPopup = null;
        string prefabPath = "Prefab/UI/Scene/SceneCommon";
        string prefabName = "MsgPopupPanel";

        TryGetUIUnderUIRoot(prefabPath, prefabName, out confirmPopup);

        if (confirmPopup != null)
        {
            SceneCommonMsgPopup msgPopup = confirmPopup.GetComponent<SceneCommonMsgPopup>();
            msgPopup.title = title;
            msgPopup.message = message.Replace("\\n", "\n");
            msgPopup.errorCode = string.Format("Code : {0}", errorCode);
            msgPopup.confirmBtnFunction = handler;
            msgPopup.okBtnFunction = null;
            msgPopup.cancelBtnFunction = null;
            msgPopup.confirmText = "확인";
            msgPopup.okText = string.Empty;
            msgPopup.cancelText = string.Empty;
            msgPopup.boxType = MessageBoxType.eType_ConfirmOnly;
            msgPopup.ItemList = null;
            msgPopup.bShowCloseButton = (handler == null);
            msgPopup.currencyType = CurrencyType.CURRENCY_NONE;
            msgPopup.currencyAmount = 0;
            msgPopup.CurrencyDict = null;
            msgPopup.Show();
            msgPopup.SetupUI();
        }
    }

    public void ShowNicknamePopup(bool bShow = true)
    {
        GameObject obj;
        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneCommon", "NicknamePanel", out obj))
        {
            // The stored nickname is applied only when it is non-empty. Hiding still spawns the
            // panel if it was never created and then deactivates it.
            if (!string.IsNullOrEmpty(NPAManager.Instance.strUserName))
            {
                obj.GetComponent<SceneCommonNickname>().Nickname = NPAManager.Instance.strUserName;
            }
            obj.SetActive(bShow);
        }
    }

    public void ShowCombatAnalysisPVP(int day, int hour, int setNo, Battle.MatchResult summary = null)
    {
        GameObject obj;
        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneCombatAnalysis", "Panel_CombatAnalysisPVP", out obj))
        {
            SceneCombatAnalysisPVP sceneUI = obj.GetComponent<SceneCombatAnalysisPVP>();

            sceneUI.InitTimeInfo(day, hour, setNo);

            // With a summary, the panel receives it. An already active panel restarts its init
            // coroutine, which runs on this manager, while an inactive one is shown. Without a
            // summary, the panel is only activated.
            if (summary != null)
            {
                sceneUI.OnReceiveSetSummary(summary);

                if (obj.activeSelf)
                {
                    StartCoroutine(sceneUI.InitScene(summary));
                }
                else
                {
                    sceneUI.Show();
                }
            }
            else
            {
                obj.SetActive(true);
            }
        }
    }

    public void ShowRaidResult(long thisCombat, long totalDamage, string summary)
    {
        // The group lookup uses the selected raid number. If no group is found, the result is
        // shown as non-training and nothing is sent or saved.
        RaidGroupInfo rgi = GamePlayer.Instance.RaidComponent.GetRaidGroupByRaidNo(GamePlayer.Instance.selectedRaidNo);

        GameObject obj;
        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneCommon", "RaidCombatResult", out obj))
        {
            SceneCommonRaidComabatResult ccr = obj.GetComponent<SceneCommonRaidComabatResult>();
            ccr.thisCombatDamage = thisCombat;
            ccr.myTotalDamage = totalDamage;
            ccr.IsTrainingRaid = (rgi != null && rgi.IsTrainingRaid == true);
            ccr.Show();

            if (rgi != null)
            {
                // A real raid shows the loading state and sends the result with the summary
                // URL-escaped. A training raid saves the damage locally instead.
                if (rgi.IsTrainingRaid == false)
                {
                    ShowNetLoading(true);

                    SendManager.SendRaidResult(GamePlayer.Instance.selectedRaidNo, thisCombat, WWW.EscapeURL(summary));
                }
                else
                {
                    GamePlayer.Instance.RaidComponent.SaveRaidTrainingRecord(rgi.GroupRaidId, thisCombat);
                }
            }
        }
    }

    public void ShowPatchPopup()
    {
        GameObject obj;
        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneCommon", "PatchPopup", out obj))
        {
            obj.SetActive(true);
        }
    }

    public bool IsPatchPopupShowing
    {
        // Unlike ShowPatchPopup and HidePatchPopup, this never spawns the popup. A missing root or
        // missing popup reads as not showing.
        get
        {
            if (currentUIRoot == null)
            {
                return false;
            }

            Transform popupTrnasform = currentUIRoot.FindChild("PatchPopup");
            if (popupTrnasform == null)
            {
                return false;
            }

            return popupTrnasform.gameObject.activeSelf;
        }
    }

    public void HidePatchPopup()
    {
        GameObject obj;
        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneCommon", "PatchPopup", out obj))
        {
            obj.SetActive(false);
        }
    }

    public void ShowRaidDemo(bool show)
    {
        GameObject obj;
        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneOption", "Panel_RaidDemo", out obj))
        {
            obj.SetActive(show);
        }
    }

    public void ShowLanguageSelect(bool show)
    {
        GameObject obj;
        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneOption", "Panel_LanguageSelect", out obj))
        {
            obj.SetActive(show);
        }
    }

    public void ShowCommonItemReceiveErrorMessage(CommonItemObject errorObject)
    {
        // A null error object shows message 15000. Otherwise the message is chosen by Kind, and
        // any Kind not listed falls through to 15003.
        if (errorObject == null)
        {
            ShowConfirmPopup(15000);
            return;
        }

        // 골드 꽉찰 ...
        if (errorObject.Kind == 2)
        {
            ShowConfirmPopup(15001, 
                GameDataUtility.GetItemName((int)ObjectKind.KIND_CURRENCY, errorObject.ObjectId));
        }
        // 영웅 인벤 꽉찰 ...
        else if (errorObject.Kind == 14)    // hero
        {
            if (GamePlayer.Instance.InvenEquipComponent.IsEquipInvenAvailable() == false)
            {
                // The EventDelegate finds ShowInventory by its name string, so renaming that
                // method would silently stop this button from working.
                ShowOkCancelPopup(15002, new EventDelegate(this, "ShowInventory"));
            }
            else
            {
                ShowConfirmPopup(15003);
            }
        }
        // 아이템 인벤 꽉찰 ...
        else if (errorObject.Kind == 6 || errorObject.Kind == 4)    // equip item
        {
            ShowOkCancelPopup(15002, new EventDelegate(this, "ShowInventory"));
        }
        // 원정 스태미너 꽉찰 ...
        else if (errorObject.Kind == 18)
        {
            ShowConfirmPopup(15005);
        }
        else
        {
            ShowConfirmPopup(15003);
        }
    }

    public void ShowExceptionPopup(int errorCode, Exception ex)
    {
        // A breadcrumb is recorded before the popup. A positive errorCode is used as a message-box
        // id with the exception text as its argument, and 0 or a negative value gets the generic
        // message.
        Crittercism.LeaveBreadcrumb("Exception Detected.");
        if (errorCode > 0)
        {
            ShowConfirmPopup(errorCode, ex.Message);
        }
        else
        {
            ShowConfirmPopup("안내", "오류가 발생하였습니다. 불편을 드려 죄송합니다.\n\n" + ex.Message);
        }
    }

    public void ShowExceptionPopup(string title, Exception ex)
    {
        Crittercism.LeaveBreadcrumb("Exception Detected.");
        ShowConfirmPopup("안내: " + title, "오류가 발생하였습니다. 불편을 드려 죄송합니다.\n\n" + ex.Message);
    }

    public void ShowExceptionPopup(string title, string message)
    {
        Crittercism.LeaveBreadcrumb("Exception Detected.");
        ShowConfirmPopup("안내: " + title, "오류가 발생하였습니다. 불편을 드려 죄송합니다.\n\n" + message);
    }

    public void BlockUIInteraction(float sec)
    {
        // Any running timed unblock is stopped first, so only the newest timer lifts the block.
        // Example: block(2) at t=0 and block(2) at t=1 unblock at t=3, not t=2. The coroutine is
        // started by name so StopCoroutine by the same name can find it.
        StopCoroutine("BlockUIInteractionCoroutine");
        UICamera.BlockInteraction = true;
        StartCoroutine("BlockUIInteractionCoroutine", sec);
    }

    public void BlockUIInteraction()
    {
        // Blocks with no timer, and stops any pending timed unblock so an earlier call cannot lift
        // this block. The block lasts until CancelBlockUIInteraction.
        StopCoroutine("BlockUIInteractionCoroutine");
        UICamera.BlockInteraction = true;
    }

    public void CancelBlockUIInteraction()
    {
        StopCoroutine("BlockUIInteractionCoroutine");
        UICamera.BlockInteraction = false;
    }

    IEnumerator BlockUIInteractionCoroutine(float sec)
    {
        yield return new WaitForSeconds(sec);
        UICamera.BlockInteraction = false;
    }

    /// <summary>
    /// 인벤토리 팝업을 열어준다.
    /// </summary>
    public void ShowInventory()
    {
        // Opens the inventory through the popup map, calling Show on its PanelBase component.
        ShowPopup<PanelBase>(PopupType.Inventory, (popup) =>
        {
            popup.Show();
        });
    }

    // Use MessagingSystem Instead!!!
    [Obsolete]
    static public bool SendMessage<T>(string funcName, object args = null) where T : UnityEngine.Object
    {
        // Finds the first loaded object of type T, then looks up a GameObject by that object's
        // name and sends funcName to it. A different active object with the same name may be the
        // one GameObject.Find returns. Returns false when either lookup fails.
        using (new SectionProfiler(string.Format("SendMessage.{0}", funcName)))
        {
            T target = FindObjectOfType<T>();
            if (target == null)
            {
                return false;
            }

            GameObject targetObject = GameObject.Find(target.name);
            if (targetObject != null)
            {
                targetObject.SendMessage(funcName, args);
                return true;
            }

            return false;
        }
    }
    public void ShowFadeOutAndIn(bool bInteruptInteraction)
    {
        GameObject fadeOutAndIn;
        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneCommon", "ScreenFadeOutAndIn", out fadeOutAndIn))
        {
            ScreenFadeOutAndIn script = fadeOutAndIn.GetComponent<ScreenFadeOutAndIn>();
            if (script)
            {
                script.Show(bInteruptInteraction);
            }
        }
    }
    #endregion
    #region Open ShopBuyPopup
    /// <summary>
    /// All the methods in this region share the single ShopBuyPopupCash instance under the current
    /// root and differ only in which mode they open. Opening one mode reuses the instance, and an
    /// open one is switched to the new mode.
    /// </summary>
    public void ShowGachaBuyPopup(int idGacha)
    {
        GameObject shopBuyPopup;
        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneShop", "ShopBuyPopupCash", out shopBuyPopup))
        {
            ShopBuyPopupCash script = shopBuyPopup.GetComponent<ShopBuyPopupCash>();
            if (script)
            {
                script.ShowGachaBuy(idGacha);
            }
        }
    }

    public void ShowEnergyBuyPopup()
    {
        GameObject shopBuyPopup;
        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneShop", "ShopBuyPopupCash", out shopBuyPopup))
        {
            ShopBuyPopupCash script = shopBuyPopup.GetComponent<ShopBuyPopupCash>();
            if (script)
            {
                script.ShowEnergyBuy();
            }
        }
    }

    public void ShowConquestDonePopup(int conquestIdx)
    {
        GameObject shopBuyPopup;
        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneShop", "ShopBuyPopupCash", out shopBuyPopup))
        {
            ShopBuyPopupCash script = shopBuyPopup.GetComponent<ShopBuyPopupCash>();
            if (script)
            {
                script.ShowConquestDone(conquestIdx);
            }
        }
    }

    public void ShowRefillExploreCountPopup(int idStage)
    {
        GameObject shopBuyPopup;
        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneShop", "ShopBuyPopupCash", out shopBuyPopup))
        {
            ShopBuyPopupCash script = shopBuyPopup.GetComponent<ShopBuyPopupCash>();
            if (script)
            {
                script.ShowRefillExploreCount(idStage);
            }
        }
    }

    public void ShowRefillArenaTicketPopup()
    {
        GameObject shopBuyPopup;
        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneShop", "ShopBuyPopupCash", out shopBuyPopup))
        {
            ShopBuyPopupCash script = shopBuyPopup.GetComponent<ShopBuyPopupCash>();
            if (script)
            {
                script.ShowRefillArenaTicket();
            }
        }
    }

    public void ShowEquipInvenExpandPopup()
    {
        GameObject shopBuyPopup;
        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneShop", "ShopBuyPopupCash", out shopBuyPopup))
        {
            ShopBuyPopupCash script = shopBuyPopup.GetComponent<ShopBuyPopupCash>();
            if (script)
            {
                script.ShowEquipInvenExpand();
            }
        }
    }

    public void ShowResearchLevelupPopup(GamePlayerResearchLab.ResearchType type)
    {
        GameObject shopBuyPopup;
        if (TryGetUIUnderUIRoot("Prefab/UI/Scene/SceneShop", "ShopBuyPopupCash", out shopBuyPopup))
        {
            ShopBuyPopupCash script = shopBuyPopup.GetComponent<ShopBuyPopupCash>();
            if (script)
            {
                script.ShowResearchUpgrade(type);
            }
        }
    }

    #endregion

    #region PopupManager Functions
    /// <summary>
    /// Maps each popup type to a prefab folder and name, then calls the string overload.
    /// TeamCompare and TeamCompareLeague map to the same prefab, so they share one instance under
    /// the root. A type not in the switch goes through with an empty path and name.
    /// </summary>
    public void ShowPopup<T>(PopupType popupType, System.Action<T> action = null, bool doNotInstantiate = false)
    {
        string prefabPath = string.Empty;
        string prefabName = string.Empty;

        switch (popupType)
        {
            case PopupType.TeamCompare:
                prefabPath = "Prefab/UI/Scene/SceneCommon";
                prefabName = "TeamComparePanel";
                break;
            case PopupType.TeamCompareExplore:
                prefabPath = "Prefab/UI/Scene/SceneCommon/TeamAnalysis";
                prefabName = "CombatSetup_Explore";
                break;
            case PopupType.TeamCompareRaid:
                prefabPath = "Prefab/UI/Scene/SceneCommon/TeamAnalysis";
                prefabName = "CombatSetup_Raid";
                break;
            case PopupType.TeamCompareLeague:
                prefabPath = "Prefab/UI/Scene/SceneCommon";
                prefabName = "TeamComparePanel";
                break;
            case PopupType.TeamCompareSpecterChase:
                prefabPath = "Prefab/UI/Scene/SceneCommon/TeamAnalysis";
                prefabName = "CombatSetup_SpecterChase";
                break;
            case PopupType.TeamAnalysisLeaugeInfo:
                prefabPath = "Prefab/UI/Scene/SceneCommon/TeamAnalysis";
                prefabName = "TeamAnalysisLeagueInfoPopup";
                break;
            case PopupType.Inventory:
                prefabPath = "Prefab/UI/Scene/SceneCommon";
                prefabName = "InventoryPanel";
                break;
            case PopupType.InventorySellFilter:
                prefabPath = "Prefab/UI/Scene/SceneInventory";
                prefabName = "SellFilterPopup";
                break;
            case PopupType.ItemInfoGeneral:
                prefabPath = "Prefab/UI/Scene/SceneCommon";
                prefabName = "ItemInfoPopupGeneral";
                break;
            case PopupType.ItemElevation:
                prefabPath = "Prefab/UI/Scene/SceneCommon";
                prefabName = "ElevationPopup";
                break;
            case PopupType.FullyEnchanted:
                prefabPath = "Prefab/UI/Scene/SceneCommon";
                prefabName = "FullEnchantPopup";
                break;
            case PopupType.LimitBreak:
                prefabPath = "Prefab/UI/Scene/SceneCommon";
                prefabName = "LimitBreakPopup";
                break;
            case PopupType.StageResultPVE:
                prefabPath = "Prefab/UI/Scene/SceneCombat/StageResult";
                prefabName = "PVEStageResult";
                break;
            case PopupType.StageResultLeague:
                prefabPath = "Prefab/UI/Scene/SceneCombat/StageResult";
                prefabName = "LeagueStageResult";
                break;
            case PopupType.StageResultTournament:
                prefabPath = "Prefab/UI/Scene/SceneCombat/StageResult";
                prefabName = "TournamentStageResult";
                break;
            case PopupType.StageResultArena:
                prefabPath = "Prefab/UI/Scene/SceneCombat/StageResult";
                prefabName = "ArenaStageResult";
                break;
            case PopupType.StageResultSpecterChase:
                prefabPath = "Prefab/UI/Scene/SceneCombat/StageResult";
                prefabName = "SpecterChaseStageResult";
                break;
            case PopupType.RankUpCutscene:
                prefabPath = "Prefab/RankUP";
                prefabName = "RankUPCutscene";
                break;
            case PopupType.GetStrategyCardCutscene:
                prefabPath = "Prefab/get_StrategyCard";
                prefabName = "GetStrategyCardCutscene";
                break;
            case PopupType.GetItemCutscene:
                prefabPath = "Prefab/Get_Item";
                prefabName = "GetItemCutscene";
                break;
            case PopupType.PostboxGachaOpenCutscene:
                prefabPath = "Prefab/UI/Scene/ScenePostbox";
                prefabName = "Postbox_UI_Open";
                break;
            case PopupType.InventoryExpandCutscene:
                prefabPath = "Prefab/Inven_expansion";
                prefabName = "Inven_expansionCutsceneRoot";
                break;
            case PopupType.RunePieceConversion:
                prefabPath = "Prefab/UI/Scene/SceneCommon/HeroInfoPopup/Rune";
                prefabName = "Panel_RunePieceConversion";
                break;
            case PopupType.RunePieceConversionResult:
                prefabPath = "Prefab/UI/Scene/SceneCommon/HeroInfoPopup/Rune";
                prefabName = "Panel_ConversionResult";
                break;
            case PopupType.Friend:
                prefabPath = "Prefab/UI/Scene/SceneFriend";
                prefabName = "Panel_Friend";
                break;
            case PopupType.FriendInfo:
                prefabPath = "Prefab/UI/Scene/SceneFriend";
                prefabName = "FriendInfoPopup";
                break;
            case PopupType.Mission:
                prefabPath = "Prefab/UI/Scene/SceneCommon";
                prefabName = "MissionPanel";
                break;
            case PopupType.CombatStarHelp:
                prefabPath = "Prefab/UI/Scene/SceneCombatAnalysis";
                prefabName = "CombatStarHelpPopup";
                break;
            case PopupType.DailyAttendance:
                prefabPath = "Prefab/UI/scene/SceneMain/DailyAttendance";
                prefabName = "DailyAttendancePanel";
                break;
            case PopupType.FormationLevelUp:
                prefabPath = "Prefab/UI/Scene/SceneCommon";
                prefabName = "FormationLevelUpPopup";
                break;
            case PopupType.QuestPopup:
                prefabPath = "Prefab/UI/Scene/SceneMain/QuestUI";
                prefabName = "Panel_QuestPopupUI";
                break;
            case PopupType.QuestComplete:
                prefabPath = "Prefab/UI/Scene/SceneMain/QuestUI";
                prefabName = "QuestCompletePopup";
                break;
            case PopupType.GrowthPackage:
                prefabPath = "Prefab/UI/Scene/SceneMain/GrowthPackageUI";
                prefabName = "Panel_GrowthPackage";
                break;
            case PopupType.DailyBluestonePackage:
                prefabPath = "Prefab/UI/Scene/SceneMain";
                prefabName = "Panel_DailyBluestoneShopPopup";
                break;
            case PopupType.AttendEvent:
                prefabPath = "Prefab/UI/Scene/SceneMain/AttendEvent";
                prefabName = "Panel_AttendEvent";
                break;
            case PopupType.ArenaBattleMatchResult:
                prefabPath = "Prefab/UI/Scene/SceneArena";
                prefabName = "ArenaBattleMatchResultPopup";
                break;
            case PopupType.ArenaDefenseInfo:
                prefabPath = "Prefab/UI/Scene/SceneArena";
                prefabName = "ArenaDefenseInfoPopup";
                break;
            case PopupType.ArenaHistory:
                prefabPath = "Prefab/UI/Scene/SceneArena";
                prefabName = "ArenaHistoryPopup";
                break;
            case PopupType.ArenaOpponentInfo:
                prefabPath = "Prefab/UI/Scene/SceneArena";
                prefabName = "ArenaOpponentInfoPopup";
                break;
            case PopupType.ArenaRankReward:
                prefabPath = "Prefab/UI/Scene/SceneArena";
                prefabName = "ArenaRankRewardPopup";
                break;
            case PopupType.ArenaShop:
                prefabPath = "Prefab/UI/Scene/SceneArena";
                prefabName = "ArenaShopPopup";
                break;
            case PopupType.ArenaTeamManage:
                prefabPath = "Prefab/UI/Scene/SceneArena";
                prefabName = "ArenaTeamManagePopup";
                break;
            case PopupType.LeagueApplication:
                prefabPath = "Prefab/UI/Scene/SceneMain";
                prefabName = "LeagueApplicationPopup";
                break;
            case PopupType.HelpInfoPopup:
                prefabPath = "Prefab/UI/Scene/SceneCommon/HelpInfo";
                prefabName = "HelpInfoPopup";
                break;
            case PopupType.HeroInfo_ExpUp:
                prefabPath = "Prefab/UI/Scene/SceneCommon/HeroInfoPopup/Popup";
                prefabName = "HeroInfoExperienceAdd";
                break;
            case PopupType.HeroInfo_GradeUp:
                prefabPath = "Prefab/UI/Scene/SceneCommon/HeroInfoPopup/Popup";
                prefabName = "HeroInfoGradeUpPopup";
                break;
            case PopupType.HeroInfo_Condition:
                prefabPath = "Prefab/UI/Scene/SceneCommon/HeroInfoPopup/Popup";
                prefabName = "HeroInfoConditionInfoPopup";
                break;
            case PopupType.HeroInfo_SkillDetail:
                prefabPath = "Prefab/UI/Scene/SceneCommon/HeroInfoPopup/Popup";
                prefabName = "HeroInfoSkillDetailInfoPopup";
                break;
            case PopupType.HeroInfo_EquipPreset:
                prefabPath = "Prefab/UI/Scene/SceneCommon/HeroInfoPopup/Popup";
                prefabName = "HeroInfoEquipPresetPopup";
                break;
            case PopupType.StatLeagueCategory:
                prefabPath = "Prefab/UI/Scene/SceneLeague/Statistics";
                prefabName = "StatLeagueTopPopup";
                break;
            case PopupType.AccountInfoPopup:
                prefabPath = "Prefab/UI/Scene/SceneCommon";
                prefabName = "Panel_AccountInfoPopup";
                break;
            case PopupType.AccountUnregister:
                prefabPath = "Prefab/UI/Scene/SceneOption";
                prefabName = "AccountUnregisterPopup";
                break;
            case PopupType.Collection:
                prefabPath = "Prefab/UI/Scene/SceneCollection";
                prefabName = "CollectionPopup";
                break;
            case PopupType.CollectionEquipment:
                prefabPath = "Prefab/UI/Scene/SceneCollection";
                prefabName = "CollectionEquipInfo";
                break;
            case PopupType.CollectionHero:
                prefabPath = "Prefab/UI/Scene/SceneCollection";
                prefabName = "CollectionHeroInfoPopup";
                break;
            case PopupType.CollectionHeroSkillInfo:
                prefabPath = "Prefab/UI/Scene/SceneCollection";
                prefabName = "CollectionHeroInfoSkillDetailInfoPopup";
                break;
            case PopupType.RuneAssemble:
                prefabPath = "Prefab/UI/Scene/SceneCommon/HeroInfoPopup/Popup";
                prefabName = "RuneAssemblePopup";
                break;
            case PopupType.RuneAssembleResult:
                prefabPath = "Prefab/UI/Scene/SceneCommon/HeroInfoPopup/Popup";
                prefabName = "RuneAssembleResultPopup";
                break;
            case PopupType.RuneChange:
                prefabPath = "Prefab/UI/Scene/SceneCommon/HeroInfoPopup/Popup";
                prefabName = "RuneChangePopup";
                break;
            case PopupType.RuneChangeResult:
                prefabPath = "Prefab/UI/Scene/SceneCommon/HeroInfoPopup/Popup";
                prefabName = "RuneChangeResultPopup";
                break;
            case PopupType.RuneRelease:
                prefabPath = "Prefab/UI/Scene/SceneCommon/HeroInfoPopup/Popup";
                prefabName = "RuneReleasePopup";
                break;
            case PopupType.SkinEnchant:
                prefabPath = "Prefab/UI/Scene/SceneCommon/HeroInfoPopup/Popup";
                prefabName = "SkinStatEnchantPopup";
                break;
            case PopupType.Cheat:
                prefabPath = "Prefab/UI/Scene/SceneCommon";
                prefabName = "CheatPanel";
                break;
            case PopupType.Option:
                prefabPath = "Prefab/UI/Scene/SceneOption";
                prefabName = "Panel_Option";
                break;
            case PopupType.Postbox:
                prefabPath = "Prefab/UI/Scene/ScenePostbox";
                prefabName = "Panel_Postbox";
                break;
            case PopupType.Coupon:
                prefabPath = "Prefab/UI/Scene/SceneCommon";
                prefabName = "CouponPanel";
                break;
            case PopupType.LeagueInfo:
                prefabPath = "Prefab/UI/Scene/SceneLeague";
                prefabName = "Panel_CurrentLeagueInfo";
                break;
            case PopupType.Mail:
                prefabPath = "Prefab/UI/Scene/ScenePostbox";
                prefabName = "Panel_Mail";
                break;
            case PopupType.SelectTicket:
                prefabPath = "Prefab/UI/Scene/SceneCommon";
                prefabName = "Panel_ItemSelectTicket";
                break;
            case PopupType.ShopBuyPopup:
                prefabPath = "Prefab/UI/Scene/SceneShop";
                prefabName = "ShopBuyPopup";
                break;
            case PopupType.CustomerService:
                prefabPath = "Prefab/UI/Scene/SceneOption";
                prefabName = "Panel_OptionCustomerService";
                break;
            case PopupType.MarathonEventShopPopup:
                prefabPath = "Prefab/UI/Scene/SceneCommon/MarathonEvent";
                prefabName = "Panel_MarathonEventShop";
                break;
            default:
                break;
        }

        ShowPopup<T>(prefabPath, prefabName, action, doNotInstantiate);
    }

    public void ShowPopup<T>(string prefabPath, string prefabName, System.Action<T> action = null, bool doNotInstantiate = false)
    {		
        TryGetUIUnderUIRoot(prefabPath, prefabName,
            (popupObj) =>
            {
                // With an action, the object is not activated here: the action gets the T
                // component and must show it, and is skipped when the component is missing.
                // Without an action, the object is simply set active.
                if (popupObj != null)
                {
                    if (action != null)
                    {
                        T script = popupObj.GetComponent<T>();
                        if (script != null)
                        {
                            action.Invoke(script);
                        }
                    }
                    else
                    {
                        popupObj.SetActive(true);
                    }
                }
            }, doNotInstantiate);
    }
    #endregion
    #region Review Popup
	public void ShowReviewPopup()
	{
		// ConfirmGoToReview is passed as the ok callback with no cancel callback, so only the
		// confirm choice leads to the review page.
		ShowOkCancelPopup("리뷰를 남겨주세요!", "마스터님, 리터너즈 재밌게 즐기고 계신가요?\n더 좋은 게임을 위해 잠시만 리뷰를 남겨주세요!\n(확인을 터치하면 리뷰페이지로 이동합니다)",
			new EventDelegate(ConfirmGoToReview),string.Empty, null,string.Empty,null,false);
	}

	private void ConfirmGoToReview()
	{
		// Opens the store listing through Application.OpenURL with a market scheme address.
		Application.OpenURL("market://details?id=com.cyletix.returners");
	}
    #endregion
}
