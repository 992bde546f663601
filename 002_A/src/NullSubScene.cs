
/// <summary>
/// Null sub scene.
/// </summary>
public class NullSubScene : SubScene
{
    #region Properties

    /// <summary>
    /// Gets the main scene.
    /// </summary>
    public override SceneBattle MainScene
    {
        get { return null; }
    }

    #endregion
}
