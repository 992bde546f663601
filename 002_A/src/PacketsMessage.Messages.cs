/// <summary>
/// 프롤로그에서 Skip 걸렸다는 메시지
/// </summary>
class PrologueSkipPressedMessage : BaseMessage
{
	public PrologueSkipPressedMessage() { }
}
