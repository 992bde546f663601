/*
 * Drives the party setup screen for one stage of the Chase match type: Init loads the stage table,
 * resets this stage's team, fills the enemy summary, builds the list of selectable heroes and sets
 * up the analysis panel. Heroes are picked either by tapping a thumbnail or through a
 * SelectSpecterChaseJoinHeroMessage. Both paths go through ProcessSelectHero, which updates the
 * stage team and then calls Refresh to redraw my team's power, the start button state, the
 * analysis panel and, when open, the compare graph. The shared state is stageTable, which stays
 * null until Init runs and guards OnEnable and the list builder.
 */
using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;

// 유령의 사냥터 파티 설정 화면
public class CombatSetup_SpecterChase : CombatSetupBase
{
    /// <summary>
    /// Pairs a hero class value with the icon shown when the stage allows that class.
    /// </summary>
    [System.Serializable]
    public class HeroClassIcon
    {
        public HeroTypes HeroClass;
        public GameObject Icon; 
    }

    [SerializeField]
    private UIGrid HeroClassIconGrid;
    
    [SerializeField]
    private List<HeroClassIcon> HeroClassIcons; // 사용 가능한 직업 아이콘 리스트

    [SerializeField]
    private UIScrollView AvailableHeroesScrollView;
    
    [SerializeField]
    private UIGrid AvailableHeroesGrid;

    [SerializeField]
    private GameObject StartCombatButton;

    [SerializeField]
    private GameObject StartCombatButtonDisabled;

    [SerializeField]
    private GameObject ClearCover;
    
    [SerializeField]
    private GameObject HeroThumbPrefab;
    
    // 선택 가능 영웅 목록
    private List<HeroThumb> AvailableHeroThumbList = new List<HeroThumb>();

    private SpecterChaseTable stageTable;

