/*
 * Variant of the hero shop panel that lists normal-shop products priced in magic stone points,
 * excluding those on the hero tab. It also shows the player's magic stone balance. Both the
 * balance and the list refresh when UserInfoChangedMessage arrives.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using VALMEBEX.GameLogic.Data;
using Assets.GameClient.Script.Base;



public class ShopMagicStonePanel : ShopHeroPanel
{
	
	[SerializeField]
	private UILabel MagicPointLabel;
	
	protected override void OnEnable ()
	{
		base.OnEnable ();
		// Runs after base.OnEnable, which has already refreshed the list and attached the
		// ShopRefreshMessage listener.
		RefreshMagicStone();
		MessagingSystem.Instance.AttachListener(typeof(UserInfoChangedMessage), new MessageHandlerDelegate(HandleShopUserInfoChanged));
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		if( SingletonAsComponent<MessagingSystem>.IsAlive )
			MessagingSystem.Instance.DetachListener(typeof(UserInfoChangedMessage), new MessageHandlerDelegate(HandleShopUserInfoChanged));
	}
	
	bool HandleShopUserInfoChanged(BaseMessage msg)
	{
		RefreshMagicStone();
		RefreshList();
		return true;
	}
	
	void RefreshMagicStone()
	{
		// N0 groups thousands and drops decimals, e.g. 12345 becomes 12,345 under a comma-grouping
		// culture.
		MagicPointLabel.text = GamePlayer.Instance.MagicStonePoint.ToString("N0");
	}
	
	protected override List<ShopTable> GetShopList()
	{
        var shopTableList = ShopRepository.Instance.GetList(ShopTable.eShopType.Normal);
        // Shop에서 마법석 상품 리스트를 가져온다
        var list1 = shopTableList.Where(item => item.PriceCurrencyType == CurrencyType.CURRENCY_MAGICSTONEPOINT).ToList();
        // 영웅탭 상품은 마법석 상점 리스트에서 제거한다
        var list2 = ShopRepository.Instance.GetList(ObjectKind.KIND_HERO, ShopTable.eShopType.Normal);
        return list1.Except(list2).ToList();
	}
	
	public void OnClickMagicStoneToolTip()
	{
		CommonUIManager.Instance.ShowTooltip( GameData.UITextRepository.Instance.GetText(22202) );
	}
}
