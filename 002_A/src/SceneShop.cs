/*
 * Runs the shop scene: it subscribes to shop messages in Awake and unsubscribes from the same set
 * in OnDestroy, and prepares the panels and the starting tab in InitScene. Tab changes are applied
 * by handing the chosen tab to every ShopTabObject, and each one shows only its own object. The
 * gacha flow relies on call order: a start-cutscene message stores the currency and product id,
 * and a later result message plays the cutscene with those stored values and passes it the won
 * items. Mileage state is shared between the handlers: a snapshot is taken on the first
 * cash-priced gacha click and a received flag is set by a message. Both are read when the cutscene
 * closes and are cleared by a reset message or by InitScene.
 */
using Assets.GameClient.Script.Base;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Pair of tab enum and corresponding tab object.
/// </summary>
[System.Serializable]
public class ShopTabObject
{
	/// <summary>
	/// Tab the object associated with.
	/// </summary>
	[SerializeField]
	private SceneShop.ShopTabs Tab;

	/// <summary>
	/// Tab's object.
	/// </summary>
	[SerializeField]
	private GameObject TabObject;

	/// <summary>
	/// Shows the tab object.
	/// </summary>
	public void Show(SceneShop.ShopTabs selectedTab)
	{
		// Uses Unity's object truth test, so a pair whose object is unassigned or destroyed is
		// skipped.
		if (TabObject)
		{
			// Each pair activates its object only when its own Tab matches, so calling Show on
			// every pair leaves only the matching objects visible.
			TabObject.SetActive(Tab == selectedTab);
		}
	}
}

public class SceneShop : SceneBase
{
	#region Static
	/// <summary>
	/// OnTab parses the text after "Tab_" in a button name into this enum, so tab buttons must
	/// carry exact member names; for example "Tab_Hero" maps to Hero.
	/// </summary>
	public enum ShopTabs
	{
		None = 0,
		Gacha, // Default
		Hero,
		Cash,
		Package,
		MagicStone,
		Max,
	}
	#endregion

	#region Exposed to Editor
	/// <summary>
	/// Appended to "Prefab/Shop/" when the cutscene is loaded on first use.
	/// </summary>
	public string GachaCutscenePrefabName = "ShopCutsceneRoot";
	#endregion

	[SerializeField]
	private MileageInfoPanel MileageInfo;
	[SerializeField]
	private TodayLegendaryPanel TodayLegendary;
	[SerializeField]
	private ShopBuyPopup ShopBuyPopup;
	[SerializeField]
	private GachaCutscene GachaCutscene;
	/// <summary>
	/// Starting at None means the first OnChangeTab call always applies, unless it also asks for
	/// None.
	/// </summary>
	private ShopTabs CurrentTab = ShopTabs.None;
	/// <summary>
	/// int.MinValue marks "no snapshot taken". A real mileage value is stored on the first
	/// cash-priced gacha click and is kept until the reset message or InitScene clears it.
	/// </summary>
	private int GachaStartMileage = int.MinValue;

	/// <summary>
	/// Per-tab objects on the list which shows tab side menus.
	/// </summary>
	[SerializeField]
	private ShopTabObject[] TabOnList;

	/// <summary>
	/// Per-tab objects which shows each tab's contents.
	/// </summary>
	[SerializeField]
	private ShopTabObject[] TabPanelList;

	[SerializeField]
	private GameObject AvailableHero;

	/// <summary>
	/// Shown when the player received mileage item.
	/// If the item is received, we should make the mileage item acquired.
	/// </summary>
	private bool MileageItemReceived = false;

	/// <summary>
	/// Gacha cutscene, loaded and instantiated on first use.
	/// </summary>
	private GachaCutscene CutScene
	{
		// If no cutscene was assigned, it loads the prefab once, instantiates it and deactivates
		// it. Later reads reuse that instance. The getter returns null when the prefab is missing,
		// which is why every caller checks for null.
		get
		{
			if (GachaCutscene == null)
			{
				GameObject prefab = ResourceWrapper.Load<GameObject>("Prefab/Shop/" + GachaCutscenePrefabName);
				if (prefab == null)
				{
					Debug.LogError("No background resource !");
					return null;
				}
				GachaCutscene = Instantiate<GameObject>(prefab).GetComponent<GachaCutscene>();
				GachaCutscene.gameObject.SetActive(false);
			}
			return GachaCutscene;
		}
	}

