/// <summary>
/// 데일리 블루스톤 상품 결과 메시지
/// </summary>
public class DailyBluestonePurchaseResultMessage : BaseMessage
{
	/// <summary>
	/// Carries no data; only its type matters to listeners.
	/// </summary>
	public DailyBluestonePurchaseResultMessage()
		: base()
	{
	}
}
