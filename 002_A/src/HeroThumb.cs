/*
 * Draws one hero card in an NGUI UI and handles presses and clicks on it. The card shows the grade
 * frame, grade stars, portrait, class icon, condition icon, level label, equipment grade pips and
 * several markers. A card is filled in one of three ways. SetHero draws a static HeroSetting
 * snapshot. SetHeroEnableInteraction and SetMyHero cache a live PlayerHero and subscribe to it, so
 * property changes rerun Refresh and condition changes redraw only the condition icon. SetDefault
 * clears the card to an empty slot. ThumbType is assigned before drawing because the frame,
 * portrait, star and equipment drawers branch on it. For press-and-hold, OnPressed records the
 * time, Update nudges the card once the drag item's hold delay passes, and OnReleased moves it
 * back.
 */
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using VALMEBEX.GameLogic.Logic;
using System;
using System.Linq;
using System.Text;
using UnityEngine;

public class HeroThumb : MonoBehaviour
{
    /// <summary>
    /// Chooses the frame sprite, the portrait texture size and the star spacing, decides whether
    /// equipment pips are drawn, and keeps the collider enabled for TeamManage.
    /// </summary>
    public enum HeroThumbType
    {
        /// <summary>
        /// 类型未指定
        /// </summary>
        None = 0,
        Normal = 1,
        Brief = 2,
        TeamManage = 3,
        LeagueStatistics = 4,
        LeagueStatisticsHeroDetail = 5,
        ExploreBrief = 6
    }
    /// <summary>
    /// Shared by every card: OnPressed sets it to the pressed card and OnReleased clears it.
    /// </summary>
    public static HeroThumb DraggingHero = null;
    /// <summary>
    /// Added to the local position when the hold delay passes and subtracted again on release.
    /// </summary>
    public static Vector2 DraggableIndicateOffset = new Vector2(5f, 5f);

    /// <summary>
    /// Inspector default only; SetHero, SetHeroEnableInteraction and SetDefault overwrite it before
    /// drawing.
    /// </summary>
    [SerializeField]
    private HeroThumbType ThumbType;
    [SerializeField]
    private UISprite heroGrade;
    [SerializeField]
    private UITexture heroThumb;
    [SerializeField]
    private UISprite iconCondition;
    [SerializeField]
    private UISprite iconClass;
    [SerializeField]
    private UILabel levelLabel;                 // 英雄当前等级标签 允许显示一些文字 "lv."
    [SerializeField]
    private UIGrid heroGradeGrid;
    /// <summary>
    /// Star i is active when i is less than the grade, so grade 3 shows the first three stars.
    /// </summary>
    [SerializeField]
    private GameObject[] heroGradeStars;        // 该英雄等级对应满星
    /// <summary>
    /// One sprite per equipment slot, matched by position to the hero's item id list; drawn only
    /// for TeamManage.
    /// </summary>
    [SerializeField]
    private UISprite[] itemGrades;              // 该英雄装备等级
    [SerializeField]
    private UILabel specialInfo;                // 特殊信息显示
    [SerializeField]
    private GameObject onConquest;              // 征服战中
    [SerializeField]
    private GameObject AceMarker;               // 王牌持有者
    [SerializeField]
    private GameObject InitialTarget;           // 初始化英雄显示标记
    [SerializeField]
    private GameObject MissionCompleteMarker;   // 英雄副本任务完成标记
    [SerializeField]
    private GameObject LeagueTeamIcon;
    [SerializeField]
    private GameObject PVETeamIcon;
    [SerializeField]
    private GameObject BannedIcon;


    [SerializeField]
    private GameObject GradeUpProcessing;
    [SerializeField]
    private GameObject GradeUpFinished;
    [SerializeField]
    private GameObject GradeUpAvailable;


    [SerializeField]
    UIEventTrigger eventHandler;

    [HideInInspector]
    public int heroId = -1;

    [HideInInspector]
    public int heroIndex
    {
        get;set;
    }
    /// <summary>
    /// Passed to the hero info popup when a left-side card is clicked.
    /// </summary>
    public VALMEBEX.GameLogic.Data.MatchTypes MatchType
    {
        get;
        set;
    }
    [HideInInspector]
    public HeroSetting heroSetting;
    /// <summary>
    /// Null until EnableDragDrop runs; Update's hold check and the hero index copy in
    /// SetHeroEnableInteraction both skip it while null.
    /// </summary>
    private HeroThumbDragDropItem dragdropItem;

