/*
 * A full-screen panel that sets a league set or a tournament match against one opponent: it shows
 * both teams and the player's formation, and takes two strategy cards, a team stance and an
 * initial target hero. One of the three Init methods sets the match type, the opponent or league
 * day/hour/set and the disable reason, then InitUI redraws everything. Messages attached in Awake
 * and the TeamComponent PropertyChanged event redraw parts of the panel until OnDestroy detaches
 * them. When the panel is disabled and editing was allowed, ProcessOnDisable sends the chosen
 * cards, target and stance to the server. The simulate button instead writes the current choices
 * into GamePlayer.CurrentMatchSetting and loads a battle scene.
 */
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//this class is Common(Solo League/Scrimmage etc.) UI.
public partial class TeamComparePanel : PanelBase
{
    /// <summary>
    /// Index 0 is the player's own team and index 1 the opponent; initial-target thumbs are always
    /// looked up in index 1.
    /// </summary>
    [SerializeField]    private TeamComparePanel_TeamUnit[]     teamUnit;
    [SerializeField]    private TeamComparePanel_Tactics        tactics;
    /// <summary>
    /// Shown and hidden only through SetVisibleComparePopup, which toggles comparePopupSelected
    /// along with it.
    /// </summary>
    [SerializeField]    private TeamCompare_Detail              ComparePopup;
    /// <summary>
    /// May be null for SelectedCardIdList and CardChangeCode, which then treat both slots as card
    /// 0, but SetupTactics calls it without a check.
    /// </summary>
    [SerializeField]    private StrategyCardSelectUI            cardSelect;
    [SerializeField]    private GameObject                      comparePopupSelected;

    [SerializeField]    private UITexture                       BackgroundTexture;
    /// <summary>
    /// Read once in Awake; an empty path leaves the texture as it was set in the scene.
    /// </summary>
    [SerializeField]    private string                          BackgroundTexturePath = string.Empty;
    [SerializeField]    private UIButton                        ButtonSimulateLeague;

    /// <summary>
    /// Indexes 0 to 4 follow the hero slot order of GetPlayerTeamHeroIndexes, and
    /// SetMyFormationInfo moves all five for a known formation.
    /// </summary>
    [SerializeField]    UnityEngine.Transform[]                 FormationIconPositions;
    [SerializeField]    HeroThumbRound[]                        FormationIcons;
    [SerializeField]    FormationBuffUI                         FormationBuffInfo;

    [SerializeField]    protected GameObject                    GuideButtonObj;
    [SerializeField]    protected GameObject                    GuidePopupPrefab;
    [SerializeField]    protected UnityEngine.Transform         GuideParentTr;
    /// <summary>
    /// Created on the first guide button click and reused afterwards.
    /// </summary>
    private GameObject                                          GuidePopupObj;
    /// <summary>
    /// Computed by DecideGuideButtonEnabled and handed to the guide popup when it opens.
    /// </summary>
    private CombatGuideUtility.LeagueSetupGuideTargetType       GuideTargetType;
    /// <summary>
    /// Deep copy of the stored league set taken in InitForLeague(day, hour, setNo), or null when
    /// none is stored; on disable the on-screen choices are written into it before it is compared
    /// with the stored set.
    /// </summary>
    private LeagueSet                                           modifiedLeagueSetCache;

    public  MatchTypes MatchType { get; private set; }
    /// <summary>
    /// Null means the opponent is the VS_TEAM_NO of the league schedule at Day/Hour; tournament
    /// paths read Value, so it must be set there.
    /// </summary>
    private int? OpponentId { get; set; }
    private int  Day { get; set; }
    private int  Hour { get; set; }
    /// <summary>
    /// InitForLeague(opponentId) resets this to 0 but keeps the previous Day and Hour.
    /// </summary>
    private int  SetNo { get; set; }

    private HeroThumbDragDropHandler dragHandler;
    public HeroThumbDragDropHandler DragHandler { get { return dragHandler; } }
    /// <summary>
    /// Anything other than None hides the card selector, locks the tactics, ignores target clicks
    /// and skips sending on disable.
    /// </summary>
    private ModifyDisabledReason disableReason;

    /// <summary>
    /// Always two entries, slot 0 then slot 1, and builds a new list on every read, so each use
    /// queries the selector again.
    /// </summary>
    private IList<int> SelectedCardIdList
    {
        get
        {
            if ( cardSelect != null )
            {
                return new List<int> { cardSelect.GetCard(0), cardSelect.GetCard(1) };
            }
            else
            {
                return new List<int> { 0, 0 };
            }
        }
    }

