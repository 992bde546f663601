
/// <summary>
/// Prepare sub scene.
/// </summary>
public class PrepareSubScene : SubScene
{
    #region Fields

    /// <summary>
    /// Scaled seconds not yet counted as a frame; Advance keeps only the remainder below one render
    /// frame.
    /// </summary>
    private float elapsedTime = 0f;
    private SceneBattle mainScene;

    private CameraEffectManager cameraEffectManager;
    private int currentFrame = 0;
    /// <summary>
    /// Starts one behind currentFrame, so the first Advance runs one appearance update for frame 0.
    /// </summary>
    private int lastUpdateFrame = -1;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PrepareSubScene"/> class.
    /// </summary>
    /// <param name="parentScene">Parent scene.</param>
    public PrepareSubScene(SceneBattle parentScene)
    {
        elapsedTime = 0f;
        mainScene = parentScene;

        cameraEffectManager = new CameraEffectManager();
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
        // The base Enter is not called here, so the inherited CurrentFrame is not synced with the
        // scene frames.
        TimeManager.Instance.SetDefault();
        SoundEffectManager.Instance.PlayBGM();

        mainScene.LogicComponent.Battle.BuildInitialAnalysisModel();
        // The camera is initialized before the appearance effects are added, because
        // AddAppearanceEffect reads its current animation setting.
        MainScene.CameraComponent.CameraController.InitStartCameraSetting();
        cameraEffectManager.AddAppearanceEffect(MainScene.ActorComponent.Actors, MainScene.CameraComponent.CameraController.CurrentCameraAnmationSetting);
        MainScene.ProcessSceneStarting();
    }

    /// <summary>
    /// Advance this instance.
    /// </summary>
    public override void Advance()
    {
        // Runs one appearance update for each frame counted since the last call, so a slow frame
        // does not skip effect steps.
        if (currentFrame != lastUpdateFrame)
        {
            while (currentFrame != lastUpdateFrame)
            {
                cameraEffectManager.UpdateApperance();
                ++lastUpdateFrame;
            }
        }

        elapsedTime += UnityEngine.Time.deltaTime * TimeManager.Instance.TimeScale;

        // Converts accumulated time into whole frames; e.g. with a step of s and 2.5s accumulated,
        // two frames are counted and 0.5s remains.
        if (elapsedTime > GlobalConstants.RenderSecondPerFrame)
        {
            while (elapsedTime > GlobalConstants.RenderSecondPerFrame)
            {
                elapsedTime -= GlobalConstants.RenderSecondPerFrame;
                ++currentFrame;
            }
        }
    }

    public override void Leave()
    {
        // Logic is run ahead first so the snapshot for frame 0 can be read below; if it is still
        // missing, actors and UI are left as they are.
        AdvanceBattleLogic();
        var snapshot = MainScene.LogicComponent.GetSnapshot(0);
        if (snapshot != null)
        {
            MainScene.ActorComponent.ApplyLogicUpdate(snapshot);
            MainScene.UIComponent.ApplyLogicUpdate(snapshot);
        }

        bool teamSwapped = GamePlayer.Instance.TeamSwapped;
        // When teams are swapped, each side takes the other team's initial target from the match
        // setting.
        int lTargetId = teamSwapped ? GamePlayer.Instance.CurrentMatchSetting.RightTeam.InitialTarget : GamePlayer.Instance.CurrentMatchSetting.LeftTeam.InitialTarget;
        int rTargetId = teamSwapped ? GamePlayer.Instance.CurrentMatchSetting.LeftTeam.InitialTarget : GamePlayer.Instance.CurrentMatchSetting.RightTeam.InitialTarget;

        // A target id above zero means an initial target is set; the left side's target is marked
        // on a right-side portrait, and the right side's on a left-side one.
        if (lTargetId > 0)
        {
            var targetPortrait = MainScene.UIComponent.FindPortraitFromHeroId(VALMEBEX.GameLogic.Logic.TeamSide.Right, lTargetId);
            if (targetPortrait != null)
            {
                targetPortrait.ShowCrossHair(0, 210);
            }
        }

        if (rTargetId > 0)
        {
            var targetPortrait = MainScene.UIComponent.FindPortraitFromHeroId(VALMEBEX.GameLogic.Logic.TeamSide.Left, rTargetId);
            if (targetPortrait != null)
            {
                targetPortrait.ShowCrossHair(0, 210);
            }
        }
    }

    #endregion
}