    /// <summary>
    /// Shader names resolved with Shader.Find by SetHeroThumbShader; the grayscale one is used for
    /// dead heroes.
    /// </summary>
    public static string NormalShader = "Unlit/Transparent Colored";
    public static string DeadShader = "Hidden/Grayscale Effect";
    /// <summary>
    /// The live hero this card listens to. ListenHeroEvent sets it and SetHero clears it; Refresh,
    /// DrawGradeUpState and the grade-up click path read it, and each does nothing while it is
    /// null.
    /// </summary>
    private PlayerHero playerHeroCache = null;
    /// <summary>
    /// Left enables the info and grade-up click path, Right disables hold feedback and routes
    /// clicks through the TeamManage branch, and None (empty slot) makes clicks do nothing.
    /// </summary>
    private TeamSide teamSide = TeamSide.Left;
    private bool isPressed = false;
    private bool isMoved = false;
    //计时器
    private float pressTime = 0;

    /// <summary>
    /// Redraws from the cached live hero when the card becomes active; it does nothing for snapshot
    /// or empty cards.
    /// </summary>
    void OnEnable()
    {
        Refresh();
    }
    /// <summary>
    /// Detects press-and-hold. For example, with a press at 10.0 s and the 0.2 s delay, the first
    /// frame after 10.2 s with no earlier nudge moves the card once; isMoved stops repeats until
    /// release.
    /// </summary>
    void Update()
    {

        // Opponent cards get no hold feedback.
        if (teamSide == TeamSide.Right)
        {
            return;
        }
        if (dragdropItem != null && isPressed && pressTime + dragdropItem.pressAndHoldDelay < Time.realtimeSinceStartup && isMoved == false)
        {
            // During the team-management tutorial, the hold counts as the tutorial's drag step.
            if (TutorialManager.Instance.IsMetaActive("teammanage_hardcode"))
            {
                TutorialManager.Instance.AdvanceDragStep();
            }
            transform.localPosition = new Vector3(transform.localPosition.x + DraggableIndicateOffset.x, transform.localPosition.y + DraggableIndicateOffset.x, transform.localPosition.z);
            isMoved = true;
        }
    }

    /// <summary>
    /// Removes the handlers added by ListenHeroEvent; removing a mission handler that was never
    /// added has no effect on a C# event.
    /// </summary>
    void OnDestroy()
    {
        if (playerHeroCache != null)
        {
            playerHeroCache.PropertyChanged -= playerHeroCache_PropertyChanged;
            playerHeroCache.ConditionChanged -= playerHeroCache_ConditionChanged;
        }

        GamePlayer.Instance
          .MissionComponent.HeroMissionAllRewarded -= heroThumb_HeroMissionAllRewarded;
        GamePlayer.Instance
            .MissionComponent.HeroMissionCompleted -= heroThumb_HeroMissionCompleted;
    }

    /// <summary>
    /// Shows the mission marker only when the event names this card's hero; index 0 is excluded so
    /// empty slots never react.
    /// </summary>
    private void heroThumb_HeroMissionCompleted(object sender, HeroMissionEventArgs e)
    {
        if (e.HeroIndex != 0 && e.HeroIndex == heroIndex)
            SetVisibleMissionMarker(true);
    }

    /// <summary>
    /// Hides the marker once all of this hero's missions are rewarded.
    /// </summary>
    private void heroThumb_HeroMissionAllRewarded(object sender, HeroMissionEventArgs e)
    {
        if (e.HeroIndex != 0 && e.HeroIndex == heroIndex)
            SetVisibleMissionMarker(false);
    }

    /// <summary>
    /// Any property change redraws the whole card through Refresh.
    /// </summary>
    void playerHeroCache_PropertyChanged(object sender, EventArgs e)
    {
        Refresh();
    }

