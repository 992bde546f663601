/*
 * Carries the shop id that ArenaShop opens a buy popup for.
 */
#region Arena Shop
internal class ShopBuyPopupMessage : BaseMessage
{
	public int ShopId { get; set; }

	public ShopBuyPopupMessage(int shopId)
	{
		ShopId = shopId;
	}
}
#endregion
