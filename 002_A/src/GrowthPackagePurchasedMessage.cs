/// <summary>
/// 성장패키지 구매 성공
/// </summary>
public class GrowthPackagePurchasedMessage : BaseMessage
{
	/// <summary>
	/// Carries no data; its type alone marks a successful growth package purchase.
	/// </summary>
	public GrowthPackagePurchasedMessage()
	{	
	}
}
