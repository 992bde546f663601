/*
 * Runs the full-screen setup panel shown before a battle, and the Arena, Explore and Raid panels
 * build on it. A subclass's own Init calls Init(teamId, matchType), which stores the opponent id
 * and match type, fills the player's team labels, opens the enemy analysis tab, loads tactics,
 * closes the compare popup, decides the guide button and shows the panel. Subclasses override
 * InitAnalysisPanel to rebuild the match setting, so every tab switch or team change also
 * refreshes the analysis. Awake subscribes to guide-refresh messages and team property changes,
 * and OnDestroy removes both. showMyTeamTarget remembers the open analysis tab, so refreshes keep
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class CombatSetupBase : PanelBase
{
    /** TeamA 버튼활성(클릭된 상태) */
    [SerializeField]
    protected GameObject ButtonMyTeamDisabled;
    /** TeamB 버튼활성(클릭된 상태) */
    [SerializeField]
    protected GameObject ButtonEnemyTeamDisabled;
    /** AnalysisPanel */
    [SerializeField]
    protected TeamAnalysisBasePanel AnalysisPanel;

    [SerializeField]
    protected UITexture BackgroundTexture;

    #region MyTeam

    [SerializeField]
    protected TeamInfo MyTeamInfo;

    #endregion MyTeam

    #region EnemyTeam

    [SerializeField]
    protected TeamInfo EnemyTeamInfo;

    #endregion EnemyTeam

    #region Cards

    [SerializeField]
    protected StrategyCardSelectUI cardSelect;

    #endregion Cards

    [SerializeField]
    protected TeamComparePanel_Tactics tactics;

    #region CompareLayout

    /** 비교 레이아웃 */
    [SerializeField]
    protected TeamCompare_Detail ComparePopup;
    /** 비교 레이아웃이 펼쳐졌을 때 버튼 */
    [SerializeField]
    protected GameObject ComparePopupOpened;

    #endregion CompareLayout

    #region Formation

    [SerializeField]
    protected SetFormationTypeUI SetFormation;

    #endregion Formation

    #region FormationBuff

    [SerializeField]
    protected FormationBuffUI FormationBuffInfo;

    #endregion FormationBuff

    #region GuideButton

    [SerializeField]
    protected GameObject GuideButtonObj;

    [SerializeField]
    private GameObject GuidePosition;

    [SerializeField]
    protected GameObject GuidePopupPrefab;

    private CombatGuidePopup GuidePopupObj;

    #endregion GuideButton

    [Serializable]
    public class TeamInfo
    {
        /** 팀 이름 */
        public UILabel TeamName;
        /** 팀 파워 */
        public UILabel TeamPower;
        /** 팀 파워 위치 시프트를 적용할 항목 */
        public UIWidget[] TeamPowerAlignWidgets;
    }

    /** AnalysisPanel에 표시될 팀이 내 팀인지 */
    protected bool showMyTeamTarget = false;
    /** 상대 팀 번호 */
    protected int mOpponentTeamId;

    /// <summary>
    /// Builds a new two-element list from card slots 0 and 1 on each read, or returns null when no
    /// card selector is assigned; subclasses pass it into their match settings.
    /// </summary>
    protected IList<int> SelectedCardIdList
    {
        get
        {
            if (cardSelect == null)
                return null;

            List<int> cardIdList = new List<int>();
            cardIdList.Add(cardSelect.GetCard(0));
            cardIdList.Add(cardSelect.GetCard(1));
            return cardIdList;
        }
    }

    /// <summary>
    /// Holds the cameras switched off by ShowGameObjects(false), so that ShowGameObjects(true)
    /// re-enables those same ones.
    /// </summary>
    private List<Camera> hideCameraList = new List<Camera>();

    private void Awake()
    {
        panelType = PanelType.FullScreen;

        // Both subscriptions are undone in OnDestroy, so that the singletons keep no handler
        // pointing at a destroyed panel.
        MessagingSystem.Instance.AttachListener(typeof(RefreshGuideButtonMessage), HandleRefreshGuideButtonMessage);
        GamePlayer.Instance.TeamComponent.PropertyChanged += TeamComponent_PropertyChanged;

        BackgroundTexture.mainTexture = ResourceWrapper.Load<Texture>("Textures/Background/BattleSettingBG");
    }

    protected virtual void OnDestroy()
    {
        // Detaches only while the messaging singleton is still alive, so that teardown does not
        // reach a destroyed instance.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(RefreshGuideButtonMessage), HandleRefreshGuideButtonMessage);
        }

        GamePlayer.Instance.TeamComponent.PropertyChanged -= TeamComponent_PropertyChanged;

        GuidePopupObj = null;

        if (BackgroundTexture.mainTexture != null)
        {
            BackgroundTexture.mainTexture = null;
        }
    }

    bool HandleRefreshGuideButtonMessage(BaseMessage msg)
    {
        // Returns true only when the message is a RefreshGuideButtonMessage and the guide button
        // was re-evaluated, and false for any other message.
        RefreshGuideButtonMessage message = msg as RefreshGuideButtonMessage;
        if (message != null)
        {
            DecideGuideButtonEnabled();
            return true;
        }

        return false;
    }

    private void TeamComponent_PropertyChanged(object sender, EventArgs e)
    {
        // Passes the stored tab choice so a team change refreshes the analysis without jumping
        // back to the enemy tab.
        InitAnalysisPanel(showMyTeamTarget);
        // A hidden compare popup is skipped here; OnClickShowComparePopup initializes it again
        // when it opens.
        if (ComparePopup.gameObject.activeInHierarchy)
            ComparePopup.Init();

        DecideGuideButtonEnabled();

        // Uses the match type stored by Init.
        SetFormation.FormationChanged(matchType);

        SetMyTeamInfo();
    }

    protected override void OnBackButtonPressed()
    {
        OnClickBack();
    }

    private void ShowGameObjects(bool show)
    {
        if (show)
        {
            foreach (Camera camera in hideCameraList)
            {
                // Entries can be destroyed between hide and show, so each one is null-checked
                // before it is enabled.
                if (camera != null)
                {
                    camera.enabled = true;
                }
            }
        }
        else
        {
            // Clearing first means each hide records only the cameras found now, and a later show
            // re-enables just those.
            hideCameraList.Clear();

            // Looks up the book camera by its object path, and skips it when that object is
            // absent.
            GameObject objBook = GameObject.Find("Explore_Book(Clone)/Book_Camera");
            if (objBook != null)
            {
                Camera camera = objBook.GetComponent<Camera>();
                hideCameraList.Add(camera);

                camera.enabled = false;
            }

            SceneBattlePvE sceneBattlePvE = GameObject.Find("_SceneHandler").GetComponent<SceneBattlePvE>();
            if (sceneBattlePvE != null)
            {
                Camera camera = sceneBattlePvE.CameraComponent.GameCamera;
                hideCameraList.Add(camera);

                camera.enabled = false;
            }
        }
    }

    /** 버튼 바인드 : 뒤로가기 */
    public void OnClickBack()
    {
        Hide();

        // Asks the stage panel to reopen after this panel hides.
        MessagingSystem.Instance.TriggerMessage(new OpenStagePanelMessage());

        // The top account panel is hidden only when the current scene name begins with
        // "SceneBattle".
        if (SceneManager.Instance.CurrentSceneName.StartsWith("SceneBattle"))
        {
            CommonUIManager.Instance.HideTopAccountPanel();
        }
    }

    /** 유틸리티 */
    protected void Init(int teamId, MatchTypes matchType)
    {
        // Stored before anything else runs, because SetMyTeamInfo and the virtual
        // InitAnalysisPanel overrides read the opponent id and match type.
        mOpponentTeamId = teamId;
        this.matchType = matchType;

        SetMyTeamInfo();

        AnalysisPanel.gameObject.SetActive(true);
        // Opens on the enemy tab; in subclasses this also builds the first match setting.
        InitAnalysisPanel(false);

        if (tactics != null)
        {
            tactics.Initialize();
            tactics.LoadClientData();
        }

        if (ComparePopup != null)
            ComparePopup.gameObject.SetActive(false);
        if (ComparePopupOpened != null)
            ComparePopupOpened.SetActive(false);

        DecideGuideButtonEnabled();
        // Shows the panel only after every part has been initialized.
        Show();
    }

    /** 유틸리티 */
    protected void SetPveCards()
    {
        // Seeds card choices only when the player has no card decks.
        if (GamePlayer.Instance.CardDecks == null)
        {
            List<int> cardIdList = new List<int>();
            
            // A missing or empty stored choice is written as "0", so int.Parse below always gets a
            // number for both slots.
            if (string.IsNullOrEmpty(GamePlayer.Instance.GetClientStringData("pvecard_0")))
                GamePlayer.Instance.SetClientStringData("pvecard_0", "0");
            if (string.IsNullOrEmpty(GamePlayer.Instance.GetClientStringData("pvecard_1")))
                GamePlayer.Instance.SetClientStringData("pvecard_1", "0");

            cardIdList.Add(int.Parse(GamePlayer.Instance.GetClientStringData("pvecard_0")));
            cardIdList.Add(int.Parse(GamePlayer.Instance.GetClientStringData("pvecard_1")));
            GamePlayer.Instance.SetStrategyCardForPve(cardIdList);
        }
    }

    /** 유틸리티 */
    protected virtual void SetMyTeamInfo()
    {
        MyTeamInfo.TeamName.text = GamePlayer.Instance.PlayerName;
        // Shows the PvE total battle power regardless of the stored match type; Arena overrides
        // this method.
        MyTeamInfo.TeamPower.text = GameDataUtility.GetNumberString(GamePlayer.Instance.TeamComponent.GetMyTeamTotalBattlePower(MatchTypes.PvE));

        // Lines up the two power widgets horizontally so the label stays aligned with its
        // neighbour after the text width changes.
        NGUIService.AlignObjectsPositionWidth(0f, 0f, new UIWidget[] { MyTeamInfo.TeamPowerAlignWidgets[0], MyTeamInfo.TeamPowerAlignWidgets[1] });
    }

    /** AnalysisPanel 유틸리티 */
    protected virtual void InitAnalysisPanel(bool isMyTeam)
    {
        // Each tab's "disabled" object dims it while the other team is shown, as in TeamAnalysisUI:
        // showing my team activates the enemy one and hides mine.
        showMyTeamTarget = isMyTeam;

        ButtonMyTeamDisabled.SetActive(!isMyTeam);
        ButtonEnemyTeamDisabled.SetActive(isMyTeam);
    }

    /** 버튼 바인드 : 전투 개시 버튼 클릭, 클래스마다 별도로 임플리먼트 */
    public virtual void OnClickStartCombat()
    {
    }

    /** 버튼 바인드 : 내 팀 분석 */
    public void OnClickAnalysisMyTeam()
    {
        InitAnalysisPanel(true);
    }

    /** 버튼 바인드 : 상대 팀 분석 */
    public void OnClickAnalysisEnemyTeam()
    {
        InitAnalysisPanel(false);
    }

    /** 버튼 바인드 : 팀 편성 버튼 클릭 */
    public virtual void OnClickTeamManage()
    {
        SceneManager.Instance.ShowTeamManagePopup(MatchTypes.PvE);
    }

    /** 버튼 바인드 : 비교 버튼 클릭 */
    public virtual void OnClickShowComparePopup()
    {
        // Toggles the popup, then sets the opened-state button to match the new state.
        // Init runs whether the popup opened or closed.
        ComparePopup.gameObject.SetActive(!ComparePopup.gameObject.activeSelf);
        ComparePopupOpened.SetActive(ComparePopup.gameObject.activeSelf);

        ComparePopup.Init();
    }

    /** 버튼 바인드 : 비교 버튼 해제 */
    public void OnClickCloseComparePopup()
    {
        ComparePopup.gameObject.SetActive(false);
        ComparePopupOpened.SetActive(false);
    }

    /** 버튼 바인드 : 가이드 버튼 클릭 */
    public void OnClickCombatGuideButton()
    {
        if (GuidePopupPrefab != null)
        {
            if (GuidePopupObj == null)
            {
                // The popup is created under GuidePosition on the first click and reused on later
                // clicks.
                GuidePopupObj = NGUIService.AddChild<CombatGuidePopup>(GuidePosition, GuidePopupPrefab);
            }

            if (GuidePopupObj != null)
            {
                GuidePopupObj.gameObject.SetActive(true);

                // Uses the guide type last decided by DecideGuideButtonEnabled.
                GuidePopupObj.InitPvESetup(GuideTargetType);
            }
        }
    }

    /// <summary>
    /// Holds the last guide type computed for the selected stage; OnClickCombatGuideButton reads
    /// it.
    /// </summary>
    CombatGuideUtility.PvESetupGuideTargetType GuideTargetType;
    /** 가이드 버튼을 관리한다 */
    private void DecideGuideButtonEnabled()
    {
        if (GuideButtonObj == null) return;
        /**  튜토리얼이 진행중이면 불건다 .*/
        if (!TutorialManager.Instance.IsTutorialCompleted())
        {
            GuideButtonObj.SetActive(false);
            return;
        }

        GuideTargetType = CombatGuideUtility.Instance.DecidePvESetupGuideTargetType(GamePlayer.Instance.selectedStage);
        // Shown only when the selected stage has a guide type other than None.
        GuideButtonObj.SetActive(GuideTargetType != CombatGuideUtility.PvESetupGuideTargetType.None);
    }

    /// <summary>
    /// Set by Init; TeamComponent_PropertyChanged passes it to the formation UI.
    /// </summary>
    private MatchTypes matchType;
}
