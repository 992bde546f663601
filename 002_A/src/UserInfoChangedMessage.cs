/// <summary>
/// BaseMessage subtype that carries no data; only its type distinguishes it.
/// </summary>
internal class UserInfoChangedMessage : BaseMessage
{
	public UserInfoChangedMessage()
	{

	}
}