	/// <summary>
	/// Written by HandleStartGachaCutsceneMessage and read by HandleGachaResultMessage, so the
	/// start message must arrive before the result message.
	/// </summary>
	private CurrencyType GachaCurrencyType { get; set; }

	private int GachaShopId { get; set; }

	#region Unity_event_functions
	private void Awake()
	{
		// Every listener attached here has a matching detach in OnDestroy, so any handler added
		// here must be detached there as well.
		MessagingSystem.Instance.AttachListener(typeof(ShopGachaResultMessage), HandleGachaResultMessage);
		MessagingSystem.Instance.AttachListener(typeof(ShopShowReceivedMileageMessage), HandleShowReceivedMileageMessage);
		MessagingSystem.Instance.AttachListener(typeof(ShopShowMileageInfoMessage), HandleShowMileageInfoMesage);
		MessagingSystem.Instance.AttachListener(typeof(ShopShowTodayLegendaryMessage), HandleShowTodayLegendaryMessage);
		MessagingSystem.Instance.AttachListener(typeof(ShopBuyMessage), HandleBuyMessage);
		MessagingSystem.Instance.AttachListener(typeof(ShopBuyGachaMessage), HandleBuyGachaMessage);
		MessagingSystem.Instance.AttachListener(typeof(ShopBuyHeroMessage), HandleBuyHeroMessage);
		MessagingSystem.Instance.AttachListener(typeof(ShopBuyProductMessage), HandleBuyProductMessage);
		MessagingSystem.Instance.AttachListener(typeof(ShopStartGachaCutsceneMessage), HandleStartGachaCutsceneMessage);
		MessagingSystem.Instance.AttachListener(typeof(ShopBuyPopupMessage), HandleShopBuyPopupMessage);
		MessagingSystem.Instance.AttachListener(typeof(NotifyGachaCutsceneClosingMessage), HandleNotifyGachaCutsceneClosingMessage);
		MessagingSystem.Instance.AttachListener(typeof(ResetGachaStartMileageMessage), HandleResetGachaStartMileageMessage);
		MessagingSystem.Instance.AttachListener(typeof(ShopPurchasingConditionMessage), HandleShopPurchasingConditionMessage);
		MessagingSystem.Instance.AttachListener(typeof(ShopNewHeroRefreshMessage), HandleShopNewHeroRefreshMessage);

		AtlasManager.Instance.RegisterAtlases("ShopUI");
	}

	private void OnDestroy()
	{
		// Skips the detach calls when the messaging singleton is no longer alive, so Instance is
		// not reached during teardown.
		if ( SingletonAsComponent<MessagingSystem>.IsAlive )
		{
			MessagingSystem.Instance.DetachListener(typeof(ShopGachaResultMessage), HandleGachaResultMessage);
			MessagingSystem.Instance.DetachListener(typeof(ShopShowReceivedMileageMessage), HandleShowReceivedMileageMessage);
			MessagingSystem.Instance.DetachListener(typeof(ShopShowMileageInfoMessage), HandleShowMileageInfoMesage);
			MessagingSystem.Instance.DetachListener(typeof(ShopShowTodayLegendaryMessage), HandleShowTodayLegendaryMessage);
			MessagingSystem.Instance.DetachListener(typeof(ShopBuyMessage), HandleBuyMessage);
			MessagingSystem.Instance.DetachListener(typeof(ShopBuyGachaMessage), HandleBuyGachaMessage);
			MessagingSystem.Instance.DetachListener(typeof(ShopBuyHeroMessage), HandleBuyHeroMessage);
			MessagingSystem.Instance.DetachListener(typeof(ShopBuyProductMessage), HandleBuyProductMessage);
			MessagingSystem.Instance.DetachListener(typeof(ShopStartGachaCutsceneMessage), HandleStartGachaCutsceneMessage);
			MessagingSystem.Instance.DetachListener(typeof(ShopBuyPopupMessage), HandleShopBuyPopupMessage);
			MessagingSystem.Instance.DetachListener(typeof(NotifyGachaCutsceneClosingMessage), HandleNotifyGachaCutsceneClosingMessage);
			MessagingSystem.Instance.DetachListener(typeof(ResetGachaStartMileageMessage), HandleResetGachaStartMileageMessage);
			MessagingSystem.Instance.DetachListener(typeof(ShopPurchasingConditionMessage), HandleShopPurchasingConditionMessage);
			MessagingSystem.Instance.DetachListener(typeof(ShopNewHeroRefreshMessage), HandleShopNewHeroRefreshMessage);
		}

		if (null != GachaCutscene)
		{
			Destroy(GachaCutscene);
			GachaCutscene = null;
		}

		// Balances the atlas registration done in Awake.
		AtlasManager.Instance.UnregisterAtlases("ShopUI");

		// Request Tapjoy Placement
		TapjoyManager.Instance.RequestPlacement(new TapjoyManager.PlacementEnum[] {TapjoyManager.PlacementEnum.ExitStore});
	}
	#endregion

