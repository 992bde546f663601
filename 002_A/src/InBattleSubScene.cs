/*
 * Plays back a battle whose logic is computed ahead of what is shown. Each Advance moves the local
 * frame one step toward the scene frame and lets the base class run logic ahead. It then applies
 * that frame's stored snapshot to actors and UI. A frame that carries strategy card snapshots is
 * not applied here; the scene switches to the card display state instead. Game time runs only
 * between Enter and Leave.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// In battle sub scene.
/// </summary>
public class InBattleSubScene : SubScene
{
    #region Fields

    private SceneBattle mainScene;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="InBattleSubScene"/> class.
    /// </summary>
    /// <param name="parentScene">Parent scene.</param>
    public InBattleSubScene(SceneBattle parentScene)
    {
        mainScene = parentScene;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the main scene.
    /// </summary>
    public override SceneBattle MainScene
    {
        get { return mainScene; }
    }

    #endregion

    #region Public Methods

    public override void Enter()
    {
        base.Enter();

        MainScene.SceneGameTime.Resume();
        // The HUD is shown at entry only if it is hidden, the camera's direction data exists, and
        // that data does not ask to keep it hidden at start.
        if (MainScene.UIComponent.IsHUDActive == false)
        {
            var directionData = MainScene.CameraComponent.CameraController.DirectionData;
            if (directionData != null && directionData.DontShowHudsWhenStart == false)
            {
                MainScene.UIComponent.ShowAllHud(BattleUIComponent.HudMode.Default);
            }
        }
    }

    /// <summary>
    /// Advance this instance.
    /// </summary>
    public override void Advance()
    {
        // Once the local frame has caught up with the scene frame, nothing advances, so playback
        // never runs ahead of the scene.
        if (CurrentFrame == SceneLogicFrame)
        {
            return;
        }

        base.Advance();

        // Passing the last computed logic frame means the battle is over, so ending preparation
        // starts and no snapshot is read.
        if (CurrentFrame > MainScene.LogicComponent.LastFrame)
        {
            MainScene.ProcessPrepareEnding();
            return;
        }

        var snapshot = MainScene.LogicComponent.GetSnapshot(CurrentFrame);
        if (snapshot != null)
        {
            if (snapshot.StrategyCardSnapshots.Count > 0)
            {
                DebugTools.Log("Card Effect Start: " + CurrentFrame.ToString());
                MainScene.BattleState = BattleState.ShowCard;
            }
            else
            {
                MainScene.ActorComponent.ApplyLogicUpdate(snapshot);
                MainScene.UIComponent.ApplyLogicUpdate(snapshot);
            }
        }
    }

    public override void Leave()
    {
        MainScene.SceneGameTime.Pause();
    }

    #endregion
}
