/*
 * Runs a full-screen popup that shows one player hero: its thumbnail, its power, an exp or
 * grade-up gauge, a detail-stat panel and a set of tabs. Init looks the hero up by id, subscribes
 * to its change events, builds the list of hero indexes that MoveLeft and MoveRight cycle through,
 * then draws. Each change to the hero's properties redraws the whole view. Tabs other than base
 * info and achievements are created on their first toggle and only redrawn while active. While a
 * grade-up timer runs, FixedUpdate keeps refreshing a countdown in place of the level progress.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using VALMEBEX.GameLogic.Services;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pooled popup. Spawned clears the match type, and Despawned detaches the hero and the handlers
/// that OnEnable attached.
/// </summary>
public class HeroInfoPopupUI : PanelBase, IPoolableComponent
{
    #region Unity properties

    [SerializeField] private UIGrid TabButtonGrid;

    [SerializeField] private HeroInfoPopupBaseInfoUI BaseInfoTab;
	[SerializeField] private HeroInfopopupAchievementUI AchievementsTab;

    [SerializeField] private UILabel PowerValue;

    [SerializeField] private GameObject HeroThumbPosition;
    /// <summary>
    /// Created once in Awake under HeroThumbPosition and reused for every hero shown.
    /// </summary>
    private HeroThumbLarge heroThumb;

    [SerializeField] private GameObject ExpAndGradeUpParent;
    [SerializeField] private UILabel HeroLevelText;

    [SerializeField] private UILabel HeroExpRate;
    [SerializeField] private UISlider HeroExpGaugeAnim;
    [SerializeField] private UIButton ButtonExpUp;
    [SerializeField] private GameObject ButtonExpFrame;
    [SerializeField] private GameObject ButtonGradeUp;

    [SerializeField] private UISprite achievementNewIcon;

    [SerializeField] private LevelUpFlashEffectHandler LevelUpEffect;

    /// <summary>
    /// Built by LoadUIPrefabs from GaugePrefabPath. It stays null when that resource does not load
    /// as a GameObject, so every use checks it first.
    /// </summary>
    private LevelUpEffectPositionUpdater GaugeEffect;
    [SerializeField] private Transform GaugeRoot;
    [SerializeField] private string GaugePrefabPath;

    [SerializeField] private GameObject DetailStat;
    /// <summary>
    /// Index 0 is the left stat column and index 1 the right one; SetDetailStat and ShowDetailStat
    /// both index these two entries.
    /// </summary>
    [SerializeField] private UIGrid[] DetailStatGrid;

    #endregion

    #region Serialized fields

    [SerializeField] private GameObject HeroThumbPrefab;
    [SerializeField] private GameObject BiographyTabPrefab;
    [SerializeField] private GameObject RuneTabPrefab;
    [SerializeField] private GameObject SkinTabPrefab;
    [SerializeField] private GameObject SkinTabButton;

    /// <summary>
    /// SkinUI, BiographyTab and RuneTab stay null until their tab is first toggled, and
    /// DrawHeroInfo skips them until then.
    /// </summary>
    private HeroInfoPopupSkinUI SkinUI = null;

    [SerializeField] private GameObject DetailStatPrefab;

    #endregion

    private HeroInfoPopupBiographyUI BiographyTab;
    private RuneMainUI RuneTab;

    /// <summary>
    /// The hero on screen. It is set only by SubscribeHero and cleared only by
    /// UnsubscribeCurrentHero, so its event handlers are attached whenever it is non-null.
    /// </summary>
    private PlayerHero playerHeroCache;
    /// <summary>
    /// Holds hero indexes, not hero ids. Only MakeHeroIterationList rebuilds it, so moving between
    /// heroes keeps the same list.
    /// </summary>
    private List<int> HeroIterationList;

    /// <summary>
    /// The hero id, level and XP from the last completed SetHeroExp. The next call compares against
    /// them to choose between setting the gauge directly and animating it; all three start at 0.
    /// </summary>
    private int beforeHeroId;
    private int beforeLevel;
    private int beforeExp;
    /// <summary>
    /// The level shown on the label while the gauge loops. It starts at the old level and
    /// OnExpGaugeLoopUp raises it by one per loop.
    /// </summary>
    private int currentLoopLevel;

    private MatchTypes matchType;
    /// <summary>
    /// Set by SetHeroExp while the hero's grade-up start time is non-zero. It is cleared there, or
    /// by SetGradeUpInfo once no time is left.
    /// </summary>
    private bool updateGradeUpTime;
    /// <summary>
    /// The current hero's position in HeroIterationList, or -1 when it is not there. DrawHeroInfo
    /// recomputes it after every draw.
    /// </summary>
    private int currentIterationIndex = -1;

    /// <summary>
    /// Holds one row per stat type, created on the first SetDetailStat and reused after that. A row
    /// stays in the column where it was first made, and each key gets only one row across both
    /// columns.
    /// </summary>
    private Dictionary<ItemStatType, HeroInfoPopupDetailStatUnitUI> DetailStatUIs = new Dictionary<ItemStatType, HeroInfoPopupDetailStatUnitUI>();

    /// <summary>
    /// Falls back to 0 when no hero is cached.
    /// </summary>
    private int currentHeroId
    {
        get
        {
            if (playerHeroCache != null)
            {
                return playerHeroCache.HeroId;
            }

            return 0;
        }
    }

    /// <summary>
    /// Falls back to 0 when no hero is cached, and MakeHeroIterationList then uses that 0 as the
    /// hero index.
    /// </summary>
    private int currentHeroIndex
    {
        get
        {
            if (playerHeroCache != null)
            {
                return playerHeroCache.HeroIndex;
            }

            return 0;
        }
    }

    /// <summary>
    /// Awake creates the thumbnail only once and loads the gauge effect before InitActivationUI, so
    /// that InitActivationUI can hide it. The skin tab button is shown only while the "skin"
    /// feature check passes.
    /// </summary>
    private void Awake()
    {
        panelType = PanelType.FullScreen;

        if (heroThumb == null)
        {
            GameObject newHeroThumb = NGUITools.AddChild(HeroThumbPosition, HeroThumbPrefab);
            heroThumb = newHeroThumb.GetComponent<HeroThumbLarge>();
        }

        LoadUIPrefabs();

        InitActivationUI();

        if (SkinTabButton)
        {
            SkinTabButton.SetActive(FeatureManager.Instance.CheckFeature("skin"));
        }
    }

    /// <summary>
    /// Sets the starting layout: only the base info tab is visible, and the detail stats and
    /// level-up effects are hidden. Tabs not yet created are skipped.
    /// </summary>
    private void InitActivationUI()
    {
        DetailStat.SetActive(false);
		AchievementsTab.gameObject.SetActive(false);

		if (BiographyTab != null)
		{
			BiographyTab.gameObject.SetActive(false);
		}

		if (RuneTab != null)
		{
			RuneTab.gameObject.SetActive(false);
		}

		BaseInfoTab.gameObject.SetActive(true);

        LevelUpEffect.gameObject.SetActive(false);
        if (GaugeEffect)
        {
            GaugeEffect.gameObject.SetActive(false);
        }
    }

    private void LoadUIPrefabs()
    {
        // The instance is parented under GaugeRoot and starts hidden. Its updater is given the
        // UIProgressBar found on GaugeRoot and a horizontal offset of 100.
        GameObject GaugeEffectPrefab = ResourceWrapper.Load(GaugePrefabPath) as GameObject;
        if (GaugeEffectPrefab != null)
        {
            GameObject effect = Object.Instantiate(GaugeEffectPrefab);
            effect.transform.parent = GaugeRoot;
            effect.SetActive(false);

            GaugeEffect = effect.GetComponent<LevelUpEffectPositionUpdater>();
            GaugeEffect.ExpProgressBar = GaugeRoot.GetComponent<UIProgressBar>();
            GaugeEffect.OffsetX = 100;
        }
    }

	#region Callbacks

	/// <summary>
	/// The base-tab and mission handlers attached here are removed in Despawned, while the
	/// skin-thumb listener is removed in OnDisable. The battlefield is hidden while the popup is
	/// shown.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();

        TabButtonGrid.Reposition();

        SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);

        if (BaseInfoTab != null)
        {
            BaseInfoTab.ButtonClicked += BaseInfoTab_ButtonClicked;
        }

        GamePlayer.Instance.MissionComponent.HeroMissionAllRewarded += heroInfoPopupUI_HeroMissionAllRewarded;
        GamePlayer.Instance.MissionComponent.HeroMissionCompleted += heroInfoPopupUI_HeroMissionCompleted;

        MessagingSystem.Instance.TriggerMessage(new HideBattlefieldMessage(true));

        MessagingSystem.Instance.AttachListener(typeof(TouchSkinThumbMessage), HandleTouchSkinThumbMessage);
	}

    /// <summary>
    /// Shows the battlefield again. The listener is detached only while the messaging singleton
    /// reports itself alive, and base.OnDisable runs last.
    /// </summary>
    protected override void OnDisable()
	{
        MessagingSystem.Instance.TriggerMessage(new HideBattlefieldMessage(false));

        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(TouchSkinThumbMessage), HandleTouchSkinThumbMessage);
        }

        base.OnDisable();
	}

	/// <summary>
	/// Previews the chosen skin on the thumbnail only; the hero's own SkinId is left untouched, so
	/// the next full redraw shows the hero's skin again. Other message types are ignored, and the
	/// handler returns true in every case.
	/// </summary>
	private bool HandleTouchSkinThumbMessage(BaseMessage msg)
	{
        TouchSkinThumbMessage rMsg = msg as TouchSkinThumbMessage;

		if (rMsg != null)
		{
            SetHeroThumb(rMsg.SelectedSkinId);
		}

		return true;
	}

	//-----------------------------------

	public void Spawned()
	{
        matchType = MatchTypes.None;
	}

	public void Despawned()
	{
        UnsubscribeCurrentHero();

        if (BaseInfoTab != null)
        {
            BaseInfoTab.ButtonClicked -= BaseInfoTab_ButtonClicked;
        }

        GamePlayer.Instance.MissionComponent.HeroMissionAllRewarded -= heroInfoPopupUI_HeroMissionAllRewarded;
        GamePlayer.Instance.MissionComponent.HeroMissionCompleted -= heroInfoPopupUI_HeroMissionCompleted;
    }

    /// <summary>
    /// Refreshes the grade-up countdown and gauge on every physics step while the flag is set.
    /// </summary>
    void FixedUpdate()
    {
        if (updateGradeUpTime)
        {
            SetGradeUpInfo();
        }
    }

	#endregion

    #region Public Methods

    /// <summary>
    /// The hero is subscribed before the list is built because MakeHeroIterationList reads
    /// currentHeroIndex from the cache. If the lookup returns null, the previous hero is still
    /// released, the cache stays null and DrawHeroInfo draws nothing.
    /// </summary>
    public void Init(int heroId, MatchTypes matchType)
    {
        this.matchType = matchType;

        PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHeroFromId(heroId);

        if (playerHeroCache != null)
        {
            UnsubscribeCurrentHero();
        }

        SubscribeHero(playerHero);

        MakeHeroIterationList(matchType);

        DrawHeroInfo(playerHeroCache);
    }

    /// <summary>
    /// If the hero is in a team for this mode (the arena team for Arena, the match-type team
    /// otherwise), the list is that team's indexes in team order. Otherwise it is every hero
    /// outside a team, sorted by the player's reserve sort settings, or only the current hero if
    /// that set is empty or null. For example, with reserves at indexes 3, 7 and 9 sorted as 9, 3,
    /// 7 and hero 3 shown, moving right shows hero 7.
    /// </summary>
    private void MakeHeroIterationList(MatchTypes matchType)
    {
        if (matchType == MatchTypes.Arena)
        {
            int teamIndex = -1;
            // The out parameter receives which arena team holds the hero; that number picks the
            // team list.
            if (GamePlayer.Instance.ArenaComponent.IsInArenaTeam(currentHeroIndex, out teamIndex))
            {
                IList<int> teamHeroIndexes = GamePlayer.Instance.ArenaComponent.FindTeamHeroIndexList(teamIndex);
                HeroIterationList = new List<int>(teamHeroIndexes);
            }
            else
            {
                HeroIterationList = new List<int>();

                Dictionary<int, PlayerHero> reservedHeroes = GamePlayer.Instance.ArenaComponent.GetAllHeroesNotInArenaTeam();
                if (reservedHeroes != null && reservedHeroes.Count > 0)
                {
                    IEnumerable<PlayerHero> reservedHeroGrp = HeroSortUtility.SortHeroes(reservedHeroes.Values, GamePlayer.Instance.ReserveHeroesSortPriority,
                                                                                   GamePlayer.Instance.ReserveHeroesSortOrder,
                                                                                   GamePlayer.Instance.ReserveHeroesHeroType);
                    foreach (PlayerHero eachHero in reservedHeroGrp)
                    {
                        HeroIterationList.Add(eachHero.HeroIndex);
                    }
                }
                else
                {
                    HeroIterationList.Add(currentHeroIndex);
                }
            }
        }
        else
        {
            if (GamePlayer.Instance.TeamComponent.IsHeroInTeam(matchType, currentHeroIndex) == true)
            {
                int[] teamHeroIndexes = GamePlayer.Instance.TeamComponent.GetPlayerTeamHeroIndexes(matchType);
                HeroIterationList = new List<int>(teamHeroIndexes);
            }
            else
            {
                HeroIterationList = new List<int>();

                Dictionary<int, PlayerHero> reservedHeroes = GamePlayer.Instance.GetHeroesNotInTeam(matchType);
                if (reservedHeroes != null && reservedHeroes.Count > 0)
                {
                    IEnumerable<PlayerHero> reservedHeroGrp = HeroSortUtility.SortHeroes(reservedHeroes.Values, GamePlayer.Instance.ReserveHeroesSortPriority,
                                                                                   GamePlayer.Instance.ReserveHeroesSortOrder,
                                                                                   GamePlayer.Instance.ReserveHeroesHeroType);
                    foreach (PlayerHero eachHero in reservedHeroGrp)
                    {
                        HeroIterationList.Add(eachHero.HeroIndex);
                    }
                }
                else
                {
                    HeroIterationList.Add(currentHeroIndex);
                }
            }

            // Only this branch sets the index here; for both modes, the DrawHeroInfo that follows
            // in Init sets it again.
            currentIterationIndex = (playerHeroCache != null) ? HeroIterationList.IndexOf(playerHeroCache.HeroIndex) : -1;
        }
    }

    #endregion

    #region Private Methods

    private void ChangePlayerHero(PlayerHero newHero)
    {
        // If newHero is null, the current hero stays subscribed and the popup keeps the old drawing.
        if (newHero == null)
        {
            return;
        }

        // The old hero is released first so that its later events no longer redraw this popup.
        if (playerHeroCache != null)
        {
            UnsubscribeCurrentHero();
        }
        SubscribeHero(newHero);
        DrawHeroInfo(playerHeroCache);
	}

    /// <summary>
    /// A null hero leaves the cache and the subscriptions as they were.
    /// </summary>
    private void SubscribeHero(PlayerHero playerHero)
    {
        if (playerHero != null)
        {
            playerHeroCache = playerHero;
            playerHeroCache.PropertyChanged += playerHeroCache_PropertyChanged;
            playerHeroCache.ConditionChanged += playerHeroCache_ConditionChanged;
        }
    }

    /// <summary>
    /// The cache is nulled even when it was already null.
    /// </summary>
    private void UnsubscribeCurrentHero()
    {
        if (playerHeroCache != null)
        {
            playerHeroCache.PropertyChanged -= playerHeroCache_PropertyChanged;
            playerHeroCache.ConditionChanged -= playerHeroCache_ConditionChanged;
        }

        playerHeroCache = null;
    }

    /// <summary>
    /// A condition change redraws only the thumbnail's condition and the base tab's condition info,
    /// not the whole popup.
    /// </summary>
    private void playerHeroCache_ConditionChanged(object sender, System.EventArgs e)
    {
        heroThumb.DrawCondition(playerHeroCache.ConditionStep);
        BaseInfoTab.SetConditionInfo(playerHeroCache.ConditionStep);
    }

    /// <summary>
    /// Any button click reported by the base info tab closes the detail-stat panel if it is open.
    /// </summary>
    private void BaseInfoTab_ButtonClicked(object sender, System.EventArgs e)
    {
        if (DetailStat.activeInHierarchy == true)
        {
            ShowDetailStat(false);
        }
    }

    /// <summary>
    /// Every property change runs the full redraw, including SetHeroExp, which compares against the
    /// stored before values to animate XP gains.
    /// </summary>
    private void playerHeroCache_PropertyChanged(object sender, System.EventArgs e)
    {
        if (playerHeroCache == null)
        {
            return;
        }

        DrawHeroInfo(playerHeroCache);
    }

    /// <summary>
    /// Events for other heroes are ignored. The achievements grid is refreshed only while that tab
    /// is active and enabled; otherwise it is rebuilt when the tab is next toggled on.
    /// </summary>
    private void heroInfoPopupUI_HeroMissionCompleted(object sender, HeroMissionEventArgs e)
    {
        if (e.HeroIndex == currentHeroIndex)
        {
            EnableAchievementNewIcon();

            if (AchievementsTab.isActiveAndEnabled)
            {
                AchievementsTab.RefreshGrid();
            }
        }
    }

    /// <summary>
    /// Hides the new-mission icon once every mission of the shown hero is rewarded, and refreshes
    /// the grid the same way as the completed handler.
    /// </summary>
    private void heroInfoPopupUI_HeroMissionAllRewarded(object sender, HeroMissionEventArgs e)
    {
        if (e.HeroIndex == currentHeroIndex)
        {
            DisableAchievementNewIcon();

            if (AchievementsTab.isActiveAndEnabled)
            {
                AchievementsTab.RefreshGrid();
            }
        }
    }

	/// <summary>
	/// The thumbnail, power, exp and detail stats are always drawn, but each tab only while it is
	/// active, since a tab is initialised when it is toggled on. At the end the index is
	/// recomputed. If the hero is missing from the list it becomes -1: MoveRight then goes to entry
	/// 0 and MoveLeft to the last entry.
	/// </summary>
	private void DrawHeroInfo(PlayerHero playerHero)
	{
        if (playerHero == null)
        {
            return;
        }

        InitCommonInfo(playerHero);

        SetAchievmentNewIcon();
        SetDetailStat(playerHeroCache);

        if (BaseInfoTab.gameObject.activeSelf == true)
		{
			BaseInfoTab.InitBaseInfo(playerHero);
		}

		if (AchievementsTab.gameObject.activeSelf == true)
		{
			AchievementsTab.Init(playerHero);
		}

		if (BiographyTab != null && BiographyTab.gameObject.activeSelf == true)
		{
			BiographyTab.Init(playerHero.HeroId);
		}

		if (RuneTab != null && RuneTab.gameObject.activeSelf)
		{
			RuneTab.Init(playerHero);
		}

        if (SkinUI != null && SkinUI.gameObject.activeSelf)
        {
            SkinUI.Init(playerHero);
        }

        currentIterationIndex = HeroIterationList.FindIndex(index => index == playerHero.HeroIndex);
	}

    /// <summary>
    /// Reactivates the thumbnail if it was hidden before drawing it.
    /// </summary>
    private void InitCommonInfo(PlayerHero playerHero)
    {
        if (heroThumb.isActiveAndEnabled == false)
        {
            heroThumb.gameObject.SetActive(true);
        }

        SetHeroThumb();
        SetHeroPower(playerHero);
        SetHeroExp(playerHero);
    }

    /// <summary>
    /// Draws the hero's own skin; the overload below draws a chosen skin for previews.
    /// </summary>
    private void SetHeroThumb()
    {
        if (heroThumb != null && playerHeroCache != null)
        {
            heroThumb.InitWithSkin(playerHeroCache.HeroId, playerHeroCache.SkinId, false);
        }
    }

    private void SetHeroThumb(int skinId)
    {
        if (heroThumb != null && playerHeroCache != null)
        {
            heroThumb.InitWithSkin(playerHeroCache.HeroId, skinId, false);
        }
    }

    /// <summary>
    /// Power is asked for the current match type, so the same hero can show a different value in
    /// another mode. "N0" adds group separators under the current culture, for example 12345 as
    /// 12,345.
    /// </summary>
    private void SetHeroPower(PlayerHero playerHero)
	{
		int OffensePower = GamePlayer.Instance.GetBattlePower(matchType, playerHero.HeroIndex);
		PowerValue.text = OffensePower.ToString("N0");
	}

	/// <summary>
	/// The ratio is XP divided by the next level's requirement for the hero's grade. For example, a
	/// grade 2 hero at level 10 with 300 XP, where the level 11 entry needs 1200 for grade 2, gives
	/// 0.25, shown as 25 percent. Afterwards the hero, level and XP are stored for the next call's
	/// animation check.
	/// </summary>
	private void SetHeroExp(PlayerHero playerHero)
	{
        ButtonExpFrame.SetActive(true);

		int HeroMaxLevel = HeroGradeUpCsvRepository.Instance.FindHeroMaxLevel(playerHero.Grade);

        float expRatio = 0f;
		if (playerHero.Level < HeroMaxLevel)
		{
			// If there is no entry for the next level, the ratio stays 0.
			HeroLevelupTable table = A.HeroLevelupRepository.Instance.Find(playerHero.Level + 1);
			if (table != null)
			{
                expRatio = (float)playerHero.XP / (float)table.ExpForGrade[playerHero.Grade];
			}

			NGUIService.SetUIButtonSprite("NewGameUI", "CBT_Button/HeroGrowthBTN", ButtonExpUp);
			ButtonExpUp.normalSprite = "CBT_Button/HeroGrowthBTN";
			ButtonGradeUp.SetActive(false);
		}
		else
		{
			// At max level the gauge is full. Below grade 6 the button gets the up sprite, and the
			// grade-up button appears only if no grade-up timer is running; at grade 6 or higher
			// the disabled sprite is used.
			expRatio = 1.0f;

			string LabelText = "CBT_Button/";

			if (playerHero.Grade < 6)
			{
				LabelText += "HeroGrowthBTN_Up";

                if (playerHero.GradeUpStartTime > 0)
                {
                    ButtonGradeUp.SetActive(false);
                }
                else
                {
                    ButtonGradeUp.SetActive(true);
                    ButtonExpFrame.SetActive(false);
                }
			}
			else
			{
				ButtonGradeUp.SetActive(false);
				LabelText += "HeroGrowthBTN_Dis";
			}
			
			NGUIService.SetUIButtonSprite("NewGameUI", LabelText, ButtonExpUp);
		}

		// The collider is off only when the hero is both at max level and at grade 6 or higher,
		// which leaves the button unclickable.
		BoxCollider collider = ButtonExpUp.GetComponent<BoxCollider>();
		if (collider != null)
		{
			collider.enabled = (playerHero.Level < HeroMaxLevel || playerHero.Grade < 6);
		}

        if( LevelUpEffect != null)
        {
            LevelUpEffect.gameObject.SetActive(false);
        }

        if (GaugeEffect != null)
        {
            GaugeEffect.gameObject.SetActive(false);
        }

        // While a grade-up is underway, the level label shows text 10302 and the method returns
        // here. The before values are therefore not updated, and the gauge and rate label are left
        // for SetGradeUpInfo to fill.
        if (playerHero.GradeUpStartTime != 0)
        {
            updateGradeUpTime = true;

            HeroLevelText.text = GameData.UITextRepository.Instance.GetText(10302);
            return;
        }
        else
        {
            updateGradeUpTime = false;
        }
        

        // Restores the button sprite's tint whenever the button can still be used.
        if (playerHero.Level < HeroMaxLevel || playerHero.Grade < 6)
		{
			UISprite eventSprite = ButtonExpUp.GetComponent<UISprite>();
			if (eventSprite != null)
			{
				eventSprite.color = Color.white;
			}
		}

        bool equalLevelExp = false;

        // Animates only for the same hero whose level did not drop and whose XP changed. For
        // example, going from level 5 with 100 XP to level 7 with 40 XP animates, whereas
        // switching heroes or an unchanged XP sets the gauge directly.
        if ((beforeHeroId == playerHero.HeroId) &&
            (beforeLevel <= playerHero.Level) &&
            (beforeExp != playerHero.XP))
            equalLevelExp = true;

        if (!equalLevelExp)
		{
            HeroExpGaugeAnim.barAnimation = false;            
            // At or above max level the label shows text 10302; otherwise it shows text 10301
            // filled with the level.
            HeroLevelText.text = (playerHero.Level >= HeroMaxLevel) ? GameData.UITextRepository.Instance.GetText(10302) : GameData.UITextRepository.Instance.GetText(10301, playerHero.Level.ToString());
            HeroExpRate.text = expRatio.ToString("P0");
            HeroExpGaugeAnim.value = expRatio;
        }
        else
        {
            if ((playerHero.Level - beforeLevel) < 0 && beforeExp == playerHero.XP)
            {
                return;
            }

            HeroExpGaugeAnim.barAnimation = true;
            HeroExpGaugeAnim.loopAnimation = true;
            HeroExpGaugeAnim.loopBackward = false;
            // The number of gauge wraps is the number of levels gained: from 5 to 7 that is 2, or
            // 1 if 7 is the max level.
            HeroExpGaugeAnim.loopCount = (playerHero.Level == HeroMaxLevel) ? (playerHero.Level - beforeLevel) - 1 : (playerHero.Level - beforeLevel);

            // The label starts at the old level and climbs through OnExpGaugeLoopUp as the gauge
            // wraps.
            currentLoopLevel = beforeLevel;

            HeroLevelText.text = GameData.UITextRepository.Instance.GetText(10301, currentLoopLevel.ToString());
            HeroExpGaugeAnim.value = expRatio;

            // Shows and positions the gauge effect at the end of the frame rather than at once.
            StartCoroutine(PlayGaugeEffect());
        }

        beforeHeroId = playerHero.HeroId;
        beforeLevel = playerHero.Level;
        beforeExp = playerHero.XP;
    }

    IEnumerator PlayGaugeEffect()
    {
        yield return new WaitForEndOfFrame();

        if (GaugeEffect != null)
        {
            GaugeEffect.gameObject.SetActive(true);
            GaugeEffect.UpdateLevelUpEffectPosition();
        }
    }

    /// <summary>
    /// Writes the gauge's current interpolated value to the rate label as a whole percentage.
    /// </summary>
    public void UpdateExpRatio()
    {
        HeroExpRate.text = HeroExpGaugeAnim.mLerpValue.ToString("P0");
    }

    private void SetGradeUpInfo()
    {
        // Despite its name, remainTime holds the time passed since the grade-up started, measured
        // against the server time.
        System.DateTime gradeUpTime = TimeService.UnixTimeStampToServerTime(playerHeroCache.GradeUpStartTime);
        System.TimeSpan remainTime = GamePlayer.Instance.serverTime - gradeUpTime;

        HeroClientCSV heroClientTable = HeroClientCSVRepository.Instance.Find(playerHeroCache.HeroId);
        if (heroClientTable == null)
            return;

        HeroGradeUpCostCsv gradeUpCost = A.HeroGradeUpCostRepository.Instance.Find(heroClientTable.GradeUpType, playerHeroCache.Grade);
        if (gradeUpCost == null)
            return;

        int timePerGradeUpTicket = GameConstantSQLiteRepository.Instance.GetInt("TimePerGradeUpTicket", 0);

        // The total is tickets times minutes per ticket times 60 seconds. For example, 3 tickets
        // at 20 minutes give 3600 seconds, and 900 seconds elapsed put the gauge at 0.25. If the
        // constant is missing, GetInt returns its default of 0.
        float totalRequiredSec = gradeUpCost.MaterialAmount * timePerGradeUpTicket * 60;

        float sec = (float)remainTime.TotalSeconds / totalRequiredSec;

        HeroExpGaugeAnim.barAnimation = false;
        HeroExpGaugeAnim.loopAnimation = false;
        HeroExpGaugeAnim.value = sec;
        string coolTimeString = string.Empty;

        // Whole seconds still left, truncated: 3600 minus 900 gives 2700, which becomes 45 minutes
        // and 0 seconds.
        int remainIndex = (int)(totalRequiredSec - remainTime.TotalSeconds);
        if (remainIndex > 0)
        {
            System.TimeSpan remainSpan = System.TimeSpan.FromSeconds(remainIndex);

            // Days, hours and minutes appear only when non-zero, while seconds always appear,
            // followed by text 11007.
            if (remainSpan.Days > 0)
            {
                coolTimeString += remainSpan.Days.ToString() + GameData.UITextRepository.Instance.GetText(11004) + " ";
            }

            if (remainSpan.Hours > 0)
            {
                coolTimeString += remainSpan.Hours.ToString() + GameData.UITextRepository.Instance.GetText(11000) + " ";
            }

            if (remainSpan.Minutes > 0)
            {
                coolTimeString += remainSpan.Minutes.ToString() + GameData.UITextRepository.Instance.GetText(11001) + " ";
            }

            coolTimeString += remainSpan.Seconds.ToString() + GameData.UITextRepository.Instance.GetText(11002) + " " + GameData.UITextRepository.Instance.GetText(11007);
        }
        else
        {
            // Once no time is left, a fixed completion literal is shown and FixedUpdate stops
            // polling.
            coolTimeString = "완료되었습니다";
            updateGradeUpTime = false;
        }

        HeroExpRate.text = coolTimeString;
    }

    /// <summary>
    /// Builds six rows for each column. Each row holds a formatted value and a flag that is true
    /// when the current stat equals the hero's default stat, or, for the two equipment rows, when
    /// the equipment sum is zero. HP uses "D0", most values "F0", the speeds "F2", and critical and
    /// evade chances "P", so 0.15 shows as 15.00 percent under a typical culture.
    /// </summary>
    private void SetDetailStat(PlayerHero playerHero)
    {
        Battle.HeroStats defaultStat = playerHero.DefaultStat;
        Battle.HeroStats playerStat = playerHero.CurrentStat;

        float equipHp = playerHero.EquipmentSumOf(ItemStatType.MaxHitPointAbsolute);
        float equipSpeed = playerHero.EquipmentSumOf(ItemStatType.AttackSpeedProportion);

        GameObject leftStatGrid = DetailStatGrid[0].gameObject;
        GameObject rightStatGrid = DetailStatGrid[1].gameObject;

        List<HeroInfoPopupDetailStatInfo> leftDetailStatInfoList = new List<HeroInfoPopupDetailStatInfo>();
        leftDetailStatInfoList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.MaxHitPointAbsolute, playerStat.MaxHitPoint.ToString("D0"), (playerStat.MaxHitPoint == defaultStat.MaxHitPoint)));
        leftDetailStatInfoList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.PhysicalAttackAbsolute, playerStat.PhysicalAttack.ToString("F0"), (playerStat.PhysicalAttack == defaultStat.PhysicalAttack)));
        leftDetailStatInfoList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.ArmorAbsolute, playerStat.Armor.ToString("F0"), (playerStat.Armor == defaultStat.Armor)));
        leftDetailStatInfoList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.MagicAttackAbsolute, playerStat.MagicAttack.ToString("F0"), (playerStat.MagicAttack == defaultStat.MagicAttack)));
        leftDetailStatInfoList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.MagicResistAbsolute, playerStat.MagicResist.ToString("F0"), (playerStat.MagicResist == defaultStat.MagicResist)));
        // The equipment's HP row has a key of its own: under the hero's HP's it took that row's slot.
        leftDetailStatInfoList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.MaxHitPointProportion, equipHp.ToString("F0"), (equipHp == 0f)));

        List<HeroInfoPopupDetailStatInfo> rightDetailStatInfoList = new List<HeroInfoPopupDetailStatInfo>();
        rightDetailStatInfoList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.AttackSpeedProportion, equipSpeed.ToString("F0"), (equipSpeed == 0f)));
        rightDetailStatInfoList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.AttackSpeedAbsolute, playerStat.AttackSpeed.ToString("F2"), (playerStat.AttackSpeed == defaultStat.AttackSpeed)));
        rightDetailStatInfoList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.MaxMoveSpeedProportion, playerStat.MaxSpeed.ToString("F2"), (playerStat.MaxSpeed == defaultStat.MaxSpeed)));
        rightDetailStatInfoList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.CriticalPowerAbsolute, playerStat.CriticalPower.ToString("P"), (playerStat.CriticalPower == defaultStat.CriticalPower)));
        rightDetailStatInfoList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.CriticalChanceAbsolute, playerStat.CriticalChance.ToString("P"), (playerStat.CriticalChance == defaultStat.CriticalChance)));
        rightDetailStatInfoList.Add(new HeroInfoPopupDetailStatInfo(ItemStatType.EvadeChanceAbsolute, playerStat.EvadeChance.ToString("P"), (playerStat.EvadeChance == defaultStat.EvadeChance)));

        // Looks up the row for each stat type and creates it under the left grid only the first
        // time. If the prefab has no row component, that stat is skipped for this call.
        foreach (HeroInfoPopupDetailStatInfo leftInfo in leftDetailStatInfoList)
        {
            HeroInfoPopupDetailStatUnitUI statUnitUI = null;
            if (!DetailStatUIs.TryGetValue(leftInfo.statType, out statUnitUI))
            {
                GameObject slotOjb = NGUITools.AddChild(leftStatGrid, DetailStatPrefab);
                statUnitUI = slotOjb.GetComponent<HeroInfoPopupDetailStatUnitUI>();
                if (statUnitUI != null)
                {
                    DetailStatUIs.Add(leftInfo.statType, statUnitUI);
                }
                else
                {
                    continue;
                }
            }

            statUnitUI.Init(leftInfo.statType, leftInfo.statValue, leftInfo.maxValue, leftInfo.isDefaultStat);
        }

        // Same as the left column, with new rows parented under the right grid.
        foreach (HeroInfoPopupDetailStatInfo rightInfo in rightDetailStatInfoList)
        {
            HeroInfoPopupDetailStatUnitUI statUnitUI = null;
            if (!DetailStatUIs.TryGetValue(rightInfo.statType, out statUnitUI))
            {
                GameObject slotOjb = NGUITools.AddChild(rightStatGrid, DetailStatPrefab);
                statUnitUI = slotOjb.GetComponent<HeroInfoPopupDetailStatUnitUI>();
                if (statUnitUI != null)
                {
                    DetailStatUIs.Add(rightInfo.statType, statUnitUI);
                }
                else
                {
                    continue;
                }
            }

            statUnitUI.Init(rightInfo.statType, rightInfo.statValue, rightInfo.maxValue, rightInfo.isDefaultStat);
        }
    }

    /// <summary>
    /// The icon reflects whether the shown hero has a completed mission that has not been rewarded.
    /// </summary>
    private void SetAchievmentNewIcon()
    {
        if (GamePlayer.Instance.MissionComponent.HasCompletedButNotRewardedMission(currentHeroIndex))
        {
            EnableAchievementNewIcon();
        }
        else
        {
            DisableAchievementNewIcon();
        }
    }

    /// <summary>
    /// The icon is shown and hidden through alpha, so its GameObject stays active.
    /// </summary>
    private void EnableAchievementNewIcon()
    {
        achievementNewIcon.alpha = 1;
    }

    private void DisableAchievementNewIcon()
    {
        achievementNewIcon.alpha = 0;
    }

    /// <summary>
    /// Both grids are repositioned after the toggle so their rows lay out correctly.
    /// </summary>
    private void ShowDetailStat(bool bShow)
    {
        DetailStat.SetActive(bShow);
    
        DetailStatGrid[0].Reposition();
        DetailStatGrid[1].Reposition();
    }

    /// <summary>
    /// Every tab switch closes the detail-stat panel.
    /// </summary>
    private void OnChangeTab(bool bIsSkinTab)
    {
        ShowDetailStat(false);
    }
	#endregion

	// Method to set Tab Pages Activation
	#region UI callbacks

	public void OnTabBaseInfo()
	{
		// UIToggle.current is the toggle firing this callback. Callbacks run for both on and off,
		// so the tab's visibility follows the toggle's value, and the sound and init run only when
		// it is turned on.
		BaseInfoTab.gameObject.SetActive(UIToggle.current.value);

		if (playerHeroCache != null && UIToggle.current.value == true)
		{
            SoundEffectManager.Instance.PlayClip("sfx_click_movetab", true);
			BaseInfoTab.InitBaseInfo(playerHeroCache);
		}

        OnChangeTab(false);
    }

	public void OnTabAchievements()
	{
		AchievementsTab.gameObject.SetActive(UIToggle.current.value);

		if (playerHeroCache != null && UIToggle.current.value == true)
		{
            SoundEffectManager.Instance.PlayClip("sfx_click_movetab", true);
			AchievementsTab.Init(playerHeroCache);
		}

        OnChangeTab(false);
    }

	public void OnTabBio()
	{
		// The tab is created under the popup's root on its first use.
		if (BiographyTab == null)
		{
			GameObject BiographyTabObj = NGUITools.AddChild(gameObject, BiographyTabPrefab);
			BiographyTab = BiographyTabObj.GetComponent<HeroInfoPopupBiographyUI>();
		}

		BiographyTab.gameObject.SetActive(UIToggle.current.value);
		if (playerHeroCache != null && UIToggle.current.value == true)
		{
            SoundEffectManager.Instance.PlayClip("sfx_click_movetab", true);
			BiographyTab.Init(playerHeroCache.HeroId);
		}

        OnChangeTab(false);
    }

	public void OnTabRune()
	{
		if (RuneTab == null)
		{
			GameObject RuneTabObj = NGUITools.AddChild(gameObject, RuneTabPrefab);
			RuneTab = RuneTabObj.GetComponent<RuneMainUI>();
		}

		RuneTab.gameObject.SetActive(UIToggle.current.value);
		if (playerHeroCache != null && UIToggle.current.value == true)
		{
            SoundEffectManager.Instance.PlayClip("sfx_click_movetab", true);
			RuneTab.Init(playerHeroCache);
		}

        OnChangeTab(false);
    }

    public void OnTabSkin()
    {
        if (SkinUI == null)
        {
            GameObject skinTabObj = NGUITools.AddChild(gameObject, SkinTabPrefab);
            SkinUI = skinTabObj.GetComponent<HeroInfoPopupSkinUI>();
        }

        SkinUI.gameObject.SetActive(UIToggle.current.value);
        if (playerHeroCache != null && UIToggle.current.value == true)
        {
            SoundEffectManager.Instance.PlayClip("sfx_click_movetab", true);
            SkinUI.Init(playerHeroCache);
        }

        OnChangeTab(true);
    }

    /// <summary>
    /// Each gauge wrap raises the shown level by one, from the old level toward the new one.
    /// </summary>
    public void OnExpGaugeLoopUp()
    {
        currentLoopLevel += 1;
        HeroLevelText.text = GameData.UITextRepository.Instance.GetText(10301, currentLoopLevel.ToString());
    }

    public void OnExpGaugeLoopEnd()
    {
        // By now beforeLevel already holds the new level, because SetHeroExp stored it right after
        // starting the animation.
        HeroLevelText.text = GameData.UITextRepository.Instance.GetText(10301, beforeLevel.ToString());

        HeroExpGaugeAnim.barAnimation = false;

        if (playerHeroCache != null)
        {
            int HeroMaxLevel = HeroGradeUpCsvRepository.Instance.FindHeroMaxLevel(playerHeroCache.Grade);

            // If the new level is the max, the flash effect plays and the label switches to text
            // 10302.
            if (beforeLevel == HeroMaxLevel)
            {
                LevelUpEffect.OnLevelLoopUp();
                HeroLevelText.text = GameData.UITextRepository.Instance.GetText(10302);
            }
        }
    }

    public void OnClickConditionInfo()
    {
        SoundEffectManager.Instance.PlayClip("sfx_click", true);

        // Below the required player rank, a notice filled with that rank is shown and nothing else
        // happens.
        if (GamePlayer.Instance.PlayerRank < GlobalConstants.HalfConditionRank)
        {
            SceneManager.Instance.ShowConfirmPopup(10329, GlobalConstants.HalfConditionRank.ToString());
            return;
        }

        // A hero on conquest cannot open the condition popup.
        if (GamePlayer.Instance.ConquestComponent.IsHeroOnConquest(playerHeroCache.HeroIndex) == true)
        {
            SceneManager.Instance.ShowConfirmPopup(10320);
            return;
        }

        // The condition popup receives the hero index and is shown from inside the load callback.
        SceneManager.Instance.ShowPopup<HeroInfoPopupConditionInfoUI>(PopupType.HeroInfo_Condition
                , (popup) =>
                {
                    popup.Init(playerHeroCache.HeroIndex);
                    popup.Show();
                }
                , false);

        SoundEffectManager.Instance.PlayClip("sfx_click", true);
    }

    public void OnClickSkillInfo()
    {
        // Skill details are also blocked while the hero is on conquest.
        if (GamePlayer.Instance.ConquestComponent.IsHeroOnConquest(playerHeroCache.HeroIndex) == true)
        {
            SceneManager.Instance.ShowConfirmPopup(10320);
        }
        else
        {
            SceneManager.Instance.ShowPopup<HeroInfoPopupSkillDetailInfoUI>(PopupType.HeroInfo_SkillDetail
                    , (popup) =>
                    {
                        popup.Init(currentHeroId);
                    }
                    , false);

            SoundEffectManager.Instance.PlayClip("sfx_click", true);
        }
    }

    /// <summary>
    /// Toggles the panel based on its current visibility in the hierarchy.
    /// </summary>
    public void OnClickShowDetailStat()
    {
        ShowDetailStat(!DetailStat.activeInHierarchy);
    }

    /// <summary>
    /// Takes one of three paths. While a grade-up timer runs, it tries to finish it with tickets.
    /// Below max level it opens the exp-up popup, and at max level the grade-up popup. A hero on
    /// conquest is refused before any of these.
    /// </summary>
    public void OnClickHeroExpUp()
    {
        if (playerHeroCache == null)
        {
            return;
        }

        if (GamePlayer.Instance.ConquestComponent.IsHeroOnConquest(playerHeroCache.HeroIndex) == true)
        {
            SceneManager.Instance.ShowConfirmPopup(10320);
            return;
        }

        if (playerHeroCache.GradeUpStartTime > 0)
        {
            // The number of tickets still needed to finish early. At 0 the grade-up finishes
            // without a prompt. Otherwise, enough owned tickets bring up an OK/Cancel popup
            // showing the owned count that calls HeroGradeUpFinish on OK, and too few bring up a
            // notice listing the required item.
            int requiredCount = playerHeroCache.GetRequiredGradeUpTicketCount();
            CommonItemObject item = new CommonItemObject((int)ObjectKind.KIND_HERO_MAX_LEVEL_UP, 54101, requiredCount);
            List<CommonItemObject> rewardItems = new List<CommonItemObject>();

            rewardItems.Add(item);

            if (requiredCount == 0)
            {
                HeroGradeUpFinish();
            }
            else
            {
                int itemCount = GamePlayer.Instance.InvenCommonItemComponent.GetUsableItemAmount((int)ObjectKind.KIND_HERO_MAX_LEVEL_UP, 54101);

                if (requiredCount <= itemCount)
                {
                    SceneManager.Instance.ShowOkCancelPopup(10322, itemCount.ToString(), string.Empty,
                        new EventDelegate(HeroGradeUpFinish), null, rewardItems, CurrencyType.CURRENCY_NONE, 0);
                }
                else
                {
                    SceneManager.Instance.ShowConfirmPopup(10323, string.Empty, string.Empty, null, rewardItems, CurrencyType.CURRENCY_NONE, 0);
                }
            }

            return;
        }

        int HeroMaxLevel = HeroGradeUpCsvRepository.Instance.FindHeroMaxLevel(playerHeroCache.Grade);
        if (playerHeroCache.Level < HeroMaxLevel)
        {
            SceneManager.Instance.ShowPopup<HeroInfoPopupExpUpUI>(PopupType.HeroInfo_ExpUp, (popup) =>
            {
                if (popup) popup.Init(playerHeroCache);
            }, false);
        }
        else
        {
            SceneManager.Instance.ShowPopup<HeroInfoPopupGradeUpUI>(PopupType.HeroInfo_GradeUp, (popup) =>
            {
                if (popup) popup.Init(playerHeroCache);
            }, false);
        }

        SoundEffectManager.Instance.PlayClip("sfx_click", true);
    }

    /// <summary>
    /// Conquest is checked again because this can run later from a popup's OK. The request carries
    /// the ticket count required at the moment it is sent.
    /// </summary>
    private void HeroGradeUpFinish()
    {
        if (GamePlayer.Instance.ConquestComponent.IsHeroOnConquest(playerHeroCache.HeroIndex) == false)
        {
            int remainCount = playerHeroCache.GetRequiredGradeUpTicketCount();
            SceneManager.Instance.ShowNetLoading(true);
            SendManager.SendHeroGradeUp(playerHeroCache.HeroIndex, remainCount);
        }
        else
        {
            SceneManager.Instance.ShowConfirmPopup(10320);
        }
    }
    #endregion

    #region HeroChangeButton
    public void MoveLeft()
    {
        Move(-1);
        
    }

    public void MoveRight()
    {
        Move(1);
    }

    /// <summary>
    /// Steps through HeroIterationList with wraparound; an empty list does nothing. For example,
    /// with 4 entries, right from index 3 goes to 0 and left from 0 goes to 3.
    /// </summary>
    private void Move(int direction)
    {
        int CurrentHeroCount = HeroIterationList.Count;

        if (CurrentHeroCount == 0)
        {
            return;
        }

        if (direction > 0)
        {
            currentIterationIndex++;
        
            if (currentIterationIndex == CurrentHeroCount)
            {
                currentIterationIndex = 0;
            }
        }
        else
        {
            currentIterationIndex--;
            if (currentIterationIndex < 0)
            {
                currentIterationIndex = CurrentHeroCount - 1;
            }
        }
        
        // The list stores hero indexes, so the hero is looked up by index here, not by id as in
        // Init. If the lookup returns null, the index has still moved but the shown hero stays the
        // same.
        PlayerHero nextPlayerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(HeroIterationList[currentIterationIndex]);

        ChangePlayerHero(nextPlayerHero);
    }
    #endregion
}
