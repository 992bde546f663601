/// <summary>
/// A BaseMessage with no data; listeners react to its type alone.
/// </summary>
internal class FriendListMessage : BaseMessage
{
}