	#region Message_handler
	/// <summary>
	/// Like the other handlers, it returns true when the message has the expected type and false
	/// otherwise.
	/// </summary>
	private bool HandleGachaResultMessage(BaseMessage msg)
	{
		ShopGachaResultMessage m = msg as ShopGachaResultMessage;
		if (null != m)
		{
			// The cutscene is started with the values stored earlier, and only then does it
			// receive the items.
			ShowGachaCutsceneStart(GachaCurrencyType, GachaShopId);
			SendGachaResult(m.Items);
			return true;
		}
		return false;
	}

	private bool HandleShowReceivedMileageMessage(BaseMessage msg)
	{
		// Only sets a flag; the received mileage is shown later, when the cutscene closes.
		MileageItemReceived = true;
		return true;
	}

	private bool HandleShowMileageInfoMesage(BaseMessage msg)
	{
		ShowMileageInfo(true);
		return true;
	}

	private bool HandleShowTodayLegendaryMessage(BaseMessage msg)
	{
		ShowTodayLegendaryPopup(true);
		return true;
	}

	private bool HandleBuyMessage(BaseMessage msg)
	{
		ShopBuyMessage m = msg as ShopBuyMessage;
		if (null != m)
		{
			// The cutscene runs as a coroutine, and the hero indicator is refreshed straight away
			// because a purchase can change what is still buyable.
			StartCoroutine(ShowBuyCutscene(m.NewObjectList));
			SetAvailableHero();
			return true;
		}
		return false;
	}

	private bool HandleBuyGachaMessage(BaseMessage msg)
	{
		ShopBuyGachaMessage m = msg as ShopBuyGachaMessage;
		if(null != m)
		{
			OnClickedGachaBuyButton(m.GachaId);
			return true;
		}
		return false;
	}

	private bool HandleBuyHeroMessage(BaseMessage msg)
	{
		ShopBuyHeroMessage m = msg as ShopBuyHeroMessage;
		if (null != m)
		{
			OnClickedHeroBuyButton(m.ShopId);
			return true;
		}
		return false;
	}

	private bool HandleBuyProductMessage(BaseMessage msg)
	{
		ShopBuyProductMessage m = msg as ShopBuyProductMessage;
		if(null != m)
		{
			OnClickedCashBuyButton(m.ProductId);
			return true;
		}
		return false;
	}

	private bool HandleStartGachaCutsceneMessage(BaseMessage msg)
	{
		ShopStartGachaCutsceneMessage m = msg as ShopStartGachaCutsceneMessage;
		if (null != m)
		{
			GachaCurrencyType = m.Currency;
			GachaShopId = m.ProductId;
			return true;
		}
		return false;
	}

	private bool HandleShopBuyPopupMessage(BaseMessage msg)
	{
		ShopBuyPopupMessage m = msg as ShopBuyPopupMessage;
		if(null != m)
		{
			ShowShopBuy(m.ShopId);
			return true;
		}
		return false;
	}

	private bool HandleNotifyGachaCutsceneClosingMessage(BaseMessage msg)
	{
		NotifyGachaCutsceneClosingMessage m = msg as NotifyGachaCutsceneClosingMessage;
		if (null != m)
		{
			// Received mileage is shown only when a snapshot exists and a mileage item was
			// flagged. For example, with a snapshot of 40 taken at the first cash gacha click, the
			// panel is passed 40.
			if (GachaStartMileage != int.MinValue && MileageItemReceived)
			{
				MileageInfo.ShowMileageInfo_Received(GachaStartMileage, true);
			}
			return true;
		}
		return false;
	}

	private bool HandleResetGachaStartMileageMessage(BaseMessage msg)
	{
		// Clearing both values makes the next cash gacha click take a fresh snapshot.
		GachaStartMileage = int.MinValue;
		MileageItemReceived = false;
		return true;
	}

	private bool HandleShopPurchasingConditionMessage(BaseMessage msg)
	{
		SetAvailableHero();
		return true;
	}

	private bool HandleShopNewHeroRefreshMessage(BaseMessage msg)
	{
		SetAvailableHero();
		return true;
	}
	#endregion

