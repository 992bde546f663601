/// <summary>
/// Card presentation finished message.
/// </summary>
internal class CardPresentationFinishedMessage : BaseMessage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CardPresentationFinishedMessage"/> class.
    /// </summary>
    public CardPresentationFinishedMessage() { }
}