    /// <summary>
    /// Deactivating the object runs OnDisable, so closing by message also sends the strategy when
    /// editing is allowed.
    /// </summary>
    private bool HandleCloseTeamCompareMessage(BaseMessage msg)
    {
        this.gameObject.SetActive(false);

        return true;
    }

    /// <summary>
    /// Any LeagueTeamInfoMessage redraws the whole panel from the current fields; other message
    /// types return false.
    /// </summary>
    private bool HandleLeagueTeamInfoMessage(BaseMessage msg)
    {
        LeagueTeamInfoMessage message = msg as LeagueTeamInfoMessage;
        if (message != null)
        {
            InitUI();

            return true;
        }

        return false;
    }

    private bool HandleHeroThumbClickedMessage(BaseMessage msg)
    {
        HeroThumbClickedMessage message = msg as HeroThumbClickedMessage;
        if (message != null)
        {
            // A click toggles the initial target, with animation.
            ChangeInitialTarget(message.HeroId, true);

            return true;
        }

        return false;
    }

    private bool HandleRefreshGuideButtonMessage(BaseMessage msg)
    {
        RefreshGuideButtonMessage message = msg as RefreshGuideButtonMessage;
        if (message != null)
        {
            DecideGuideButtonEnabled();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Listeners and the PropertyChanged subscription live until OnDestroy, so they keep firing
    /// while the panel is inactive.
    /// </summary>
    void Awake()
    {
        // Setup properties INSTEAD of using constructor
        panelType = PanelType.FullScreen;

        LoadBackgroundTexture();

        MessagingSystem.Instance.AttachListener(typeof(CloseTeamCompareMessage),    HandleCloseTeamCompareMessage);
        MessagingSystem.Instance.AttachListener(typeof(LeagueTeamInfoMessage),      HandleLeagueTeamInfoMessage);
        MessagingSystem.Instance.AttachListener(typeof(HeroThumbClickedMessage),    HandleHeroThumbClickedMessage);
        MessagingSystem.Instance.AttachListener(typeof(RefreshGuideButtonMessage),  HandleRefreshGuideButtonMessage);

        GamePlayer.Instance.TeamComponent.PropertyChanged += TeamComponent_PropertyChanged;

        // The handler returned here does the hero swaps in ChangeTeamhero.
        dragHandler = GameObjectService.TryAddComponent<HeroThumbDragDropHandler>(this.gameObject);
    }

    private void LoadBackgroundTexture()
    {
        if ( BackgroundTexture == null )	            { return; }
        if ( string.IsNullOrEmpty(BackgroundTexturePath) ) { return; }

        BackgroundTexture.mainTexture = ResourceWrapper.Load<Texture>(BackgroundTexturePath);
    }

    protected override void OnDisable()
    {
        ProcessOnDisable();

        base.OnDisable();
    }

    private void ProcessOnDisable()
    {
        // The compare popup is closed even when editing is locked.
        SetVisibleComparePopup(false);

        // Locked sets never send, including a league panel opened by opponent id, which is always
        // NoSchedule.
        if ( disableReason != ModifyDisabledReason.None )
        {
            return;
        }

        //리그전
        if ( MatchType == MatchTypes.League )
        {
            if ( modifiedLeagueSetCache != null )
            {
                // The cache now holds what would be sent, so the comparison below sees the current
                // selection.
                modifiedLeagueSetCache.SetCardId(0, SelectedCardIdList[0]);
                modifiedLeagueSetCache.SetCardId(1, SelectedCardIdList[1]);
                modifiedLeagueSetCache.TARGET_HERO = tactics.InitialTargetHeroId; //HeroId
                modifiedLeagueSetCache.SetTeamOrder(tactics.Order);
            }

            // The stored set for the same Day/Hour/SetNo that the cache was cloned from.
            var setInfo = GamePlayer.Instance.LeagueComponent.GetSetInfo(Day, Hour, SetNo);
            // Opening a league set with no stored set leaves the cache null, so this comparison
            // succeeds; a set that is still missing counts as holding no cards.
            if ( setInfo == null || setInfo != modifiedLeagueSetCache )
            {
                int card1Change = 0, card2Change = 0;
                // With no stored set the previous card is 0, so a selected card 7 gives code 1 and
                // card1Change 7.
                int card1CodeChange = CardChangeCode(0, setInfo != null ? setInfo.GetCardId(0) : 0, out card1Change);
                int card2CodeChange = CardChangeCode(1, setInfo != null ? setInfo.GetCardId(1) : 0, out card2Change);

                int targetHeroId = tactics.InitialTargetHeroId;

                SendManager.SendLeagueSetStrategy(Day, Hour, SetNo, card1CodeChange, card1Change,
                                                                       card2CodeChange, card2Change,
                                                                       targetHeroId, (int)tactics.Order);
                // Shows the network loading indicator while the request is pending.
                SceneManager.Instance.ShowNetLoading(true);

                // Gets the card ids from CardChangeCode: the new id for code 1, the previous id
                // otherwise.
                TrackTapjoyCustomEventLeague(card1Change, card2Change);
            }
        }
        //토너먼트
        else if ( MatchType == MatchTypes.Tournament )
        {
            // Tournament changes are sent whenever the player's info exists; unchanged slots go
            // out with code 0.
            TournamentSchedulePlayerInfoExtended MyInfo = GamePlayer.Instance.TournamentComponent.GetMyPlayerInfo();
            if ( MyInfo != null )
            {
                int card1Change = 0, card2Change = 0;
                // StrategyCard must hold at least two entries, one per slot.
                int card1CodeChange = CardChangeCode(0, MyInfo.StrategyCard[0], out card1Change);
                int card2CodeChange = CardChangeCode(1, MyInfo.StrategyCard[1], out card2Change);

                int targetHeroId = tactics.InitialTargetHeroId;

                SendManager.SendTournamentSetStrategy(card1CodeChange, card1Change, card2CodeChange, card2Change, targetHeroId, (int)tactics.Order);
                SceneManager.Instance.ShowNetLoading(true);
            }
        }
    }

    /// <summary>
    /// Djoy 1/4 리그 셋팅 변경 완료시
    /// </summary>
    private void TrackTapjoyCustomEventLeague(int card1, int card2) //0탈락, 그이외일때 바뀌어진 카드 Id
    {
        var team = GamePlayer.Instance.TeamComponent.GetMyBattleTeam(MatchTypes.League);
        int playerNum = 0;
        // Counts the filled member slots of the player's league battle team.
        foreach (var playerInfo in team.Members)
        {
            if (playerInfo != null)
            {
                playerNum++;
            }
        }

        // The league name is empty when the current grade has no row.
        LeagueGradeCSV league = A.LeagueGradeRepository.Instance.Find(GamePlayer.Instance.LeagueComponent.currentGrade);
        string leagueName;
        if (league != null)
            leagueName = league.league_name;
        else
            leagueName = string.Empty;

        // An id with no CSV row, such as 0, is written as "null" in the context string.
        StrategyCardInfoCSV cardInfo1 = A.CS_StrategyCardInfoCsvRepositories.instance.Find(card1);
        StrategyCardInfoCSV cardInfo2 = A.CS_StrategyCardInfoCsvRepositories.instance.Find(card2);
        // Semicolon-separated: a fixed label, league name, the two card names, then the common
        // info string.
        string sContext = string.Format("전투설정-변경완료;{0};{1};{2};{3}", leagueName, (cardInfo1 != null)?cardInfo1.Name:"null",
                                                                        (cardInfo2 != null) ? cardInfo2.Name : "null", TapjoyManager.GetCommonInfoString(true));
        // Recorded under the League category with the player's rank as text.
        TapjoyManager.TrackScenarioEvent(TapjoyManager.CustomEventScenarioCategory.League, GamePlayer.Instance.PlayerRank.ToString(), sContext);
    }

    void OnDestroy()
    {
        // Detaching is skipped when the MessagingSystem instance is no longer alive.
        if ( SingletonAsComponent<MessagingSystem>.IsAlive )
        {
            MessagingSystem.Instance.DetachListener(typeof(LeagueTeamInfoMessage),      HandleLeagueTeamInfoMessage);
            MessagingSystem.Instance.DetachListener(typeof(CloseTeamCompareMessage),    HandleCloseTeamCompareMessage);
            MessagingSystem.Instance.DetachListener(typeof(HeroThumbClickedMessage),    HandleHeroThumbClickedMessage);
            MessagingSystem.Instance.DetachListener(typeof(RefreshGuideButtonMessage),  HandleRefreshGuideButtonMessage);
        }

        // GamePlayer.Instance is read without a check, unlike MessagingSystem above.
        GamePlayer.Instance.TeamComponent.PropertyChanged -= TeamComponent_PropertyChanged;

        GuidePopupObj = null;
    }

    /// <summary>
    /// Tournament editing is always enabled; SetupTactics and the compare popup rely on the
    /// opponent id set here.
    /// </summary>
    public void InitTournament(int opponentId)
    {
        MatchType    = MatchTypes.Tournament;
        OpponentId   = opponentId;

        disableReason = ModifyDisabledReason.None;

        InitUI();
    }

    /// <summary>
    /// View-only league entry: NoSchedule locks editing, so the unchanged Day, Hour and cache are
    /// never sent.
    /// </summary>
    public void InitForLeague(int opponentId)
    {
        MatchType    = MatchTypes.League;
        OpponentId   = opponentId;
        SetNo        = 0;

        disableReason = ModifyDisabledReason.NoSchedule;

        InitUI();
    }

    public void InitForLeague(int day, int hour, int setNo)
    {
        MatchType    = MatchTypes.League;
        OpponentId   = null;
        Day          = day;
        Hour         = hour;
        SetNo        = setNo;

        // Runs after SetNo is assigned, because the check reads this.SetNo for the set's start
        // time.
        disableReason = GetLeagueModifyDisabledReason(day, hour);

        // clear
        // 원치 않는 값 비교를 위하 설정 값을 캐싱한다.
        modifiedLeagueSetCache = null;

        var set = GamePlayer.Instance.LeagueComponent.GetSetInfo(day, hour, setNo);
        if ( set != null )
        {
            // A deep copy, so writing the selection into the cache on disable leaves the stored
            // set untouched.
            modifiedLeagueSetCache = set.DeepClone();
        }

        InitUI();
    }

    /// <summary>
    /// DrawTeam runs before SetupTactics because restoring the initial target looks up hero thumbs
    /// in teamUnit[1].
    /// </summary>
    private void InitUI()
    {
        SetMyFormationInfo();

        SetVisibleComparePopup(false);

        DrawTeam();

        SetupTactics();

        DecideGuideButtonEnabled();
    }

    /// <summary>
    /// Returns None only when a schedule exists, so later code that reads the schedule under None
    /// gets a non-null one.
    /// </summary>
    private ModifyDisabledReason GetLeagueModifyDisabledReason(int day, int hour)
    {
        LeagueHour schedule = null;

        schedule = GamePlayer.Instance.LeagueComponent.GetSchedule(day, hour);

        if ( schedule != null )
        {
            // match_day is compared with the server's DayOfWeek as an int, Sunday 0 to Saturday 6;
            // a later day gives NotToday, while today or an earlier day goes on to the time check.
            if ( schedule.match_day > ( int )GamePlayer.Instance.serverTime.DayOfWeek )
            {
                return ModifyDisabledReason.NotToday;
            }
            else if ( schedule.GetTime(this.SetNo) < GamePlayer.Instance.serverTime )
            {
                return ModifyDisabledReason.PreviousSchedule;
            }
            else
            {
                return ModifyDisabledReason.None;
            }
        }
        else
        {
            return ModifyDisabledReason.NoSchedule;
        }
    }

    private void TeamComponent_PropertyChanged(object sender, System.EventArgs e)
    {
        // Time update 에도 호출된다.
        // 그때마다 업데이트를 해주는건 비효율적
        SetMyFormationInfo();

        // Only the player's own unit is refreshed; the opponent unit is left as drawn.
        if ( teamUnit[0] != null )
        {
            teamUnit[0].RefreshMyTeam(MatchType);
            teamUnit[0].SetFormation(GamePlayer.Instance.TeamComponent.GetFormationType(MatchType), true);
        }

        // 팀 비교표가 열려있을 때만
        if ( this.ComparePopup != null && this.ComparePopup.gameObject.activeInHierarchy )
        {
            // Reinitialized only while the popup is actually visible in the hierarchy.
            ComparePopup.Init();
        }
    }

    private void DrawTeam()
    {
        // Match types other than League and Tournament draw nothing.
        if ( MatchType == MatchTypes.League )
        {
            DrawLeagueTeam();
        }
        else if ( MatchType == MatchTypes.Tournament )
        {
            DrawTournamentTeam();
        }
    }

    private void DrawLeagueTeam()
    {
        ButtonSimulateLeague.gameObject.SetActive(true);

        teamUnit[0].InitMyTeam(MatchTypes.League, 0);

        // With no opponent id and no schedule, the opponent unit keeps whatever it showed before.
        if ( !OpponentId.HasValue )
        {
            var schedule = GamePlayer.Instance.LeagueComponent.GetSchedule(this.Day, this.Hour);
            if ( schedule != null )
            {
                teamUnit[1].InitLeagueTeam(schedule.VS_TEAM_NO);
            }
        }
        else
        {
            teamUnit[1].InitLeagueTeam(OpponentId.Value);
        }
    }

    private void DrawTournamentTeam()
    {
        ButtonSimulateLeague.gameObject.SetActive(true);

        teamUnit[0].InitMyTeam(MatchTypes.Tournament, 0);
        // The opponent unit is hidden but still initialized.
        teamUnit[1].gameObject.SetActive(false);

        teamUnit[1].InitTournamentTeam();
    }

    public void OnClickHeroList()
    {
        SetVisibleComparePopup(false);

        SceneManager.Instance.ShowTeamManagePopup(MatchType, 0);
    }

    public void OnClickFormation()
    {
        SetVisibleComparePopup(false);

        SceneManager.Instance.ShowTeamManagePopup(MatchType, 1);
    }

    public void OnClickSimulateLeague()
    {
        if ( MatchType == MatchTypes.League )
        {
            SimulateLeagueBattle();
        }
        else if ( MatchType == MatchTypes.Tournament )
        {
            SimulateTournamentBattle();
        }
    }

    private void SimulateLeagueBattle()
    {
        // The setting is stored on GamePlayer before the scene change starts.
        SetMatchSetting(MatchTypes.League);

        SceneManager.Instance.ChangeScene("SceneBattleLeague", false);
    }

    private void SimulateTournamentBattle()
    {
        SetMatchSetting(MatchTypes.Tournament);

        SceneManager.Instance.ChangeScene("SceneBattleTournament", false);
    }

    /// <summary>
    /// Uses the on-screen cards, stance and target, not the stored set. A league panel without an
    /// opponent id reads VS_TEAM_NO from the schedule without a null check; tournament needs
    /// OpponentId.
    /// </summary>
    private void SetMatchSetting(MatchTypes matchType)
    {
        if (matchType == MatchTypes.League)
        {
            int opponentId = 0;
            if ( !OpponentId.HasValue )
            {
                var schedule = GamePlayer.Instance.LeagueComponent.GetSchedule(this.Day, this.Hour);
                opponentId = schedule.VS_TEAM_NO;
            }
            else
            {
                opponentId = OpponentId.Value;
            }

            var setting = MatchSettingUtility.CreateLeagueSetting(opponentId, SelectedCardIdList,
                                                                  tactics.Order, tactics.InitialTargetHeroId);
            GamePlayer.Instance.CurrentMatchSetting = setting;

        }
        else if (matchType == MatchTypes.Tournament)
        {
            var setting = MatchSettingUtility.CreateTournamentSetting(OpponentId.Value, SelectedCardIdList,
                                                                     tactics.Order, tactics.InitialTargetHeroId);
            GamePlayer.Instance.CurrentMatchSetting = setting;
        }
    }

    public void OnButtonCompareTeamPower()
    {
        // Toggles on activeSelf of the popup object.
        SetVisibleComparePopup(!ComparePopup.gameObject.activeSelf);
    }

    public void OnButtonComparePopupClose()
    {
        SetVisibleComparePopup(false);
    }

    public void OnClickTeamAnaylsis(TeamComparePanel_TeamUnit team)
    {
        if ( this.OpponentId.HasValue )
        {
            // The last argument is true when the clicked unit is the player's own team.
            SceneManager.Instance.ShowTeamAnalysisPopup(this.MatchType, this.OpponentId.Value, team == teamUnit[0]);
        }
        else
        {
            LeagueHour schedule = GamePlayer.Instance.LeagueComponent.GetSchedule(this.Day, this.Hour);
            // Reads VS_TEAM_NO without a null check on the schedule.
            SceneManager.Instance.ShowTeamAnalysisPopup(this.MatchType, schedule.VS_TEAM_NO, team == teamUnit[0]);
        }
    }

    public void OnClickCombatGuideButton()
    {
        if ( GuidePopupPrefab != null )
        {
            // Refreshes GuideTargetType before the popup is initialized with it.
            DecideGuideButtonEnabled();

            if ( GuidePopupObj == null )
            {
                GuidePopupObj = NGUITools.AddChild(GuideParentTr.gameObject, GuidePopupPrefab);
            }

            if ( GuidePopupObj != null )
            {
                GuidePopupObj.SetActive(true);

                LeagueHour schedule = GamePlayer.Instance.LeagueComponent.GetSchedule(this.Day, this.Hour);

                // Without a schedule the popup is shown but not initialized.
                if ( schedule != null )
                {
                    GuidePopupObj.GetComponent<CombatGuidePopup>().InitLeagueSetup(GuideTargetType, schedule.VS_TEAM_NO);
                }
            }
        }
    }

    /// <summary>
    /// Returns 0 for no change, 1 when a card is set or replaced, 2 when a card is removed.
    /// Examples: previous 5 and new 5 give 0 with cardId 5; 5 and 0 give 2 with cardId 5; 5 and 7
    /// give 1 with cardId 7; 0 and 7 give 1 with cardId 7.
    /// </summary>
    private int CardChangeCode(int slot, int previousCardId, out int cardId)
    {
        cardId = 0;
        int new_cardId = 0;
        // A missing selector counts as new card 0.
        if ( cardSelect != null )
        {
            new_cardId = this.cardSelect.GetCard(slot);
        }

        cardId = previousCardId;

        if ( previousCardId == new_cardId )
        {
            return 0;
        }
        else
        {
            if ( previousCardId != 0 )
            {
                if ( new_cardId == 0 )
                {
                    cardId = previousCardId;
                    return 2;
                }
                else
                {
                    cardId = new_cardId;
                    return 1;
                }
            }
            else
            {
                if ( new_cardId != 0 )
                {
                    cardId = new_cardId;
                    return 1;
                }
                return 0;
            }
        }
    }

    private void SetVisibleComparePopup(bool visible)
    {
        // Both objects are toggled together, so the selected marker always matches the popup.
        ComparePopup.gameObject.SetActive(visible);
        comparePopupSelected.SetActive(visible);

        if ( visible )
        {
            if ( MatchType == MatchTypes.League )
            {
                // With no opponent id, the schedule's opponent is used; without a schedule, the
                // day/hour/set overload is used.
                if ( !OpponentId.HasValue )
                {
                    var schedule = GamePlayer.Instance.LeagueComponent.GetSchedule(this.Day, this.Hour);
                    if ( schedule != null )
                    {
                        ComparePopup.SetParameter(MatchType, schedule.VS_TEAM_NO);
                    }
                    else
                    {
                        ComparePopup.SetParameter(Day, Hour, SetNo);
                    }
                }
                else
                {
                    ComparePopup.SetParameter(MatchType, OpponentId.Value);
                }
            }
            else
            {
                // Tournament and any other match type read OpponentId.Value.
                ComparePopup.SetParameter(MatchType, OpponentId.Value);
            }
            
            // Init runs after SetParameter so the popup builds from the new parameters.
            ComparePopup.Init();
        }
    }

    /// <summary>
    /// Returns the drag handler's result; on success it refreshes the visible compare popup's gauge
    /// and graph and the formation icons.
    /// </summary>
    public bool ChangeTeamhero(GameObject surface)
    {
        if ( dragHandler.ChangeTeamhero(surface) )
        {
            if ( this.ComparePopup != null && this.ComparePopup.gameObject.activeInHierarchy )
            {
                ComparePopup.SetConditionGauge(true);
                ComparePopup.RefreshGraph();
            }

            SetMyFormationInfo();

            return true;
        }
        else
        {
            return false;
        }
    }

    private void SetupTactics()
    {
        // For a league panel None implies a schedule exists, so the schedule below is read without
        // a check.
        if ( disableReason == ModifyDisabledReason.None )
        {
            if ( MatchType == MatchTypes.League )
            {
                cardSelect.InitLeague(Day, Hour, SetNo);

                HeroOrder eCurrentTeamStance = HeroOrder.Defensive;
                int nInitialTarget          = -1;

                var schedule = GamePlayer.Instance.LeagueComponent.GetSchedule(Day, Hour);
                eCurrentTeamStance = (HeroOrder)schedule.GetTeamStance(SetNo);
                nInitialTarget     = schedule.GetTeamTargetHero(SetNo);

                tactics.Initialize();
                tactics.SetTeamOrder(eCurrentTeamStance);

                // A stored target of 0 means none, so no thumb is marked.
                if ( nInitialTarget != 0 )
                {
                    ChangeInitialTarget(nInitialTarget, false);
                }
            }
            else
            {
                // Opened with the tournament opponent id, so it must be set.
                cardSelect.Open(MatchType, OpponentId.Value, SetNo); // 순위전만 하고, 대진표에서만 열림

                HeroOrder eCurrentTeamStance = HeroOrder.Defensive;
                int nInitialTarget          = -1;

                var MyInfo = GamePlayer.Instance.TournamentComponent.GetMyPlayerInfo();

                // Without player info the tactics are not reinitialized and keep their previous
                // state.
                if ( MyInfo != null )
                {
                    eCurrentTeamStance = (HeroOrder)( int )MyInfo.TeamStance;
                    nInitialTarget     = MyInfo.TargetHero;

                    tactics.Initialize();
                    tactics.SetTeamOrder(eCurrentTeamStance);

                    if ( nInitialTarget != 0 )
                    {
                        ChangeInitialTarget(nInitialTarget, false);
                    }
                }
            }

            // The selector is shown for every editable match after its data is loaded.
            cardSelect.gameObject.SetActive(true);
        }
        else
        {
            // Locked: cards hidden, and the tactics show no target, a Defensive stance and the
            // lock reason.
            cardSelect.gameObject.SetActive(false);

            if ( tactics != null )
            {
                tactics.Initialize(-1, HeroOrder.Defensive, disableReason);
            }
        }
    }

    private void ChangeInitialTarget(int heroId, bool bAnimation)
    {
        // Ignores clicks while editing is locked.
        if ( disableReason != ModifyDisabledReason.None )
        {
            return;
        }

        // A hero that isn't on the opponent team leaves the target unchanged.
        var targetObj = teamUnit[1].GetHeroThumbFromHeroId(heroId);
        if ( targetObj == null )
        {
            return;
        }

        HeroThumb target = targetObj.GetComponent<HeroThumb>();
        if ( target == null )
        {
            return;
        }

        // Clicking the current target clears it.
        if ( heroId == tactics.InitialTargetHeroId )
        {
            // A cleared target is stored as -1.
            heroId = -1;
            target.SetVisibleInitialTarget(false, true);
        }
        else
        {
            // Hides the previous target's marker before the new one is shown, so only one marker
            // is visible.
            if ( tactics.InitialTargetHeroId != 0 )
            {
                var beforeThumb = teamUnit[1].GetHeroThumbFromHeroId(tactics.InitialTargetHeroId);
                if ( beforeThumb != null )
                {
                    beforeThumb.GetComponent<HeroThumb>().SetVisibleInitialTarget(false, true);
                }
            }

            target.SetVisibleInitialTarget(true, bAnimation);
        }

        // Stores the new id, or -1 after a clear, with the clicked thumb.
        tactics.SetInitialTargetThumb(heroId, target);
    }
    
    private void DecideGuideButtonEnabled()
    {
        if ( GuideButtonObj == null )
        {
            return;
        }

        // After the AWAKE time, we can find the instance of TutorialManager.
        if ( TutorialManager.Instance.IsTutorialCompleted() == false )
        {
            GuideButtonObj.SetActive(false);
            return;
        }

        // Shown only for an editable league set whose opponent has a guide target type other than
        // None.
        if ( MatchType == MatchTypes.League )
        {
            if ( disableReason == ModifyDisabledReason.None )
            {
                LeagueHour schedule = GamePlayer.Instance.LeagueComponent.GetSchedule(this.Day, this.Hour);

                if ( schedule != null )
                {
                    GuideTargetType = CombatGuideUtility.Instance.DecideLeagueSetupGuideTargetType(schedule.VS_TEAM_NO);

                    GuideButtonObj.SetActive((GuideTargetType != CombatGuideUtility.LeagueSetupGuideTargetType.None));
                }
            }
            else
            {
                GuideButtonObj.SetActive(false);
            }
        }
        else
        {
            GuideButtonObj.SetActive(false);
        }
    }

    /// <summary>
    /// Marks each slot as defence or attack for the formation, initializes the five icons, places
    /// them on two rows and refreshes the buff info. An unlisted formation leaves both sets empty
    /// and the positions unmoved.
    /// </summary>
    private void SetMyFormationInfo()
    {
        FormationTypes ft = GamePlayer.Instance.TeamComponent.GetFormationType(MatchType);

        HashSet<int> kDefFormationSlots = new HashSet<int>();
        HashSet<int> kAtkFormationSlots = new HashSet<int>();
        switch (ft)
        {
        // Two_Three and Three_Two alternate rows; One_Four and Four_One put only slot 2 on its own
        // row.
        case FormationTypes.Two_Three:
            {
                kAtkFormationSlots.Add(0);
                kDefFormationSlots.Add(1);
                kAtkFormationSlots.Add(2);
                kDefFormationSlots.Add(3);
                kAtkFormationSlots.Add(4);
            }
            break;
        case FormationTypes.Three_Two:
            {
                kDefFormationSlots.Add(0);
                kAtkFormationSlots.Add(1);
                kDefFormationSlots.Add(2);
                kAtkFormationSlots.Add(3);
                kDefFormationSlots.Add(4);
            }
            break;
        case FormationTypes.One_Four:
            {
                kAtkFormationSlots.Add(0);
                kAtkFormationSlots.Add(1);
                kDefFormationSlots.Add(2);
                kAtkFormationSlots.Add(3);
                kAtkFormationSlots.Add(4);
            }
            break;
        case FormationTypes.Four_One:
            {
                kDefFormationSlots.Add(0);
                kDefFormationSlots.Add(1);
                kAtkFormationSlots.Add(2);
                kDefFormationSlots.Add(3);
                kDefFormationSlots.Add(4);
            }
            break;   
        }

        int[] heroIndexList = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(this.MatchType);
        // Exactly five slots are read, so the index list must hold at least five entries.
        for ( int i = 0; i < 5; ++i )
        {
            int heroIndex = heroIndexList[i];
            PlayerHero playerhero;
            // A slot with no hero is skipped, and its icon keeps its previous content.
            if ( GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(heroIndex, out playerhero) == false )
                continue;

            // The third argument is 3 for a defence slot and 4 for any other.
            FormationIcons[i].Init(playerhero.HeroId, playerhero.SkinId, kDefFormationSlots.Contains(i) ? 3 : 4, false);
        }

        // Y offsets of the two icon rows in local space; x steps by 36 from 187, and the One_Four and
        // Four_One layouts push the outer icons 36 further out, to 151 and 367.
        int iUpperLine = -240;
        int iLowerLine = -309;
        switch (ft)
        {
        case FormationTypes.Two_Three:
            {
                FormationIconPositions[0].transform.localPosition = new Vector3(187, iLowerLine, 0);
                FormationIconPositions[1].transform.localPosition = new Vector3(223, iUpperLine, 0);
                FormationIconPositions[2].transform.localPosition = new Vector3(259, iLowerLine, 0);
                FormationIconPositions[3].transform.localPosition = new Vector3(295, iUpperLine, 0);
                FormationIconPositions[4].transform.localPosition = new Vector3(331, iLowerLine, 0);
            }
            break;
        case FormationTypes.Three_Two:
            {
                FormationIconPositions[0].transform.localPosition = new Vector3(187, iUpperLine, 0);
                FormationIconPositions[1].transform.localPosition = new Vector3(223, iLowerLine, 0);
                FormationIconPositions[2].transform.localPosition = new Vector3(259, iUpperLine, 0);
                FormationIconPositions[3].transform.localPosition = new Vector3(295, iLowerLine, 0);
                FormationIconPositions[4].transform.localPosition = new Vector3(331, iUpperLine, 0);
            }
            break;
        case FormationTypes.One_Four:
            {
                FormationIconPositions[0].transform.localPosition = new Vector3(151, iLowerLine, 0);
                FormationIconPositions[1].transform.localPosition = new Vector3(223, iLowerLine, 0);
                FormationIconPositions[2].transform.localPosition = new Vector3(259, iUpperLine, 0);
                FormationIconPositions[3].transform.localPosition = new Vector3(295, iLowerLine, 0);
                FormationIconPositions[4].transform.localPosition = new Vector3(367, iLowerLine, 0);
            }
            break;
        case FormationTypes.Four_One:
            {
                FormationIconPositions[0].transform.localPosition = new Vector3(151, iUpperLine, 0);
                FormationIconPositions[1].transform.localPosition = new Vector3(223, iUpperLine, 0);
                FormationIconPositions[2].transform.localPosition = new Vector3(259, iLowerLine, 0);
                FormationIconPositions[3].transform.localPosition = new Vector3(295, iUpperLine, 0);
                FormationIconPositions[4].transform.localPosition = new Vector3(367, iUpperLine, 0);
            }
            break;
        }

        // The buff info is refreshed for the same match type after the icons.
        FormationBuffInfo.Init(this.MatchType);
    }
}