	protected override void InitScene()
	{
		// Request Tapjoy Placement
		TapjoyManager.Instance.RequestPlacement(new TapjoyManager.PlacementEnum[] {TapjoyManager.PlacementEnum.EnterStore1,
																		TapjoyManager.PlacementEnum.EnterStore2,
																		TapjoyManager.PlacementEnum.EnterStore3});

		// The placement request above runs before the base scene setup.
		base.InitScene();

		CommonUIManager.Instance.ShowTopAccountPanel();

		// update shop restriction
		GamePlayer.Instance.ShopComponent.CheckPurchaseCondition();

		ShowTodayLegendaryPopup();

		ShowMileageInfo(false);

		if (ShopBuyPopup)
		{
			ShopBuyPopup.gameObject.SetActive(false);
		}

		// Opens the tab stored on the shop component, then resets that stored value to Gacha so
		// the next visit opens Gacha unless another caller sets a tab first.
		OnChangeTab(GamePlayer.Instance.ShopComponent.SelectedTabOnSceneShop);
		GamePlayer.Instance.ShopComponent.SelectedTabOnSceneShop = ShopTabs.Gacha;

		SoundEffectManager.Instance.PlayBGM();

		// The mileage state is reset each time the scene initialises, so no snapshot carries over
		// from an earlier visit.
		GachaStartMileage = int.MinValue;
		MileageItemReceived = false;
		
		// Continues a tutorial that is already running; otherwise it starts a tutorial that
		// matches, if there is one.
		if ( TutorialManager.Instance.GetCurrentTutorialId() > 0 )
			TutorialManager.Instance.ProcessTutorial();
		else if ( TutorialManager.Instance.GetMatchedTutorialId() > 0 )
			TutorialManager.Instance.StartTutorial( TutorialManager.Instance.GetMatchedTutorialId() );
		
		SetAvailableHero();
	}

	#region Button_delegators
	public void MsgClicked()
	{
		// The name of the touched object is used as the message string.
		string clickedName = UICamera.currentTouch.current.name;
		MsgHandler(UICamera.currentTouch.current, clickedName);
	}

	public void MsgHandler(GameObject sender, string msg)
	{
		// Only "Btn_Back" is handled; any other name is ignored.
		if (msg == "Btn_Back")
		{
			SoundEffectManager.Instance.PlayClip("sfx_click_back");
			SceneManager.Instance.ChangeScene("SceneMain", false);
		}
	}
	#endregion

