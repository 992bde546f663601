/*
 * Runs the in-battle phase of a raid. On entry it resumes scene time and the raid scene, and shows
 * the HUD only if the HUD is hidden and the camera direction data exists and does not suppress it.
 * Each advance can freeze time at a tutorial step's pause frame. Card-available events from the
 * battle logic enable the matching left-team card.
 */
using VALMEBEX.GameLogic.Logic;

/// <summary> 레이드 SubScene
/// 
/// </summary>
class RaidInBattleSubScene : InBattleSubScene
{
    private SceneBattleRaid parent;

    public RaidInBattleSubScene(SceneBattleRaid parentScene) : base(parentScene)
    {
        parent = parentScene;
        // Subscribed in the constructor, so the card UI reacts to the event even while this
        // subscene is not the one entered.
        MainScene.LogicComponent.Battle.CardAvailable += Battle_CardAvailable;
    }

    public override SceneBattle MainScene
    {
        get { return parent; }
    }

    public override void Enter()
    {
        base.Enter();
        MainScene.SceneGameTime.Resume();
        parent.Resume();
        if (!MainScene.UIComponent.IsHUDActive)
        {
            var data = MainScene.CameraComponent.CameraController.DirectionData;
            if (data != null && !data.DontShowHudsWhenStart)
            {
                MainScene.UIComponent.ShowAllHud(BattleUIComponent.HudMode.Default);
            }
        }
    }

    public override void Advance()
    {
        base.Advance();

        var step = TutorialManager.Instance.GetCurrentStep();
        // A battle_pause_frame of 0 or less means the step has no pause; only the exact matching
        // frame freezes time and hands control to the tutorial.
        if (step != null && step.battle_pause_frame > 0 && step.battle_pause_frame == CurrentFrame)
        {
            TimeManager.Instance.TimeScale = 0;
            TutorialManager.Instance.ProcessTutorial();
            return;
        }
    }

    private void Battle_CardAvailable(object sender, Battle.CardEventArgs e)
    {
        int cardId = e.CardId;
        MainScene.UIComponent.SetCardAvailable(cardId, TeamSide.Left);
    }
}