    /// <summary>
    /// Draws a static snapshot with no live listener. The first draw calls use whatever ThumbType
    /// the card already had until it is reassigned, and the method ends by clearing playerHeroCache
    /// so later Refresh and condition events do nothing.
    /// </summary>
    public void SetHero(HeroSetting setting, HeroThumbType thumbType, TeamSide _teamSide, bool enableInteraction)
    {
        // A missing hero record yields HeroTypes.None, which hides the class icon; a missing skin
        // record yields an empty portrait.
        HeroData hd = HeroDataRepository.Instance.Find(setting.HeroId);
        SkinClientCSV sc = SkinClientRepository.Instance.Find(setting.SkinId);

        this.ThumbType = thumbType;
        DrawGradeBorder(setting.Grade);
        DrawGradeStar(setting.Grade);
        DrawPortrait((sc == null) ? string.Empty : sc.textureDir);
        EnableConditionIcon();
        DrawCondition((int)setting.Condition);
        DrawHeroTypes((hd == null) ? VALMEBEX.GameLogic.Character.HeroTypes.None : hd.HeroType);
        DrawLevel(setting.Level, setting.Grade);
        SetVisibleOnConquest(false);
        this.SetVisibleHeroBan(false);
        DrawGradeUpState();
        teamSide = _teamSide;

        heroId = setting.HeroId;
        heroIndex = setting.HeroIndex;

        heroSetting = setting;

        if (MissionCompleteMarker != null)
        {
            MissionCompleteMarker.SetActive(false);
        }
        if (LeagueTeamIcon != null)
        {
            LeagueTeamIcon.SetActive(false);
        }
        if (PVETeamIcon != null)
        {
            PVETeamIcon.SetActive(false);
        }

        this.SetVisibleInitialTarget(false);


        if (ThumbType == HeroThumbType.TeamManage)
        {
            // Item ids are taken in the ItemTable's enumeration order and mapped to pip slots by
            // position.
            var equipIds = heroSetting.ItemTable.Select(item => item.Value.ItemId).ToList();
            DrawEquipGradeList(equipIds);
        }

        // The live-hero cache is cleared after the interaction state is set.
        this.EnableInteraction(enableInteraction);
        playerHeroCache = null;
    }

    /// <summary>
    /// Draws a live hero and then disables the collider (EnableInteraction still keeps it on for
    /// TeamManage). It also hides the mission marker that SetHeroEnableInteraction may have just
    /// shown.
    /// </summary>
    public void SetHeroDisableInteraction(PlayerHero playerHero, HeroThumbType thumbType, TeamSide teamSide, bool hideCondition)
    {
        SetHeroEnableInteraction(playerHero, thumbType, teamSide, hideCondition, true);
        EnableInteraction(false);

        if (MissionCompleteMarker != null)
        {
            MissionCompleteMarker.SetActive(false);
        }

    }

    /// <summary>
    /// Keeps one subscription per cached hero. For the same HeroIndex it returns early, which skips
    /// the mission subscriptions too. For a different hero it unsubscribes from the old one before
    /// subscribing to the new one.
    /// </summary>
    private void ListenHeroEvent(PlayerHero hero)
    {
        if (playerHeroCache != null)
        {
            if (playerHeroCache.HeroIndex == hero.HeroIndex)
            {
                // 相同英雄不会重新添加监听
                return;
            }
            else
            {
                playerHeroCache.PropertyChanged -= playerHeroCache_PropertyChanged;
                playerHeroCache.ConditionChanged -= playerHeroCache_ConditionChanged;

                playerHeroCache = hero;
                playerHeroCache.PropertyChanged += playerHeroCache_PropertyChanged;
                playerHeroCache.ConditionChanged += playerHeroCache_ConditionChanged;
            }
        }
        else
        {
            playerHeroCache = hero;
            playerHeroCache.PropertyChanged += playerHeroCache_PropertyChanged;
            playerHeroCache.ConditionChanged += playerHeroCache_ConditionChanged;
        }
        // The mission events are subscribed each time a first or a different hero is cached.
        GamePlayer.Instance
            .MissionComponent
            .HeroMissionAllRewarded += heroThumb_HeroMissionAllRewarded;

        GamePlayer.Instance
            .MissionComponent
            .HeroMissionCompleted += heroThumb_HeroMissionCompleted;
    }

    /// <summary>
    /// A condition change redraws only the condition icon, not the rest of the card.
    /// </summary>
    void playerHeroCache_ConditionChanged(object sender, System.EventArgs e)
    {
        if (playerHeroCache != null)
        {
            DrawCondition(playerHeroCache.ConditionStep);
        }
    }


