/// <summary>
/// Message with no payload; its type alone is the signal.
/// </summary>
internal class ShowPushStatusMessage : BaseMessage
{
}
