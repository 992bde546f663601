/*
 * Extends the base menu so that, once unlocked, it shows the Progress state while any conquest is
 * playing and the Normal state otherwise.
 */
using Assets.GameClient.Script.Base;

public class SceneMainFloatingMenu_Conquest : SceneMainFloatingMenu
{
    public override bool InitMenuState()
    {
        if (base.InitMenuState())
        {
            if (GamePlayer.Instance.ConquestComponent.IsAnyConquestPlaying())
                this.State = MenuStatus.Progress;
            else
                this.State = MenuStatus.Normal;

            return true;
        }
        else
        {
            return false;
        }
    }
}
