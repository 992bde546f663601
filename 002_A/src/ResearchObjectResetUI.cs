/*
 * Research object that resets spent research points for gold. A touch with points spent compares
 * the player's gold to GetResetCost. With enough gold it opens a confirmation whose OK button
 * calls ConfirmReset. Without enough it shows a shortfall popup and requests a not-enough-gold
 * placement. The reply arrives as a ResearchResetMessage, whose handler plays the reset sound and
 * the background's reset trigger; a touch here never opens the level-up panel.
 */
using UnityEngine;
using Assets.GameClient.Script.Base;

internal class ResearchResetMessage : BaseMessage
{
    public ResearchResetMessage() { }
}

public class ResearchObjectResetUI : ResearchObjectUI
{
    [SerializeField]
    private string PointResetTriggerString = "reset";
    [SerializeField]
    private string PointResetSoundName = "sfx_click_research_clear";

    protected override void Awake()
    {
        base.Awake();
        MessagingSystem.Instance.AttachListener(typeof(ResearchResetMessage), HandleResearchResetMessage);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (MessagingSystem.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(ResearchResetMessage), HandleResearchResetMessage);
        }
    }

    private bool HandleResearchResetMessage(BaseMessage msg)
    {
        OnResearchReset();
        return true;
    }

    public override void OnTouchObejctUI()
    {
        // 사용 포인트가 없을 경우 처리를 하지 않도록
        if (GamePlayer.Instance.ResearchLabComponent.UsedResearchPoint < 1)
        {
            return;
        }
        
        int resetCost = GamePlayer.Instance.ResearchLabComponent.GetResetCost();
        if (GamePlayer.Instance.CheckMyCurrency(CurrencyType.CURRENCY_GOLD, resetCost))
        {
            // The delegate names ConfirmReset by string, so renaming that method leaves the OK
            // button without a target.
            SceneManager.Instance.ShowOkCancelPopup(24000, new EventDelegate(this, "ConfirmReset"), null, null, CurrencyType.CURRENCY_GOLD, resetCost, null, false, false);
        }
        else
        {
            // N0 adds group separators, so a cost of 12000 shows as 12,000 in cultures that use
            // commas.
            SceneManager.Instance.ShowConfirmPopup(24001, resetCost.ToString("N0"), string.Empty, null, null, CurrencyType.CURRENCY_NONE, 0, null);
            TapjoyManager.Instance.RequestPlacement(new TapjoyManager.PlacementEnum[] { TapjoyManager.PlacementEnum.NotEnoughGoldExpose });
        }
    }

    private void ConfirmReset()
    {
        SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
        SendManager.SendResearchReset();
    }

    public void OnResearchReset()
    {
        SoundEffectManager.Instance.PlayClip(PointResetSoundName, true);
        // Without a background the sound still plays but no reset animation is triggered.
        if (Background)
        {
            Background.SetPointResetControllerTrigger(PointResetTriggerString);
        }
    }

}