    /// <summary>
    /// Main setter for a live hero. A null hero falls back to SetDefault. The heroIndex is copied
    /// to the drag item so a drag started later carries the current hero.
    /// </summary>
    public void SetHeroEnableInteraction(PlayerHero hero, HeroThumbType thumbType, TeamSide teamSide, bool hideCondition, bool bEnableInteraction = true)
    {
        if (hero == null)
        {
            SetDefault(thumbType);
            return;
        }
        ListenHeroEvent(hero);

        this.teamSide = teamSide;
        heroIndex = hero.HeroIndex;
        if (dragdropItem != null) dragdropItem.HeroIndex = heroIndex;
        heroId = hero.HeroId;
        this.ThumbType = thumbType;
        SkinClientCSV sc = SkinClientRepository.Instance.Find(hero.SkinId);

        DrawPortrait((sc == null) ? string.Empty : sc.textureDir);

        DrawGradeBorder(hero.Grade);
        DrawGradeStar(hero.Grade);
        // When hideCondition is true the icon is hidden rather than drawn.
        if (hideCondition)
        {
            DisableConditionIcon();
        }
        else
        {
            EnableConditionIcon();
            DrawCondition(hero.ConditionStep);
        }

        DrawHeroTypes(hero.HeroType);
        DrawLevel(hero.Level, hero.Grade);
        DrawEquipGradeList(hero.ItemIdList);
        // The marker state is read from the mission component's current state, not from an event.
        DrawMissionCompleteMarker(heroIndex);
        this.SetVisibleHeroBan(false);
        DrawGradeUpState();
        if (LeagueTeamIcon != null)
        {
            LeagueTeamIcon.SetActive(false);
        }
        if (PVETeamIcon != null)
        {
            PVETeamIcon.SetActive(false);
        }
        this.EnableInteraction(bEnableInteraction);
    }

    /// <summary>
    /// Turns the card into an empty slot. Index 0 makes the mission handlers ignore it, and
    /// TeamSide.None makes OnClickSelf do nothing.
    /// </summary>
    public void SetDefault(HeroThumbType thumbType)
    {
        ThumbType = thumbType;
        heroIndex = 0;
        heroId = 0;
        this.teamSide = TeamSide.None;

        // Grade 0 is clamped to 1 inside DrawGradeBorder, so an empty slot still shows the grade-1
        // frame for its type.
        DrawGradeBorder(0);
        DisableConditionIcon();
        DisableGradeStar();
        DisableHeroTypeIcon();
        DisableLevelLabel();
        DisableEquipmentList();
        DisablePortrait();
        DrawGradeUpState();

        SetVisibleMissionMarker(false);
        SetVisibleOnConquest(false);
        SetVisibleHeroBan(false);
    }

