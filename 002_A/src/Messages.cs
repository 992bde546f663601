/*
 * Defines the message types that shop screens send and receive through MessagingSystem. Most carry
 * no data and only signal an event. The others capture an id, a currency or a list of obtained
 * objects when constructed and expose them through read-only properties.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using Assets.GameClient.Script.Base;

class ShopGachaResultMessage : BaseMessage
{
    public ShopGachaResultMessage(List<CommonObjectInfo> objects)
    {
        // ConvertAll builds a new list of CommonItemObject values from each entry's Kind, ObjectId
        // and Amount, so later adds or removals on the source list do not change Items. A null
        // list throws here.
        Items = objects.ConvertAll<CommonItemObject>(x => new CommonItemObject(x.Kind, x.ObjectId, x.Amount));
    }

	public List<CommonItemObject> Items { get; private set; }
}

class ShopShowReceivedMileageMessage : BaseMessage
{

}

class ShopShowMileageInfoMessage : BaseMessage
{

}

class ShopShowTodayLegendaryMessage : BaseMessage
{

}

class ShopPurchasingConditionMessage : BaseMessage
{
	
}

class ShopRefreshMessage : BaseMessage
{
	
}

class ShopBuyMessage : BaseMessage
{
    public ShopBuyMessage(List<CommonObjectInfo> objects)
    {
        // Keeps the caller's list reference as given, unlike ShopGachaResultMessage, which
        // converts its list.
        NewObjectList = objects;
    }

    public List<CommonObjectInfo> NewObjectList { get; private set; }
}

class ShopBuyGachaMessage : BaseMessage
{
    public ShopBuyGachaMessage(int gachaId)
    {
        GachaId = gachaId;
    }

    public int GachaId { get; private set; }
}

class ShopBuyHeroMessage : BaseMessage
{
	public ShopBuyHeroMessage(int shopId)
	{
		ShopId = shopId;
	}
	
	public int ShopId { get; private set; }
}

class ShopBuyProductMessage : BaseMessage
{
	public ShopBuyProductMessage(int productId)
	{
		ProductId = productId;
	}
	
	public int ProductId { get; private set; }
}

class ShopStartGachaCutsceneMessage : BaseMessage
{
    public ShopStartGachaCutsceneMessage(CurrencyType currency, int id)
    {
        Currency = currency;
        ProductId = id;
    }

	public CurrencyType Currency { get; private set; }

    public int ProductId { get; private set; }
}

class NotifyGachaCutsceneClosingMessage : BaseMessage
{

}

class ResetGachaStartMileageMessage : BaseMessage
{
    
}
