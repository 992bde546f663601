/// <summary>
/// A message carrying whether to show the battle HUD and which HUD mode to use, both fixed at
/// construction.
/// </summary>
class BattleSetVisibleHudMessage : BaseMessage
{
    public BattleSetVisibleHudMessage(bool show, BattleUIComponent.HudMode mode)
    {
        ShowHud = show;
		Mode = mode;
    }
	
    public bool ShowHud { get; private set; }
	public BattleUIComponent.HudMode Mode { get; private set; }
}