    private void Awake()
    {        
        // Default background; Init swaps it for the boss background on boss stages.
        BackgroundTexture.mainTexture = ResourceWrapper.Load<Texture>("Textures/Background/SpecterSetting_01");

        // The listener is attached for the whole life of the component and removed in OnDestroy.
        MessagingSystem.Instance.AttachListener(typeof(SelectSpecterChaseJoinHeroMessage), HandleSelectSpecterChaseJoinHeroMessage);

        stageTable = null;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        stageTable = null;
        
        // Detaching is skipped when the messaging singleton is no longer alive.
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(SelectSpecterChaseJoinHeroMessage), HandleSelectSpecterChaseJoinHeroMessage);
        }
    }

    // 유령의 사냥터 영웅 선택 메시지 처리
    private bool HandleSelectSpecterChaseJoinHeroMessage(BaseMessage msg)
    {
        // Returns true only when the message is the hero-selection type and was handled.
        SelectSpecterChaseJoinHeroMessage message = msg as SelectSpecterChaseJoinHeroMessage;
        if (message != null)
        {
            ProcessSelectHero(message.HeroIndex);

            return true;
        }

        return false;
    }

    public void Init(int stageId)
    {
        // 보스 스테이지면 배경 변경
        if ( GamePlayer.Instance.SpecterChaseComponent.IsBossStage(stageId) == true )
        {
            BackgroundTexture.mainTexture = ResourceWrapper.Load<Texture>("Textures/Background/SpecterSetting_02");
        }
        
        ClearCover.SetActive(GamePlayer.Instance.SpecterChaseComponent.IsStageCleared(stageId));
        
        stageTable = SpecterChaseCSVRepository.Instance.Find(stageId);

        // 팀 정보 초기화
        GamePlayer.Instance.SpecterChaseComponent.ResetCurrentStageTeam();

        ComparePopup.SetParameter(MatchTypes.Chase, stageId);

        // Common Init
        Init(stageId, MatchTypes.Chase);

        // Enemy Team 정보 구성
        SetEnemyTeamInfo();

        // 선택 가능 영웅 리스트 구성
        SetAvailableHeroesList();

        InitAnalysisPanel(showMyTeamTarget);
    }

    protected override void SetMyTeamInfo()
    {
        MyTeamInfo.TeamName.text = GamePlayer.Instance.PlayerName;
        MyTeamInfo.TeamPower.text = GamePlayer.Instance.SpecterChaseComponent.GetTeamPower().ToString("N0");
        NGUIService.AlignObjectsPositionWidth(0, 0, MyTeamInfo.TeamPowerAlignWidgets[0], MyTeamInfo.TeamPowerAlignWidgets[1]);
        
        // True when the current team for mOpponentTeamId holds at least one hero.
        var heroSlot = GamePlayer.Instance.SpecterChaseComponent.GetStageTeamHeroIndex(mOpponentTeamId).Count > 0;
        var alreadyCleared = GamePlayer.Instance.SpecterChaseComponent.IsStageCleared(stageTable.StageId);
        // The two buttons are exact complements: the live one shows only with a non-empty team on
        // a stage not yet cleared, e.g. one hero on a cleared stage shows the disabled button.
        StartCombatButton.SetActive(heroSlot && !alreadyCleared);
        StartCombatButtonDisabled.SetActive(!heroSlot || alreadyCleared);
    }

    private void SetEnemyTeamInfo()
    {
        EnemyTeamInfo.TeamName.text = GameData.UITextRepository.Instance.GetText(stageTable.team_name_id);
        var enemyList = GamePlayer.Instance.SpecterChaseComponent.GetStageEnemyList(stageTable.StageId);
        // The displayed power comes from the team setting built for this stage and the component's
        // EnemyGroupId.
        var teamSetting = MatchSettingUtility.CreateSpecterChaseEnemyTeam(stageTable.StageId, GamePlayer.Instance.SpecterChaseComponent.EnemyGroupId);
        // The shown enemy power is worked out again on every call.
        var computedTeams = GameDataUtility.GetEnemyTeam(teamSetting);

        EnemyTeamInfo.TeamPower.text = computedTeams.TotalEko.ToString("N0");
        // Realigned after the text changes so the layout follows the new text width.
        NGUIService.AlignObjectsPositionWidth(0, 0, EnemyTeamInfo.TeamPowerAlignWidgets[0], EnemyTeamInfo.TeamPowerAlignWidgets[1]);
    }

    // 사용 가능한 영웅 리스트 구성
    private void SetAvailableHeroesList()
    {
        // Nothing is built before Init has loaded a stage table.
        if (null == stageTable)
        {
            return;
        }

        foreach (HeroClassIcon hcIcon in HeroClassIcons)
        {
            hcIcon.Icon.SetActive(false);            
            foreach (HeroTypes hc in stageTable.AllowedHeroClass)
            {
                // Bitwise test: an icon lights up when an allowed entry contains every bit of the
                // icon's class, so one entry combining several classes turns on each of their
                // icons.
                if ( (hc & hcIcon.HeroClass) == hcIcon.HeroClass )
                {
                    hcIcon.Icon.SetActive(true);

                    break;
                }
            }            
        }

        HeroClassIconGrid.Reposition();
        
        var heroes = GamePlayer.Instance.HeroesComponent.GetHeroes();
        var alreadyHeroes = GamePlayer.Instance.SpecterChaseComponent.GetUsedHeroes();
        var herosList = new List<PlayerHero>();
        foreach (var hero in heroes)
        {
            // Heroes already used in this mode and heroes below the stage's minimum grade are left
            // out of the list entirely, not just greyed.
            if (alreadyHeroes.Contains(hero.Value.HeroIndex) == true)
            {
                continue;
            }
            
            if (hero.Value.Grade < stageTable.MinimumUsableHeroGrade)
            {
                continue;
            }   

            herosList.Add(hero.Value);
        }

        // 전투력/영웅 ID순으로 정렬후 사용 불가능 클래스는 아래로
        herosList.Sort((PlayerHero a, PlayerHero b) =>
                       {
                           var isAllowed = stageTable.IsHeroClassAllowed(a.HeroType);
                           var isAllowedB = stageTable.IsHeroClassAllowed(b.HeroType);
                           if (isAllowed == true && isAllowedB == true)
                           {
                               if (a.BattlePowerTotal > b.BattlePowerTotal)
                               {
                                   return -1;
                               }
                               else if (a.BattlePowerTotal < b.BattlePowerTotal)
                               {
                                   return 1;
                               }

                               return a.HeroId.CompareTo(b.HeroId);
                           }
                           else if (isAllowed == true && isAllowedB == false)
                           {
                               return -1;
                           }
                           else if (isAllowed == false && isAllowedB == false)
                           {
                               return a.HeroId.CompareTo(b.HeroId);
                           }

                           return 1;
                       });

        var index = 0;
        
        foreach (var hero in herosList)
        {
            HeroThumb thumb = null;
            // Reuses the thumbnail at this position if one exists, otherwise creates one, hooks
            // its click to OnClickHero and adds it to the pool.
            if (index < AvailableHeroThumbList.Count)
            {
                thumb = AvailableHeroThumbList[index];
            }
            else
            {
                thumb = NGUIService.AddChild<HeroThumb>(AvailableHeroesGrid.gameObject, HeroThumbPrefab);
                thumb.AddClickHandler(this, "OnClickHero");

                AvailableHeroThumbList.Add(thumb);
            }
            
            if (thumb != null)
            {
                thumb.gameObject.SetActive(true);
                thumb.SetHeroEnableInteraction(hero, HeroThumb.HeroThumbType.TeamManage, TeamSide.None, false, true);                
                
                // Heroes of disallowed classes still appear but carry the ban mark;
                // ProcessSelectHero rejects them.
                if ( stageTable.IsHeroClassAllowed(hero.HeroType) == false )
                {
                    thumb.SetVisibleHeroBan(true);                    
                    thumb.SetSpecialText(" ");
                }
                else
                {
                    thumb.SetSpecialText(string.Empty);
                }
                
                ++index;
            }         
        }

        // Hides the pooled thumbnails past the current count, e.g. 5 pooled and 3 heroes hides
        // slots 3 and 4.
        for (var i = index; i < AvailableHeroThumbList.Count; ++i)
        {
            AvailableHeroThumbList[i].gameObject.SetActive(false);
        }
        
        AvailableHeroesGrid.Reposition();
        AvailableHeroesScrollView.ResetPosition();
    }

    // 전투 시작 클릭
    public override void OnClickStartCombat()
    {
        SoundEffectManager.Instance.PlayClip("sfx_click_movescene");

        // The stage id is stored on the player before the scene switch.
        GamePlayer.Instance.selectedStage = stageTable.StageId;

        SceneManager.Instance.ChangeScene("SceneBattleChase");
    }

    protected override void InitAnalysisPanel(bool showMyTeamTarget)
    {
        base.InitAnalysisPanel(showMyTeamTarget);

        // The match setting must be stored before AnalysisPanel.Init reads CurrentMatchSetting.
        SetMatchSetting();
        AnalysisPanel.Init(GamePlayer.Instance.CurrentMatchSetting, showMyTeamTarget, null);
    }

    private void SetMatchSetting()
    {
        MatchSetting setting = MatchSettingUtility.CreateSpecterChaseSetting(mOpponentTeamId, GamePlayer.Instance.SpecterChaseComponent.EnemyGroupId);
        GamePlayer.Instance.CurrentMatchSetting = setting;
    }

    private void OnClickHero()
    {
        HeroThumb thumb = UIEventTrigger.current.GetComponent<HeroThumb>();
        if (thumb != null)
        {
            ProcessSelectHero(thumb.heroIndex);
        }
    }

    // HeroIndex를 받아 선택 처리
    private void ProcessSelectHero(int heroIndex)
    {
        var playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(heroIndex);
        // A hero of a disallowed class is ignored; an index with no matching hero still goes on to
        // the team selection.
        if (playerHero != null && stageTable.IsHeroClassAllowed(playerHero.HeroType) == false)
        {
            return;
        }
        
        // A non-negative result is the hero's position in the team and is shown one-based, e.g. 0
        // shows as 1; a negative result clears the label.
        var index = GamePlayer.Instance.SpecterChaseComponent.SelectCurrentStageTeamHero(heroIndex);
        foreach (var thumb in AvailableHeroThumbList)
        {
            if (thumb.heroIndex == heroIndex)
            {
                if (index >= 0)
                {
                    thumb.SetSpecialText(GameData.UITextRepository.Instance.GetText(104016, (index + 1).ToString()));
                }
                else
                {
                    thumb.SetSpecialText(string.Empty);
                }
            }
        }

        // 갱신
        Refresh();
    }

    private void Refresh()
    {
        // 오른쪽 그래프 및 텍스트 갱신
        SetMyTeamInfo();
        InitAnalysisPanel(showMyTeamTarget);
        
        if (ComparePopup.gameObject.activeInHierarchy == true)
        {
            ComparePopup.RefreshGraph();
        }
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();
        
        // Refreshes on re-enable only once Init has set the stage table.
        if (null != stageTable)
        {
            Refresh();
        }
    }
}
