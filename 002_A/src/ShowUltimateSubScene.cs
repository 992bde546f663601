/*
 * Holds the battle frozen while an ultimate is shown. Enter sets the time scale to zero, Advance
 * does nothing each frame, and Leave restores scale 1.
 */
using VALMEBEX.GameLogic.Cards;

class ShowUltimateSubScene : SubScene
{
    private SceneBattle parent;
    public ShowUltimateSubScene(SceneBattle parentScene)
    {
        parent = (SceneBattle)parentScene;
    }

    public override SceneBattle MainScene { get { return parent; } }

    public override void Enter()
    {
        TimeManager.Instance.TimeScale = 0;
    }

    public override void Advance()
    {
    }

    public override void Leave()
    {
        TimeManager.Instance.TimeScale = 1f;
    }
}
