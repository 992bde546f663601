/// <summary>
/// 성장 미션 갱신 메시지
/// </summary>
public class GrowMissionListUpdatedMessage : BaseMessage
{
	/// <summary>
	/// Carries no data; listeners reload the growth mission list.
	/// </summary>
	public GrowMissionListUpdatedMessage()
	{
	}
}
