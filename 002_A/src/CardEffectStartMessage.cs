/// <summary>
/// Card effect start message.
/// </summary>
internal partial class CardEffectStartMessage : BaseMessage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CardEffectStartMessage"/> class.
    /// </summary>
    /// <param name="snapshot">Snapshot.</param>
    /// <param name="useAnimation">If set to <c>true</c> use animation.</param>
    public CardEffectStartMessage(Battle.CardUsage snapshot, bool useAnimation)
    {
        UseAnimation = useAnimation;
        Snapshot = snapshot;
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="CardEffectStartMessage"/> use animation.
    /// </summary>
    public bool UseAnimation { get; private set; }

    public Battle.CardUsage Snapshot { get; private set; }
}
