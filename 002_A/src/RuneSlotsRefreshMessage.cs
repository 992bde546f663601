/// <summary>
/// Parameterless message; listeners act on its type alone, since it has no payload.
/// </summary>
public class RuneSlotsRefreshMessage : BaseMessage
{
    public RuneSlotsRefreshMessage() { }
}
