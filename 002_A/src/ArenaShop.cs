/*
 * Runs the arena 3-on-3 shop panel and splits its shop table into item, hero and strategy card
 * tabs. One pool of shop units, sized for the largest tab, is refilled whenever the tab changes.
 * Listeners react to buy-popup requests, completed purchases and shop refresh events. After a
 * purchase or refresh, every unit is refreshed and the medal count is redrawn. The ShopUI atlases
 * are registered in Awake and unregistered in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.GameClient.Script.Base;

/// <summary>
/// 서열전 샵
/// </summary>
public class ArenaShop : PanelBase
{
	#region Constants
	enum ArenaShopCategory
	{
		Item = 0,
		Hero,
		StrategyCard,
	}
	#endregion

	#region Members
	/// <summary>
	/// Starts at Item, the enum's zero value, so the first OnEnable shows the item tab.
	/// </summary>
	ArenaShopCategory CurrentTab;
	[SerializeField]
	GameObject ShopUnitPref;
	[SerializeField]
	UIGrid Grid;
	[SerializeField]
	UIScrollView ScrollView;
	[SerializeField]
	UILabel CurrentMedalCount;

	List<UnitShopList> ShopItemList = new List<UnitShopList>();

	[SerializeField]
	GameObject[] TabOnList;

	#endregion

	#region Operations
	void Awake()
	{
		this.panelType = global::PanelType.FullScreen;

		MessagingSystem.Instance.AttachListener(typeof(ShopBuyPopupMessage), HandleShopBuyPopupMessage);
		MessagingSystem.Instance.AttachListener(typeof(ShopBuyMessage), HandleShopBuyMessage);
		MessagingSystem.Instance.AttachListener(typeof(ShopRefreshMessage), HandleRefreshMessage);

		AtlasManager.Instance.RegisterAtlases("ShopUI");
	}

	void OnDestroy()
	{
		if(SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(ShopBuyPopupMessage), HandleShopBuyPopupMessage);
			MessagingSystem.Instance.DetachListener(typeof(ShopBuyMessage), HandleShopBuyMessage);
			MessagingSystem.Instance.DetachListener(typeof(ShopRefreshMessage), HandleRefreshMessage);
		}

		// Sits outside the messaging check, so the atlas registration from Awake is released even
		// when the messaging system is gone.
		AtlasManager.Instance.UnregisterAtlases("ShopUI");
	}

	#region Messages
	private bool HandleShopBuyPopupMessage(BaseMessage msg)
	{
		var message = msg as ShopBuyPopupMessage;
		if(message != null)
		{
			SceneManager.Instance.ShowPopup<ShopBuyPopup>(PopupType.ShopBuyPopup, popup => { popup.ShowShopBuy(message.ShopId); });
		}
		return true;
	}

	private bool HandleShopBuyMessage(BaseMessage msg)
	{
		var message = msg as ShopBuyMessage;
		if(message != null)
		{
			// Picks one presentation in priority order. A hero anywhere in the purchase wins over
			// a force wing, a force wing wins over a gacha ticket, and anything else gets a plain
			// confirmation.
			if(message.NewObjectList.Any(item => item.Kind == (short)ObjectKind.KIND_HERO))
			{
				// Only the first hero's ObjectId is looked up for the name. If no skin is found,
				// the unknown-error text is shown instead.
				var monsterData = SkinClientRepository.Instance.Find(message.NewObjectList.Find(item => item.Kind == (short)ObjectKind.KIND_HERO).ObjectId);
				SceneManager.Instance.ShowReceivedObjectsCutscenes(message.NewObjectList, (int)TextKey.shop_socket_icon_get, monsterData != null ? monsterData.localname : GameData.UITextRepository.Instance.GetText((int)TextKey.shop_unknown_error));
			}
			else if(message.NewObjectList.Any(item => item.Kind == (short)ObjectKind.KIND_POSSESIONFORCEWING))
				SceneManager.Instance.ShowReceivedObjectsCutscenes(message.NewObjectList, (int)TextKey.shop_get, string.Empty);
			else if(message.NewObjectList.Any(item => item.Kind == (short)ObjectKind.KIND_GACHA_TICKET))
			{
				SceneManager.Instance.ShowPopup<Postbox_UI_Open_Control>(PopupType.PostboxGachaOpenCutscene, cutscene => 
																		{
																			if(cutscene != null)
																				cutscene.ShowPostboxGachaOpen(message.NewObjectList);
																		});
			}
			else
				SceneManager.Instance.ShowConfirmPopup((int)TextKey.shop_get);
			
			RefreshList();
			UpdateMedal();
		}
		return true;
	}

	private bool HandleRefreshMessage(BaseMessage msg)
	{
		ShopRefreshMessage message = msg as ShopRefreshMessage;
		RefreshList();
		UpdateMedal();
		return true;
	}
	#endregion

	void UpdateMedal()
	{
		// N0 adds group separators and drops decimals, so 12345 becomes "12,345" under an English
		// culture.
		CurrentMedalCount.text = GamePlayer.Instance.ArenaMedal.ToString("N0");
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		CreateList();
		RefreshTabOns();
		RefreshTab();
		UpdateMedal();
	}

	void CreateList()
	{
		if(Grid == null || ShopUnitPref == null)
			return;

		var currentShopTables = ShopRepository.Instance.GetList(ShopTable.eShopType.Arena_3vs3);

		if(currentShopTables == null)
			return;

		int maxCount = 0;
		// The pool size is the largest of the three category counts, so every tab fits. With 4
		// heroes, 7 cards and 12 other entries, 12 units exist. The pool only grows.
		maxCount = Mathf.Max(currentShopTables.Where(element => (ObjectKind)element.Kind == ObjectKind.KIND_HERO).Count(), maxCount);
		maxCount = Mathf.Max(currentShopTables.Where(element => (ObjectKind)element.Kind == ObjectKind.KIND_STRATEGYCARD).Count(), maxCount);
		maxCount = Mathf.Max(currentShopTables.Where(element => (ObjectKind)element.Kind != ObjectKind.KIND_HERO && (ObjectKind)element.Kind != ObjectKind.KIND_STRATEGYCARD).Count(), maxCount);
		for(int i = ShopItemList.Count; i < maxCount; ++i)
		{
			var itemObject = NGUITools.AddChild(Grid.gameObject, ShopUnitPref);
			UnitShopList itemScr = itemObject.GetComponent<UnitShopList>();
			if(itemScr)
			{
				ShopItemList.Add(itemScr);
			}
		}
	}

	public void RefreshList()
	{
		for(int i = 0; i < ShopItemList.Count; ++i)
		{
			ShopItemList[i].Refresh();
		}
		Grid.Reposition();
	}

	void OnSelectTab(ArenaShopCategory tab)
	{
		// Reselecting the current tab does nothing: no click sound and no reload.
		if(CurrentTab == tab)
			return;

		CurrentTab = tab;
		RefreshTabOns();
		SoundEffectManager.Instance.PlayClip("sfx_click_movetab");
		RefreshTab();
	}

	void RefreshTabOns()
	{
		for(int i = 0; i < TabOnList.Length; ++i)
		{
			TabOnList[i].SetActive(i == (int)CurrentTab);
		}
	}

	void RefreshTab()
	{
		var currentShopTables = ShopRepository.Instance.GetList(ShopTable.eShopType.Arena_3vs3);
		if(currentShopTables == null)
			return;

		List<ShopTable> listShopTable = null; 
		switch(CurrentTab)
		{
			case ArenaShopCategory.Hero:
				// These filters must match CreateList: anything that is neither a hero nor a
				// strategy card goes under the item tab.
				listShopTable = currentShopTables.Where(element => (ObjectKind)element.Kind == ObjectKind.KIND_HERO).ToList();
				break;
			case ArenaShopCategory.StrategyCard:
				listShopTable = currentShopTables.Where(element => (ObjectKind)element.Kind == ObjectKind.KIND_STRATEGYCARD).ToList();
				break;
			default:
				listShopTable = currentShopTables.Where(element => (ObjectKind)element.Kind != ObjectKind.KIND_HERO && (ObjectKind)element.Kind != ObjectKind.KIND_STRATEGYCARD).ToList();
				break;
		}

		for(int i = 0; i < ShopItemList.Count; ++i)
		{
			// Units beyond the filtered list are hidden, not removed.
			if(i < listShopTable.Count)
				ShopItemList[i].InitForShop(listShopTable[i]);
			else
				ShopItemList[i].Hide();
		}
		Grid.Reposition();
		ScrollView.ResetPosition();
	}


	/// <summary>
	/// Public entry points for the tab buttons.
	/// </summary>
	public void OnTab_Item()
	{
		OnSelectTab(ArenaShopCategory.Item);
	}

	public void OnTab_Hero()
	{
		OnSelectTab(ArenaShopCategory.Hero);
	}

	public void OnTab_Card()
	{
		OnSelectTab(ArenaShopCategory.StrategyCard);
	}
	#endregion
}
