/// <summary>
/// Carries no data; only its type tells it apart from other messages.
/// </summary>
class PostboxRefreshMessage : BaseMessage
{
    public PostboxRefreshMessage()
    {
    }
}
