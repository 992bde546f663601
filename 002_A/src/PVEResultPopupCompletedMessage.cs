/// <summary>
/// Adds no data to BaseMessage, so only its type distinguishes it.
/// </summary>
class PVEResultPopupCompletedMessage : BaseMessage
{
    public PVEResultPopupCompletedMessage() { }
}
