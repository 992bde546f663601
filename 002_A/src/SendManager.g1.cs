/// <summary>
/// Shop requests of the shop popups.
/// </summary>
public static partial class SendManager
{
	/// <summary>
	/// A random draw from shop product shopId; the tutorial's first draw sends tutorial = true.
	/// </summary>
	public static int SendShopGacha(int shopId, bool tutorial = false) { return Send(Protocol.ShopGacha, "shop", "gacha", new { id = shopId, tutorial = tutorial }); }
}
