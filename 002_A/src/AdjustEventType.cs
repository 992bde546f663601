/// <summary>
/// Events tracked once through Adjust; the name is also the PlayerPrefs flag that marks it sent.
/// </summary>
public enum AdjustEventType
{
	Login,
	CreateNickName,
	StageComplete_1_1,
	StageComplete_1_10,
}
