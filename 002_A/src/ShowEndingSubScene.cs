/*
 * Final battle subscene, which overrides only Enter. It puts the time manager back to its defaults
 * and then lets the battle scene run its ending processing.
 */
#region SceneEnding SubScene

class ShowEndingSubScene : SubScene
{
    private SceneBattle sceneBattle;

    public ShowEndingSubScene(SceneBattle sceneBattle)
    {
        this.sceneBattle = sceneBattle;
    }

    public override SceneBattle MainScene { get { return sceneBattle; } }

    public override void Enter()
    {
        base.Enter();
        
        // 혹시 속도가 조절되어 있을수 있으니 되돌려둬야 합니다
        var timeManager = TimeManager.Instance;
        timeManager.SetDefault();

        MainScene.ProcessSceneEnding();
    }
}
#endregion
