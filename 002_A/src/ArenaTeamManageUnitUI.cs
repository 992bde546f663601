/*
 * Shows one arena team on the management panel, switchable between a squad view of draggable hero
 * thumbnails and a stat graph. ArenaTeamManageUI calls Init with the team number and the shared
 * drag-drop objects, and Init builds the thumbnails once, restores the current view, fills the
 * squad, animates the team power and resets the tag panel. The two click handlers swap views with
 * a horizontal scale tween and refresh the page being shown. Tag buttons broadcast an
 * ArenaTeamManagePanelTagButtonMessage through MessagingSystem, and every unit's listener opens or
 * hides its own tag panel in response.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.GameLogic.Data;

public class ArenaTeamManageUnitUI : MonoBehaviour
{
    [SerializeField]
    private UILabel TeamName;

    [SerializeField]
    private UILabel TeamPower;

    [SerializeField]
    private UIWidget TeamPowerIcon;

    [SerializeField]
    private GameObject ButtonTeamGraph;

    [SerializeField]
    private GameObject ButtonTeamSquad;

    [SerializeField]
    private GameObject[] HeroThumbPositions;

    [SerializeField]
    private GameObject Squad;

    [SerializeField]
    private GameObject Graph;

    [SerializeField]
    private TeamManageStatGraphUnit GraphUnit;

    [SerializeField]
    private HeroTagUIArena TagUI;

    [SerializeField]
    private TweenScale SquadPageScale;

    [SerializeField]
    private TweenScale GraphPageScale;

    [SerializeField]
    private GameObject HeroThumbPrefab;
    /// <summary>
    /// 1-based team number assigned by Init and used for every ArenaComponent lookup and tag
    /// message.
    /// </summary>
    private int TeamNo;
    private HeroThumbDragDropHandler DragDropHandler;
    private GameObject DragPanel;

    private List<HeroThumb> TeamSquadHeroes = new List<HeroThumb>();

    /// <summary>
    /// Power shown last time, used as the start of the next count-up animation. It starts at 0, so
    /// the first Init counts up from zero.
    /// </summary>
    private int LastTeamPower = 0;

    private enum CurrentView
    { 
        Squad,
        Graph
    };

    /// <summary>
    /// Kept across Init calls, so reopening the panel restores the view last chosen. Awake starts
    /// it at Squad.
    /// </summary>
    CurrentView currentView;

    private void Awake()
    {
        MessagingSystem.Instance.AttachListener(typeof(ArenaTeamManagePanelTagButtonMessage), HandleArenaTeamManagePanelTagButtonMessage);
        currentView = CurrentView.Squad;
    }

    private void OnDestroy()
    {
        if (SingletonAsComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(ArenaTeamManagePanelTagButtonMessage), HandleArenaTeamManagePanelTagButtonMessage);
        }
    }

    /// <summary>
    /// Every unit receives every tag message. The addressed unit toggles its tag panel and re-inits
    /// it, and all others hide theirs, so only the tapped team's tag panel can stay open. Always
    /// returns true.
    /// </summary>
    private bool HandleArenaTeamManagePanelTagButtonMessage(BaseMessage msg)
    {
        ArenaTeamManagePanelTagButtonMessage teamTagMessage = msg as ArenaTeamManagePanelTagButtonMessage;
        if (teamTagMessage != null)
        {
            if (teamTagMessage.TeamNo == TeamNo)
            {
                TagUI.gameObject.SetActive(!TagUI.gameObject.activeInHierarchy);
                TagUI.InitArenaTeam(TeamNo);
            }
            else
            {
                TagUI.gameObject.SetActive(false);
            }
        }
        return true;
    }

    public void Init(int teamNo, HeroThumbDragDropHandler dragDropHandler, GameObject dragPanel)
    {
        TeamNo = teamNo;
        // The handler and panel must be stored before BuildHeroThumbs, which attaches drag-drop
        // components using them.
        DragDropHandler = dragDropHandler;
        DragPanel = dragPanel;

        BuildHeroThumbs();

        // Each button switches to the other view, so the graph button is shown while the squad is
        // visible and the squad button while the graph is.
        ButtonTeamGraph.SetActive(currentView == CurrentView.Squad);
        ButtonTeamSquad.SetActive(currentView == CurrentView.Graph);
        Squad.SetActive(currentView == CurrentView.Squad);
        Graph.SetActive(currentView == CurrentView.Graph);

        InitSquad();
        TeamName.text = GameData.UITextRepository.Instance.GetText(90018, GameData.UITextRepository.Instance.GetText(90008, teamNo.ToString()));

        if (TeamPower)
        {
            int power = GamePlayer.Instance.ArenaComponent.GetBattlePower(teamNo);
            // 의도 : 전투력 증가 에니메이션
            NumberAnimation animation = TeamPower.GetComponent<NumberAnimation>();
            if (animation != null)
            {
                animation.startValue = LastTeamPower;
                animation.endValue = power;
                animation.FormatString = "{0:N0}";
                animation.StartAnimation();
            }
            LastTeamPower = power;
        }

        Vector3 orign = TeamPowerIcon.transform.localPosition;
        // The icon's x is set to the label's x minus its width, so the icon follows the label as
        // the number's width changes.
        TeamPowerIcon.transform.localPosition = new Vector3(TeamPower.transform.localPosition.x - TeamPower.width, orign.y, orign.z);
        TagUI.gameObject.SetActive(false);
        TagUI.InitArenaTeam(TeamNo);

        // Both page tweens stay disabled until PlayTweenScale re-enables one on a view switch.
        SquadPageScale.enabled = false;
        GraphPageScale.enabled = false;
    }

    private void BuildHeroThumbs()
    {
        // Thumbnails are created only while the list is empty, so repeated Init calls reuse the
        // same children instead of adding more.
        if (TeamSquadHeroes.Count <= 0)
        {
            for (int i = 0; i < HeroThumbPositions.Length; i++)
            {
                GameObject heroThumb = NGUITools.AddChild(HeroThumbPositions[i], HeroThumbPrefab);
                HeroThumb thumb = heroThumb.GetComponent<HeroThumb>();
                TeamSquadHeroes.Add(thumb);
                HeroThumbListUtility.AddHeroDragDropItemComponent(thumb, DragDropHandler, DragPanel, MatchTypes.Arena);
            }
        }
    }

    private void InitSquad()
    {
        IList<int> heroSquad;
        // If the team has no entry, the thumbnails keep what they showed before.
        if (GamePlayer.Instance.ArenaComponent.TryGetTeamIndex(TeamNo, out heroSquad))
        {
            // Slots past the squad length are reset to the default thumbnail.
            for (int i = 0; i < TeamSquadHeroes.Count; i++)
            {
                if (i < heroSquad.Count)
                {
                    TeamSquadHeroes[i].SetMyHero(heroSquad[i], HeroThumb.HeroThumbType.TeamManage, false, true);
                    TeamSquadHeroes[i].SetVisibleOnConquest(GamePlayer.Instance.ConquestComponent.IsHeroOnConquest(heroSquad[i]));
                }
                else
                {
                    TeamSquadHeroes[i].SetDefault(HeroThumb.HeroThumbType.TeamManage);
                }
            }
        }
    }

    private void InitGraph()
    {
        float HP = 0f;
        float physicalAttack = 0f;
        float magicAttack = 0f;
        float physicalDefence = 0f;
        float magicDefence = 0f;
        int skillLevel = 0;

        float maxHP = 0f;
        float maxPhysicalAttack = 0f;
        float maxPhysicalDefence = 0f;
        float maxSkillLevel = 0f;

        // A grade of zero or below is treated as grade 1 for the weighting calls.
        int userGrade = (GamePlayer.Instance.LeagueComponent.currentGrade <= 0 ? 1 : GamePlayer.Instance.LeagueComponent.currentGrade);

        IList<int> heroSquad;
        if (GamePlayer.Instance.ArenaComponent.TryGetTeamIndex(TeamNo, out heroSquad))
        {
            for (int i = 0; i < heroSquad.Count; i++)
            {
                var matchHero = GamePlayer.Instance.HeroesComponent.GetBattleHero(heroSquad[i]);
                // Heroes that GetBattleHero does not return add nothing.
                if (matchHero != null)
                {
                    HP += matchHero.CurrentStat.MaxHitPoint;
                    physicalAttack += matchHero.CurrentStat.PhysicalAttack;
                    magicAttack += matchHero.CurrentStat.MagicAttack;
                    physicalDefence += matchHero.CurrentStat.Armor;
                    magicDefence += matchHero.CurrentStat.MagicResist;

                    // Adds up the levels of every skill slot except normal-attack skills.
                    for (int j = 0; j < matchHero.SkillSlots.Values.Count; j++)
                    {
                        if (matchHero.SkillSlots.Values.ElementAt(j).IsNormalAttackSkill)
                            continue;

                        skillLevel += matchHero.SkillSlots.Values.ElementAt(j).Level;
                    }

                    // Each hero adds the weighted value of the running totals so far to each max
                    // value: HP, physical plus magic attack, armor plus magic resist, and skill
                    // level.
                    maxHP = maxHP + ValueAssistant.GetWHP(userGrade, HP);
                    maxPhysicalAttack = maxPhysicalAttack + ValueAssistant.GetWP_ATK(userGrade, physicalAttack + magicAttack);
                    maxPhysicalDefence = maxPhysicalDefence + ValueAssistant.GetWP_DEF(userGrade, physicalDefence + magicDefence);
                    maxSkillLevel = maxSkillLevel + ValueAssistant.GetWS_ATK(userGrade, skillLevel);
                }
            }
        }
        // Each weighted total is divided by 3 before it goes to the graph. With no team entry, all
        // four are 0.
        GraphUnit.InitGraph(true, false
            , maxHP / 3f
            , maxPhysicalAttack / 3f
            , maxPhysicalDefence / 3f
            , maxSkillLevel / 3f);
    }

    public void OnClickShowTeamSquad()
    {
        currentView = CurrentView.Squad;
        ButtonTeamGraph.SetActive(currentView == CurrentView.Squad);
        ButtonTeamSquad.SetActive(currentView == CurrentView.Graph);
        // Both pages stay active during the switch so the outgoing page can shrink while the
        // incoming one grows.
        Squad.SetActive(true);
        Graph.SetActive(true);

        SetTweenScaleToDisappear(GraphPageScale);
        SetTweenScaleToAppear(SquadPageScale);

        InitSquad();
    }

    public void OnClickShowTeamGraph()
    {
        currentView = CurrentView.Graph;
        ButtonTeamGraph.SetActive(currentView == CurrentView.Squad);
        ButtonTeamSquad.SetActive(currentView == CurrentView.Graph);
        Squad.SetActive(true);
        Graph.SetActive(true);

        SetTweenScaleToDisappear(SquadPageScale);
        SetTweenScaleToAppear(GraphPageScale);

        InitGraph();
    }

    /// <summary>
    /// Collapses the page horizontally from full width to zero width, starting at once.
    /// </summary>
    private void SetTweenScaleToDisappear(TweenScale scale)
    {
        scale.from = Vector3.one;
        scale.to = new Vector3(0.0f, 1.0f, 1.0f);
        scale.delay = 0.0f;

        PlayTweenScale(scale);
    }

    /// <summary>
    /// Expands from zero width to full after a 0.2-second delay. That matches the 0.2-second
    /// duration set in PlayTweenScale, so the page grows just as the other finishes shrinking.
    /// </summary>
    private void SetTweenScaleToAppear(TweenScale scale)
    {
        scale.from = new Vector3(0.0f, 1.0f, 1.0f);
        scale.to = Vector3.one;
        scale.delay = 0.2f;

        PlayTweenScale(scale);
    }

    private void PlayTweenScale(TweenScale scale)
    {
        scale.duration = 0.2f;
        scale.enabled = true;
        // ResetToBeginning makes the tween start from its new from value even if it has played
        // before.
        scale.ResetToBeginning();
        scale.PlayForward();
    }

    public void OnClickTeamTag()
    {
        // Goes to every unit, including this one, which then toggles its own tag panel.
        MessagingSystem.Instance.TriggerMessage(new ArenaTeamManagePanelTagButtonMessage(TeamNo));
    }
}