	/// <summary>
	/// Passing true refreshes the panel with the current mileage; passing false only hides it.
	/// </summary>
	private void ShowMileageInfo(bool show)
	{
		if (MileageInfo)
		{
			if (show)
			{
				MileageInfo.ShowMileageInfo_Current();
			}
			else
			{
				MileageInfo.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// InitScene calls this without forcing, so the panel can stay hidden, while the show message
	/// forces it open.
	/// </summary>
	private void ShowTodayLegendaryPopup(bool bForceShow = false)
	{
		if (TodayLegendary)
		{
			TodayLegendary.Show(bForceShow);
		}
	}

	private void RefreshShop()
	{
		OnTab();
	}

	private IEnumerator ShowBuyCutscene(List<CommonObjectInfo> NewObjectList)
	{
		// If any new object has Kind 1, it waits until the end of the frame and shows the
		// received-objects cutscene, titled with the local name of the first such object, or with
		// a UI text if no skin record is found. Otherwise only a confirm popup is shown.
		if (NewObjectList.Any(item => item.Kind == 1))
		{
			yield return new WaitForEndOfFrame();

			var heroData = SkinClientRepository.Instance.Find(NewObjectList.Find(item => item.Kind == 1).ObjectId);
			SceneManager.Instance.ShowReceivedObjectsCutscenes(NewObjectList, 10910, (heroData != null ? heroData.localname : GameData.UITextRepository.Instance.GetText(10213)));
		}
		else
		{
			SceneManager.Instance.ShowConfirmPopup(10902, string.Empty, string.Empty, null);
		}
	}

	#region Tab
	/// <summary>
	/// Handles tab change event
	/// </summary>
	public void OnTab()
	{
		string clickedName = UICamera.currentTouch.current.name;
		if (clickedName.StartsWith("Tab_"))
		{
			// Enum.Parse throws an ArgumentException when the suffix is not a member name; for
			// example, "Tab_Cash" gives Cash.
			ShopTabs tab = (ShopTabs)System.Enum.Parse(typeof(ShopTabs), clickedName.Substring("Tab_".Length));
			OnChangeTab(tab);
		}
	}

	/// <summary>
	/// Changes the panel shown.
	/// </summary>
	/// <param name="tab">Tab.</param>
	private void OnChangeTab(ShopTabs tab)
	{
		// Choosing the tab that is already open does nothing, so no sound plays and no tooltip is
		// closed.
		if (CurrentTab == tab)
			return;

		CurrentTab = tab;
		CommonUIManager.Instance.CloseTooltip();
		SoundEffectManager.Instance.PlayClip("sfx_click_movetab");

		foreach (var tabOn in TabOnList)
		{
			tabOn.Show(CurrentTab);
		}

		foreach (var tabPanel in TabPanelList)
		{
			tabPanel.Show(CurrentTab);
		}

		// The daily package popup opens every time the Cash tab is entered while
		// CheckDailyBluestonePurchased returns false.
		if (CurrentTab == ShopTabs.Cash)
		{
			if (!DailyBlueStoneShopPopup.CheckDailyBluestonePurchased())
			{
				SceneManager.Instance.ShowPopup<PanelBase>(PopupType.DailyBluestonePackage,
					(PanelBase popup) =>
					{
						popup.Show();
					});
			}
		}
	}
	#endregion

	#region Gacha_relataed_functions
	/// <summary>
	/// Show Gacha cut scene start animaton with selected gacha currency type.
	/// </summary>
	/// <param name="currency"></param>
	private void ShowGachaCutsceneStart(CurrencyType currency, int productId)
	{
		// Reading CutScene here may load and instantiate the prefab the first time.
		if (null != CutScene)
		{
			CutScene.ShowGachaCutsceneStart(currency, productId);
		}
	}

	/// <summary>
	/// Sends the gacha result to gacha cutscene.
	/// </summary>
	/// <param name="objList">Result items</param>
	private void SendGachaResult(List<CommonItemObject> objList)
	{
		if (null != CutScene)
		{
			CutScene.SetGachaResult(objList);
		}
	}

	#region Button_delegates
	private void OnClickedGachaBuyButton(int idGacha)
	{
		var dataGacha = GachaPriceSQLiteRepository.Instance.Find(idGacha);
		// An id not found in the price repository is ignored.
		if (dataGacha == null)
		{
			return;
		}

		// Cash-priced gachas use the scene manager's popup and take a mileage snapshot only if
		// none exists yet, so repeated clicks keep the first value. Other currencies use
		// ShopBuyPopup.
		if (dataGacha.PriceCurrencyType == CurrencyType.CURRENCY_CASH)
		{
			SceneManager.Instance.ShowGachaBuyPopup(idGacha);

			if (GachaStartMileage == int.MinValue)
			{
				GachaStartMileage = GamePlayer.Instance.GachaMileageCount;
			}
		}
		else
		{
			if (ShopBuyPopup)
			{
				ShopBuyPopup.ShowGachaBuy(idGacha);
			}
		}
	}

	private void OnClickedHeroBuyButton(int idShop)
	{
		if (ShopBuyPopup)
		{
			ShopBuyPopup.ShowShopBuy(idShop);
		}
	}

	private void OnClickedCashBuyButton(int productId)
	{
		IAPManager.Instance.PurchaseProduct(productId);
	}

	public void ProcessCashBuy(int productId)
	{
		// Unlike OnClickedCashBuyButton, this public entry shows the network loading indicator
		// before starting the purchase.
		SceneManager.Instance.ShowNetLoading(true);
		IAPManager.Instance.PurchaseProduct(productId);
	}
	#endregion

	#region Tooltip_delegators
	public void ShowTreasureGachaTooltip()
	{
		CommonUIManager.Instance.ShowTooltip(GameData.UITextRepository.Instance.GetText(22200));
	}

	public void ShowMileageInfoTooltip()
	{
		CommonUIManager.Instance.ShowTooltip(GameData.UITextRepository.Instance.GetText(22201));
	}

	private void ShowShopBuy(int shopId)
	{
		if (ShopBuyPopup)
		{
			ShopBuyPopup.ShowShopBuy(shopId);
		}
	}

	private void SetAvailableHero()
	{
		if (AvailableHero)
		{
			// The indicator is shown only while AnyHeroCanBuyFromShop is true. It is re-evaluated
			// on init, after a buy, and on the purchasing-condition and new-hero messages.
			AvailableHero.SetActive(GamePlayer.Instance.ShopComponent.AnyHeroCanBuyFromShop());
		}
	}
	#endregion
	#endregion

}
