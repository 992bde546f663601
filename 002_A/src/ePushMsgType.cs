/// <summary>
/// The msgType of a push notification: only a notice is shown in the game.
/// </summary>
public enum ePushMsgType
{
	None = 0,
	NoticeOnly = 1,
}
