/// <summary>
/// A message type with no data of its own, used to ask for the guide button to be refreshed.
/// </summary>
internal class RefreshGuideButtonMessage : BaseMessage
{
    public RefreshGuideButtonMessage()
    {
    }
}
