/*
 * Adds a raid-entry condition to the menu's unlock checks, and shows the Progress state while any
 * raid has not ended.
 */
using Assets.GameClient.Script.Base;

public class SceneMainFloatingMenu_Raid : SceneMainFloatingMenu
{
    protected override bool CheckForbiddenPassed(out int errorMessageId, out string strArg)
    {
        errorMessageId = 0;
        strArg = string.Empty;

        if (base.CheckForbiddenPassed(out errorMessageId, out strArg))
        {
            // This runs only after the base checks pass, so tutorial, rank and dev-build errors
            // take priority over 10603.
            if (GamePlayer.Instance.RaidComponent.CanEnterRaidScene() == false)
            {
                errorMessageId = 10603; // 현재 침공을 진행할 수 없습니다.
                return false;
            }

            return true;
        }
        else
            return false;
    }

    public override bool InitMenuState()
    {
        if (base.InitMenuState())
        {
            if (GamePlayer.Instance.RaidComponent.AnyRaidNotEnded())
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
