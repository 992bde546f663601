/// <summary>
/// Message types for the main scene's messaging system, each derived from BaseMessage. Every type
/// except ChangeSceneMessage carries no data, so for those the message type itself is what
/// listeners register for and react to.
/// </summary>
class RefreshNewMailIconMessage : BaseMessage
{
    public RefreshNewMailIconMessage()
    {
    }
}

class SceneMainPopupMessage : BaseMessage
{
    public SceneMainPopupMessage()
    {
    }
}

public class RefreshGrowPackageRewardReceiableMessage : BaseMessage
{
    public RefreshGrowPackageRewardReceiableMessage()
    {
    }
}

class ChangeSceneMessage : BaseMessage
{
    /// <summary>
    /// Holds the name of the target scene and a delay, both of which stay settable after
    /// construction.
    /// </summary>
    public ChangeSceneMessage(string sceneName, float delay)
    {
        TargetScene = sceneName;
        Delay = delay;
    }

    public string TargetScene { get; set; }
    public float Delay { get; set; }
}

class SceneMainStartMessage : BaseMessage
{
    public SceneMainStartMessage()
    {
    }
}

class CompleteTutorialMessage : BaseMessage
{
    public CompleteTutorialMessage()
    {
    }
}

class PlayHeroAniMessage : BaseMessage
{
    public PlayHeroAniMessage()
    {
    }
}

class TryLeagueJoinMessage : BaseMessage
{
	public TryLeagueJoinMessage()
	{
	}
}
