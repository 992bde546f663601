
/// <summary>
/// 소비품을 판매했을 때의 메세지 클래스
/// </summary>
class ConsumableSellMessage : BaseMessage
{
	/// <summary>
	/// Holds the gain as given, with no copy or null check.
	/// </summary>
	public ConsumableSellMessage(GainInfo gain)
	{
		Gain = gain;
	}

	/// <summary>
	/// 획득한 재화
	/// </summary>
	public GainInfo Gain { get; private set; }
}
