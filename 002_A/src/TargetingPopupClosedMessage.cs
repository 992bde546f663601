using System.Collections.Generic;

/// <summary>
/// Targeting popup closed message.
/// </summary>
internal class TargetingPopupClosedMessage : BaseMessage
{
    private Dictionary<HeroActor, HeroActor> targetPair = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="TargetingPopupClosedMessage"/> class.
    /// </summary>
    /// <param name="targets">Target army.</param>
    public TargetingPopupClosedMessage(IDictionary<HeroActor, HeroActor> targets)
    {
        // Null means the popup was closed without applying changes; a non-null map is copied so
        // later popup edits cannot alter it.
        if (targets != null)
        {
            targetPair = new Dictionary<HeroActor, HeroActor>(targets);
        }
    }

    /// <summary>
    /// Gets the target pair.
    /// </summary>
    public IDictionary<HeroActor, HeroActor> TargetPair { get { return targetPair; } }
}
