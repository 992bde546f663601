/*
 * Full-screen arena team management panel. Show and every ArenaTeamPropertyChanged event run Init,
 * which reloads the background, gives each ArenaTeamManageUnitUI its 1-based team number plus the
 * shared drag-and-drop handler and panel, and resets the hero list's sort to arena rules.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// Broadcast when a team's tag button is pressed. TeamNo lets every unit tell whether it is the
/// team addressed.
/// </summary>
internal class ArenaTeamManagePanelTagButtonMessage : BaseMessage
{
    public ArenaTeamManagePanelTagButtonMessage(int teamNo)
    {
        TeamNo = teamNo;
    }

    public int TeamNo { get; set; }
}

public class ArenaTeamManageUI : PanelBase
{
    [SerializeField]
    private UITexture BackgroundTexture;

    [SerializeField]
    private ArenaTeamManageUnitUI[] Teams;

    [SerializeField]
    private ArenaAllHeroesList TeamHeroList;

    [SerializeField]
    private HeroThumbDragDropHandler DragDropHandler;
    [SerializeField]
    private GameObject DragDropPanel;

    private void Awake()
    {
        panelType = PanelType.FullScreen;
        GamePlayer.Instance.ArenaComponent.ArenaTeamPropertyChanged += ArenaComponent_ArenaTeamPropertyChanged;
    }

    private void OnDestroy()
    {
        GamePlayer.Instance.ArenaComponent.ArenaTeamPropertyChanged -= ArenaComponent_ArenaTeamPropertyChanged;
    }

    public void Init()
    {
        BackgroundTexture.mainTexture = ResourceWrapper.Load<Texture>("Textures/Background/ArenaMainBG");
        for (int i = 0; i < Teams.Length; i++)
        {
            Teams[i].Init(i + 1, DragDropHandler, DragDropPanel);
        }

        TeamHeroList.InitializeSort(MatchTypes.Arena);
    }

    void ArenaComponent_ArenaTeamPropertyChanged(object sender, System.EventArgs e)
    {
        Init();
    }
    
    public override void Show()
    {
        base.Show();
        Init();
    }
}
