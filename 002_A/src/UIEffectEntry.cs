/*
 * Applies UI side effects for an effect. OnStart queues a UI animation message and an all-HUD
 * visibility message, and hides the source actor's shadow border or body according to flags.
 * Finish shows the actor's own HUD and the hidden shadow parts again, but only while the actor is
 * alive.
 */
using UnityEngine;

public class UIEffectEntry : EffectEntry
{
    private UIEffectData uiED;

    public UIEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
        : base(ed, src, tar, opt)
    {
        uiED = ed as UIEffectData;
    }

    protected override EffectData data
    {
        get { return uiED; }
    }

    public override bool CanStart()
    {
        if (base.CanStart() == false)
            return false;

        if (uiED == null)
            return false;

        return true;
    }

    public override bool OnStart()
    {
        if (base.OnStart() == false)
            return false;

        if (uiED.HasUIAnimation == true)
            MessagingSystem.Instance.QueueMessage(new ShowUIAnimationEventMessage(uiED.UIAnimationEventType));

        // The HUD message is queued only when both ManageHud and ToAllHud are set.
        if (uiED.ManageHud == true && uiED.ToAllHud == true)
        {
            if (uiED.ShowHud == true)
                MessagingSystem.Instance.QueueMessage(new BattleSetVisibleHudMessage(true, uiED.InstantHUDMode));
            else
                MessagingSystem.Instance.QueueMessage(new BattleSetVisibleHudMessage(false, uiED.InstantHUDMode));
        }

        if (uiED.HideShadow == true)
        {
            // Border and body are controlled by separate flags. Each needs the source actor and
            // its shadow to exist.
            if (uiED.HideShadowCircle == true && source.actor != null && source.actor.Shadow != null)
                source.actor.Shadow.ShowBorder(false);

            if (uiED.HideShadowDark == true && source.actor != null && source.actor.Shadow != null)
                source.actor.Shadow.ShowBody(false);
        }

        return true;
    }

    public override void Finish()
    {
        // The HUD is shown directly on the actor rather than by a message. This check does not
        // test ToAllHud.
        if (uiED.ManageHud == true && uiED.ShowHud == false && source.actor != null && source.actor.IsAlive && source.actor.HeroHud != null)
            source.actor.HeroHud.ShowHUD(true, false);

        if (uiED.HideShadow == true && source.actor != null && source.actor.IsAlive)
        {
            if (uiED.HideShadowCircle == true && source.actor.Shadow != null)
                source.actor.Shadow.ShowBorder(true);

            if (uiED.HideShadowDark == true && source.actor.Shadow != null)
                source.actor.Shadow.ShowBody(true);
        }

        base.Finish();
    }
}