    /// <summary>
    /// Looks the hero up by index in the local player's heroes and always treats it as left side.
    /// It returns false and leaves the card unchanged when the hero is not found.
    /// </summary>
    public bool SetMyHero(int heroIndex, HeroThumbType thumbType, bool hideCondition, bool enableInteration = true)
    {
        PlayerHero hero;
        if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(heroIndex, out hero))
        {
            if (enableInteration)
            {
                SetHeroEnableInteraction(hero, thumbType, TeamSide.Left, hideCondition);
            }
            else
            {
                SetHeroDisableInteraction(hero, thumbType, TeamSide.Left, hideCondition);
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    #region Underlying

    /// <summary>
    /// Redraws from the cached hero. The class icon and mission marker are not redrawn here; they
    /// change only when a hero is set.
    /// </summary>
    void Refresh()
    {
        if (playerHeroCache != null)
        {
            SkinClientCSV sc = SkinClientRepository.Instance.Find(playerHeroCache.SkinId);
            DrawPortrait((sc == null) ? string.Empty : sc.textureDir);
            DrawLevel(playerHeroCache.Level, playerHeroCache.Grade);
            DrawGradeBorder(playerHeroCache.Grade);
            DrawGradeStar(playerHeroCache.Grade);
            DrawCondition(playerHeroCache.ConditionStep);
            DrawEquipGradeList(playerHeroCache.ItemIdList);
            DrawGradeUpState();
        }
    }

    /// <summary>
    /// 鼠标按下
    /// </summary>
    public void OnPressed()
    {
        // The hold timer is armed only when a drag item is attached, but DraggingHero is set
        // either way.
        var dragComponent = GetComponent<HeroThumbDragDropItem>();
        if (dragComponent)
        {
            // Records the pressed card's object as the drag source on the drag item class.
            HeroThumbDragDropItem.SourceObject = this.gameObject;
            isPressed = true;
            isMoved = false;
            pressTime = Time.realtimeSinceStartup;
        }

        DraggingHero = this;
    }

    /// <summary>
    /// 鼠标松开
    /// </summary>
    public void OnReleased()
    {
        // Undoes the hold nudge only if one was applied, so a short tap leaves the position
        // unchanged.
        var dragComponent = GetComponent<HeroThumbDragDropItem>();
        if (dragComponent)
        {
            isPressed = false;
            if (isMoved)
            {
                transform.localPosition = new Vector3(transform.localPosition.x - DraggableIndicateOffset.x, transform.localPosition.y - DraggableIndicateOffset.y, transform.localPosition.z);
                isMoved = false;
            }
        }

        DraggingHero = null;
    }

    public void OnClickSelf()
    {
        // 教程在拉动的过程中，禁止英雄形象响应事件
        if (TutorialManager.Instance.CheckBalloonDrag())
        {
            return;
        }
        // Clicks are also ignored while the battle tutorial is active.
        if( TutorialManager.Instance.IsMetaActive( "battle_hardcode" ) )
        {
            return;
        }

        if (teamSide == TeamSide.Left)
        {
            // Own heroes respond in arena scenes, and elsewhere only when the hero is not
            // currently on conquest.
            if (SceneManager.Instance.CurrentSceneName.Contains("SceneArena") || !GamePlayer.Instance.ConquestComponent.IsHeroOnConquest(heroIndex))
            {
                MessagingSystem.Instance.TriggerMessage(new HeroThumbClickedMessage());
                // A grade-up that has started and needs no more tickets is completed by sending a
                // grade-up request with 0 tickets behind the network loading overlay; any other
                // case opens the hero info popup.
                if (playerHeroCache != null && playerHeroCache.GradeUpStartTime > 0 && playerHeroCache.GetRequiredGradeUpTicketCount() == 0)
                {
                    SceneManager.Instance.ShowNetLoading(true, false);
                    SendManager.SendHeroGradeUp(playerHeroCache.HeroIndex, 0);
                }
                else
                {
                    CommonUIManager.Instance.ShowHeroInfoPopup(heroId, this.MatchType);
                }
            }
            else
            {
                return;
            }
        }
        else if (ThumbType == HeroThumbType.TeamManage)
        {
            // Opponent cards in team management send a click message with index, id and side, but
            // only when the ban icon is inactive.
            if (teamSide == TeamSide.Right && !BannedIcon.activeSelf)
            {
                MessagingSystem.Instance.TriggerMessage(new HeroThumbClickedMessage(heroIndex, heroId, teamSide));
            }
        }
    }

    /// <summary>
    /// Clamps the grade to 1–6 before building the sprite name. For grade 3, Brief gives
    /// "CBT_Base/HeroFaceFrame_03" and Normal gives "CBT_Base/3StarHero_Slot"; grade 9 becomes 6;
    /// ExploreBrief ignores the grade.
    /// </summary>
    private void DrawGradeBorder(int grade)
    {
        string sprite = string.Empty;
        grade = Mathf.Clamp(grade, 1, 6);
        switch (ThumbType)
        {
            case HeroThumbType.ExploreBrief:
                sprite = "CBT_Base/InfoMonsterFrame";
                break;
            case HeroThumbType.Brief:
            case HeroThumbType.LeagueStatistics:
                sprite = string.Format("CBT_Base/HeroFaceFrame_0{0}", grade);
                break;
            default:
                sprite = string.Format("CBT_Base/{0}StarHero_Slot", grade);
                break;
        }

        NGUIService.SetUISprite("NewGameUI", sprite, heroGrade, false);
    }

    /// <summary>
    /// 绘制英雄头像
    /// </summary>
    /// <param name="res_dir">英雄模型资源目录</param>
    private void DrawPortrait(string res_dir)
    {
        if (heroThumb == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(res_dir))
        {
            heroThumb.mainTexture = null;
        }
        else
        {
            // The path is "Textures/HeroUI/" plus the skin directory plus "/thumb", or
            // "/large_thumb" for the hero detail type. Type None appends no suffix.
            StringBuilder path = new StringBuilder("Textures/HeroUI/");
            path.Append(res_dir);
            switch (this.ThumbType)
            {
                case HeroThumbType.Normal:
                case HeroThumbType.Brief:
                case HeroThumbType.TeamManage:
                case HeroThumbType.LeagueStatistics:
                case HeroThumbType.ExploreBrief:
                    path.AppendFormat("/thumb");
                    break;
                case HeroThumbType.LeagueStatisticsHeroDetail:
                    path.AppendFormat("/large_thumb");
                    break;
            }
            // The loaded asset is cast with "as", so a missing or non-texture asset leaves the
            // portrait empty.
            heroThumb.mainTexture = ResourceWrapper.Load(path.ToString(), typeof(Texture)) as Texture;
        }
    }

    /// <summary>
    /// 绘制英雄头上icon
    /// </summary>
    private void DrawHeroTypes(HeroTypes heroType)
    {
        if (iconClass == null)
        {
            return;
        }
        if (heroType == HeroTypes.None)
        {
            iconClass.gameObject.SetActive(false);
        }
        else
        {
            // The class icon is hidden whenever its sprite cannot be set.
            if (NGUIService.SetHeroClassUISprite(iconClass, heroType, false) == false)
            {
                iconClass.gameObject.SetActive(false);
                return;
            }
            else
            {
                iconClass.gameObject.SetActive(true);
                return;
            }
        }
    }

    /// <summary>
    /// 显示英雄等级信息
    /// </summary>
    private void DrawLevel(int level, int grade)
    {
        // A level at or above the grade's maximum shows the max-level text (10302) instead of the
        // numbered text (10301). For example, if grade 2's cap is 30, level 30 shows the max text
        // and level 29 shows the number.
        int maxLevel = HeroGradeUpCsvRepository.Instance.FindHeroMaxLevel(grade);
        DrawLevel(level, level >= maxLevel);
    }
    /// <summary>
    /// 显示英雄等级信息
    /// </summary>
    /// <param name="level">英雄等级</param>
    private void DrawLevel(int level, bool bIsMax)
    {
        if (levelLabel == null)
        {
            return;
        }
        // Levels below 1 hide the label.
        if (level < 1)
        {
            levelLabel.gameObject.SetActive(false);
        }
        else
        {
            levelLabel.gameObject.SetActive(true);
            if (bIsMax)
            {
                levelLabel.text = GameData.UITextRepository.Instance.GetText(10302);
            }
            else
            {
                StringBuilder builder = new StringBuilder(GameData.UITextRepository.Instance.GetText( 10301, new string[] { level.ToString() }));
                levelLabel.text = builder.ToString();
            }
        }
    }

    /// <summary>
    /// 显示英雄等级信息
    /// </summary>
    private void DrawLevel(int level)
    {
        if (levelLabel == null)
        {
            return;
        }
        if (level < 1)
        {
            levelLabel.gameObject.SetActive(false);
        }
        else
        {
            levelLabel.gameObject.SetActive(true);
            StringBuilder builder = new StringBuilder(GameData.UITextRepository.Instance.GetText(10301, new string[] { level.ToString() }));
            levelLabel.text = builder.ToString();
        }
    }

    /// <summary>
    /// 显示英雄等级满星情况
    /// </summary>
    /// <param name="grade">英雄的等级对应的满星数量</param>
    private void DrawGradeStar(int grade)
    {
        if (heroGradeGrid == null || heroGradeStars == null)
        {
            return;
        }
        // Grades below 1 hide the whole star grid.
        if (grade < 1)
        {
            heroGradeGrid.gameObject.SetActive(false);
        }
        else
        {
            heroGradeGrid.gameObject.SetActive(true);
            for (int i = 0; i < heroGradeStars.Length; i++)
            {
                heroGradeStars[i].SetActive(i < grade);
            }
            // TeamManage narrows the cells from 23 to 20 only for more than five stars;
            // LeagueStatistics always uses 23; other types keep the inspector width.
            switch (this.ThumbType)
            {
                case HeroThumbType.TeamManage:
                    heroGradeGrid.cellWidth = (grade > 5) ? 20 : 23;
                    break;
                case HeroThumbType.LeagueStatistics:
                    heroGradeGrid.cellWidth = 23;
                    break;
            }
            // Repositioning after toggling the stars lays out only the active ones.
            heroGradeGrid.Reposition();
        }
    }

    /// <summary>
    /// Shows the marker while the hero has a completed mission whose reward has not been claimed.
    /// </summary>
    private void DrawMissionCompleteMarker(int currentHeroIndex)
    {
        if (GamePlayer.Instance.MissionComponent.HasCompletedButNotRewardedMission(currentHeroIndex))
        {
            SetVisibleMissionMarker(true);
        }
        else
        {
            SetVisibleMissionMarker(false);
        }
    }

    /// <summary>
    /// 显示英雄装备信息
    /// </summary>
    private void DrawEquipGradeList(System.Collections.Generic.IList<int> equipIds)
    {
        // Only TeamManage draws pips. A slot past the end of the id list, a null list or an
        // unknown item id hides that pip.
        if (ThumbType == HeroThumbType.TeamManage)
        {
            for (int index = 0; index < itemGrades.Length; index++)
            {
                if (equipIds == null || index >= equipIds.Count)
                {
                    this.DrawEquipGrade(itemGrades[index], 0);
                    continue;
                }
                ItemData equipData;
                if (ItemDataRepository.Instance.TryGetValue(equipIds[index], out equipData))
                {
                    this.DrawEquipGrade(itemGrades[index], (int)equipData.Grade);
                }
                else
                {
                    this.DrawEquipGrade(itemGrades[index], 0);
                }
            }
        }
    }
    /// <summary>
    /// Grades below 1 hide the pip. Otherwise the sprite is "CBT_Icon/{grade}StarItem_Indication",
    /// and the pip is shown only if that sprite could be set.
    /// </summary>
    private void DrawEquipGrade(UISprite sprite, int grade)
    {
        if (sprite == null)
        {
            return;
        }
        if (grade < 1)
        {
            sprite.gameObject.SetActive(false);
        }
        else if (NGUIService.SetUISprite("NewGameUI", string.Format("CBT_Icon/{0}StarItem_Indication", grade), sprite, false))
        {
            sprite.gameObject.SetActive(true);
        }
        else
        {
            sprite.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 显示英雄心情信息
    /// </summary>
    /// <param name="conditionStep">心情阶段</param>
    private void DrawCondition(int conditionStep)
    {
        if (iconCondition == null)
        {
            return;
        }

        // Steps below 1 hide the icon, but the sprite is still set afterwards. Showing the icon
        // again is left to EnableConditionIcon.
        if (conditionStep < 1)
        {
            iconCondition.gameObject.SetActive(false);
        }

        NGUIService.SetConditionUISprite(iconCondition, conditionStep, false);

    }

    /// <summary>
    /// Hides all three grade-up markers first, then shows at most one that matches the cached
    /// hero's state. With no cached hero all three stay hidden.
    /// </summary>
    private void DrawGradeUpState()
    {


        if (GradeUpFinished != null)
        {
            GradeUpFinished.SetActive(false);
        }
        if (GradeUpAvailable != null)
        {
            GradeUpAvailable.SetActive(false);
        }
        if (GradeUpProcessing != null)
        {
            GradeUpProcessing.SetActive(false);
        }
        if (playerHeroCache == null)
        {
            return;
        }
        switch (playerHeroCache.GradeUpState)
        {
            case GradeUpStates.GradeUpAvailable:
                if (GradeUpAvailable != null)
                {
                    GradeUpAvailable.SetActive(true);
                }
                break;
            case GradeUpStates.GradeUpProcessing:
                if (GradeUpProcessing != null)
                {
                    GradeUpProcessing.SetActive(true);
                }
                break;
            case GradeUpStates.GradeUpFinished:
                if (GradeUpFinished != null)
                {
                    GradeUpFinished.SetActive(true);
                }
                break;
            case GradeUpStates.None:
            default:
                break;
        }
    }

    /// <summary>
    /// The Disable helpers below are used by SetDefault and each skips references that are not
    /// assigned.
    /// </summary>
    private void DisableHeroTypeIcon()
    {
        if (iconClass != null)
        {
            iconClass.gameObject.SetActive(false);
        }
    }
    private void DisableLevelLabel()
    {
        if (levelLabel != null)
        {
            levelLabel.gameObject.SetActive(false);
        }
    }
    private void DisableGradeStar()
    {
        if (heroGradeStars != null)
        {
            foreach (GameObject go in heroGradeStars)
            {
                if (go != null)
                {
                    go.gameObject.SetActive(false);
                }
            }
        }
    }
    private void DisableEquipmentList()
    {
        if (itemGrades != null)
        {
            foreach (UISprite sprite in itemGrades)
            {
                if (sprite != null)
                {
                    sprite.gameObject.SetActive(false);
                }
            }
        }
    }
    private void DisablePortrait()
    {
        if (heroThumb != null)
        {
            heroThumb.mainTexture = null;
        }
    }
    #endregion

    #region Public Interface
    public void SetVisibleAceMarker(bool show)
    {
        if (AceMarker != null)
        {
            AceMarker.SetActive(show);
        }
    }

    public void SetVisibleLeagueTeamMarker(bool show)
    {
        if (LeagueTeamIcon != null)
        {
            LeagueTeamIcon.SetActive(show);
        }
    }
    public void SetVisiblePVETeamMarker(bool show)
    {
        if (PVETeamIcon != null)
        {
            PVETeamIcon.SetActive(show);
        }
    }
    /// <summary>
    /// Calls SetActive only when the marker's state actually changes.
    /// </summary>
    private void SetVisibleMissionMarker(bool visible)
    {
        if (MissionCompleteMarker == null)
        {
            return;
        }

        if (visible)
        {
            if (!MissionCompleteMarker.activeSelf)
                MissionCompleteMarker.SetActive(true);
        }
        else
        {
            if (MissionCompleteMarker.activeSelf)
                MissionCompleteMarker.SetActive(false);
        }
    }

    private void EnableConditionIcon()
    {
        if (iconCondition != null)
        {
            iconCondition.gameObject.SetActive(true);
        }
    }
    private void DisableConditionIcon()
    {
        if (iconCondition != null)
        {
            iconCondition.gameObject.SetActive(false);
        }
    }



    /// <summary>
    /// Expects a UITweener on InitialTarget. With animation it replays from the start; without
    /// animation it samples factor 1 so the marker appears at its end pose at once.
    /// </summary>
    public void SetVisibleInitialTarget(bool show, bool bAnimation = true)
    {
        if (InitialTarget != null)
        {
            InitialTarget.SetActive(show);
            InitialTarget.GetComponent<UITweener>().enabled = show;
            if (show)
            {
                if (bAnimation)
                {
                    InitialTarget.GetComponent<UITweener>().ResetToBeginning();
                    InitialTarget.GetComponent<UITweener>().PlayForward();
                }
                else
                {
                    InitialTarget.GetComponent<UITweener>().Sample(1f, true);
                }
            }
        }
    }

    /// <summary>
    /// A child object named "screen" is shown together with non-empty text. Null or empty text, or
    /// a missing label, hides it and clears any label text.
    /// </summary>
    public void SetSpecialText(string text)
    {
        if (specialInfo && !string.IsNullOrEmpty(text))
        {
            specialInfo.gameObject.SetActive(true);
            specialInfo.text = text;
            this.transform.FindChild("screen").gameObject.SetActive(true);
        }
        else
        {
            if (specialInfo)
            {
                specialInfo.text = string.Empty;
            }
            this.transform.FindChild("screen").gameObject.SetActive(false);
        }
    }

    public void SetVisibleOnConquest(bool show)
    {
        if (onConquest == null)
        {
            return;
        }
        onConquest.SetActive(show);
    }

    /// <summary>
    /// Switches the portrait between the grayscale and normal shaders.
    /// </summary>
    public void SetHeroThumbShader(bool isDead)
    {
        string targetShader = isDead ? DeadShader : NormalShader;
        SetHeroThumbShader(targetShader);
    }

    private void SetHeroThumbShader(string shaderName)
    {
        if (heroThumb)
        {
            heroThumb.shader = Shader.Find(shaderName);
        }
    }

    public void SetVisibleHeroBan(bool banned)
    {
        if (BannedIcon != null)
        {
            BannedIcon.SetActive(banned);
        }
    }

    /// <summary>
    /// Adds a drag item that clones the card on drag and starts only after a 0.2 s press-and-hold;
    /// Update's hold nudge reads the same delay.
    /// </summary>
    public void EnableDragDrop(HeroThumbDragDropHandler mainHandler, GameObject dragPanel, VALMEBEX.GameLogic.Data.MatchTypes _matchType)
    {
        // Each call adds another drag item component, so this should be called once per thumb. The
        // hero index is copied now, and again whenever a hero is set (SetHeroEnableInteraction).
        dragdropItem = this.gameObject.AddComponent<HeroThumbDragDropItem>();
        if (dragdropItem != null)
        {
            dragdropItem.matchType = _matchType;
            dragdropItem.mainHandler = mainHandler;
            dragdropItem.DragPanel = dragPanel;
            dragdropItem.cloneOnDrag = true;
            dragdropItem.restriction = UIDragDropItem.Restriction.PressAndHold;
            dragdropItem.pressAndHoldDelay = 0.2f;
            dragdropItem.HeroIndex = heroIndex;
        }
    }

    /// <summary>
    /// The collider stays enabled for TeamManage whatever the flag says. Without a BoxCollider this
    /// call does nothing.
    /// </summary>
    public void EnableInteraction(bool enable)
    {
        BoxCollider collider = this.gameObject.GetComponent<BoxCollider>();
        if (collider != null)
        {
            collider.enabled = (enable || ThumbType == HeroThumbType.TeamManage);
        }
    }

    /// <summary>
    /// Adds a click handler to the serialized event trigger, calling the named method on the
    /// target.
    /// </summary>
    public void AddClickHandler(MonoBehaviour target, string methodName)
    {
        eventHandler.onClick.Add(new EventDelegate(target, methodName));
    }
    #endregion
}
