
/// <summary>
/// Sub scene.
/// </summary>
public abstract class SubScene
{
    #region Abstract Properties

    /// <summary>
    /// Gets the main scene.
    /// </summary>
    public abstract SceneBattle MainScene { get; }

    #endregion

    #region Properties

    /// <summary>
    /// 현재 프레임을 가져옵니다.
    /// </summary>
    public int SceneLogicFrame
    {
        get { return MainScene.SceneFrame; }
    }

    /// <summary>
    /// 지난 프레임을 가져옵니다.
    /// </summary>
    public int LastSceneLogicFrame
    {
        get { return MainScene.LastSceneFrame; }
    }

    /// <summary>
    /// 로컬프레임을 가져옵니다.
    /// </summary>
    public int CurrentFrame { get; private set; }

    #endregion

    #region Public Methods

    public virtual void Enter()
    {
        // Keeps the local frame if it lies after the last scene frame and not past the current
        // one; otherwise it resets to the last scene frame. E.g. with scene frame 10 and last
        // frame 5, a local frame of 7 is kept, while 3 or 12 becomes 5.
        if (SceneLogicFrame >= CurrentFrame && CurrentFrame > LastSceneLogicFrame)
        {
            return;
        }

        CurrentFrame = LastSceneLogicFrame;
    }

    /// <summary>
    /// Advance this instance.
    /// </summary>
    public virtual void Advance()
    {
        ++CurrentFrame;
        AdvanceBattleLogic();
    }

    public virtual void Leave()
    {
    }

    #endregion

    #region Protected Methods

    protected void AdvanceBattleLogic()
    {
        // Computes logic until it is aheadFrameForAnalyzing frames past the scene frame, or until
        // the battle finishes. Camera follow events are made for each new frame except the one
        // that finishes the battle.
        while (MainScene.LogicComponent.LastFrame < SceneLogicFrame + MainScene.LogicComponent.aheadFrameForAnalyzing)
        {
            MainScene.LogicComponent.UpdateBattle();

            if (MainScene.LogicComponent.Battle.GameState == VALMEBEX.GameLogic.Logic.GameStates.Finished)
            {
                break;
            }

            MainScene.ActorComponent.GenerateCameraFollowEventsForSnapshot(MainScene.LogicComponent.Battle.Frame);
        }
    }

    #endregion
}
