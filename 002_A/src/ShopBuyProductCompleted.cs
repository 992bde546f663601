
/// <summary>
/// Empty signal message; ShopPackagePanel refreshes its list on receiving it.
/// </summary>
class ShopBuyProductCompleted : BaseMessage
{
	
}
