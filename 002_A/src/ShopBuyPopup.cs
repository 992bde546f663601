/*
 * Popup that shows one purchasable product, taken either from the gacha price table or from the
 * shop table by id; an unknown id deactivates the popup instead of showing it. Showing stores the
 * id, currency type and price in fields that OnButtonPurchaseItem reads later, and enables the
 * purchase button only when the player holds enough of that currency. The product is drawn as a
 * hero thumbnail, a strategy card, a common item icon or a sprite icon. Each view is created on
 * first need under ProductParent and reused, and the others are hidden. Purchasing re-checks
 * currency, then either sends a gacha request after inventory checks or validates and sends a shop
 * buy, logging a store event.
 */
using GameDataEnum = Assets.GameClient.Script.Base;

using UnityEngine;
using System;
using System.Collections.Generic;

public class ShopBuyPopup : PanelBase {

	[SerializeField]
	private UILabel ProductDesc;
	[SerializeField]
	private GameObject ProductDescBg;
	[SerializeField]
	private UISprite PriceTypeSprite;
	[SerializeField]
	private UILabel PriceValue;
	[SerializeField]
	private GameObject PurchaseButton;
	[SerializeField]
	private UILabel BuyLabel;			// 구매버튼 문구
	[SerializeField]
	private UILabel BuyTitleLabel;      // 구매창 상단 문구
	[SerializeField]
	private UIWidget Frame;				// 배경프레임
	[SerializeField]
	private GameObject ProductParent;
	
	[SerializeField]
	private UISprite ProductIcon;		// PNG아이콘
	[SerializeField]
	private string CardPrefPath = string.Empty;
	[SerializeField]
	private string HeroPrefPath = string.Empty;
	[SerializeField]
	private string IconPrefPath = "Prefab/UI/Scene/SceneCommon/Item/ItemIconNew";

	/// <summary>
	/// Product views created on first use and reused across later shows of the popup.
	/// </summary>
	private TeamCompareCardListUnit CardUI;
	private HeroThumb HeroThumb;
	private Transform ItemIcon;
	
	/// <summary>
	/// Chooses the gacha or the shop branch in OnButtonPurchaseItem; set by ShowGachaBuy and
	/// ShowShopBuy.
	/// </summary>
	private bool IsGacha = false;
	/// <summary>
	/// Together with the two fields below, stays at zero or CURRENCY_NONE until a Show call fills
	/// them.
	/// </summary>
	protected int ProductId = 0;
	protected GameDataEnum.CurrencyType ProductCurrencyType = GameDataEnum.CurrencyType.CURRENCY_NONE;
	protected int ProductPrice = 0;

	void Awake()
	{
		this.panelType = global::PanelType.Popup;
	}
	
	/// <summary>
	/// Clears every click handler on the purchase button and adds one that calls the method of this
	/// component named by the argument.
	/// </summary>
	protected void RegisterEventDelegate(string name)
	{
		if(PurchaseButton)
		{
			UIButton button = PurchaseButton.GetComponent<UIButton>();
			if(button != null)	
			{
				button.onClick.Clear();
				button.onClick.Add(new EventDelegate(this, name));
			}
		}
	}
	
	public virtual void ShowGachaBuy(int idGacha)
	{
		this.IsGacha = true;
		this.ProductId = idGacha;

		GachaPriceTable gachaTable = null;
		if (GachaPriceSQLiteRepository.Instance.TryGetValue(ProductId, out gachaTable))
		{
			SetDesc(gachaTable.Description);
			SetupPriceContents(gachaTable.PriceCurrencyType, gachaTable.PriceAmount);
			SetGachaProduct(gachaTable);
			Show();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	public void ShowShopBuy( int idShop )
	{
		this.IsGacha = false;
		this.ProductId = idShop;

		ShopTable shopTable = null;

		if( ShopRepository.Instance.TryGetValue( this.ProductId, out shopTable ) )
		{
			this.SetDesc(shopTable.Description);
			this.SetupPriceContents(shopTable.PriceCurrencyType, shopTable.PriceAmount);
			this.SetShopProduct(shopTable);
			this.Show();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	protected void SetDesc(string desc)
	{		
		if(ProductDescBg)
		{
			ProductDescBg.SetActive(false);
		}
	}
	
	protected void SetupPriceContents(GameDataEnum.CurrencyType currencType, int priceAmount)
	{
		this.ProductCurrencyType = currencType;
		this.ProductPrice = priceAmount;
		
		this.SetPriceValueLabel();
		this.SetPriceTypeSprite();
		this.SetPurchaseButton();
	}
	
	// 캐쉬 % 상품 표시 차이가 있기 때문 - SetPriceTypeSprite 사용 않합니다.
	protected void SetupPriceContentsForCash(int priceAmount)
	{
		this.ProductCurrencyType = GameDataEnum.CurrencyType.CURRENCY_CASH;
		this.ProductPrice = priceAmount;
		
		this.SetPriceValueLabel();
		this.SetPurchaseButton();
	}
	
	protected void SetPriceValueLabel()
	{
		if(this.PriceValue == null)
			return;
		
		// N0 prints group separators and no decimals, for example 12500 as "12,500" under a
		// comma-grouping culture.
		this.PriceValue.text = this.ProductPrice.ToString("N0");
	}
	
	protected void SetPriceTypeSprite()
	{
		NGUIService.SetCurrencyIcon(this.PriceTypeSprite, this.ProductCurrencyType);
	}
	
	protected void SetPurchaseButton()
	{
		if(this.PurchaseButton == null)
			return;

		// Without enough currency the button is hidden and a Tapjoy placement is requested,
		// whatever the currency type.
		var overCurrency = GamePlayer.Instance.CheckMyCurrency(this.ProductCurrencyType, this.ProductPrice);
		this.PurchaseButton.SetActive(overCurrency);

		if (!overCurrency)
		{
			TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughBluestoneExpose);
		}
	}
	
	public void OnButtonPurchaseItem()
	{
		// Checked again at click time, since the balance may have changed after the popup opened.
		if( GamePlayer.Instance.CheckMyCurrency(this.ProductCurrencyType, this.ProductPrice) )
		{
			if(this.IsGacha)
			{
				if(CheckInventoryForGacha(ProductCurrencyType, ProductId))
				{
					SoundEffectManager.Instance.PlayClip("sfx_cash");
					SendShopGacha(ProductCurrencyType, ProductId);
				}
			}
			else
			{
				OnConfirmShopBuy();
			}

			// Runs after any attempt with enough currency, including when the inventory check or
			// the shop validation fails and only an error popup is shown.
			Hide();
		}
		else
		{
			SceneManager.Instance.ShowConfirmPopup(10901);
			
			// Unlike SetPurchaseButton, the placement here is requested only for cash products.
			if(ProductCurrencyType == GameDataEnum.CurrencyType.CURRENCY_CASH)
			{
				TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughBluestoneExpose);
			}
		}
	}
	
	public void OnButtonPurchaseCash()
	{

	}
	
	/// <summary>
	/// Returns true at once when the meta flag is active, for cash gachas, and for ids missing from
	/// the table. A "social" gacha needs space in both the equipment and the common inventory; any
	/// other kind needs equipment space only. Lack of equipment space shows an item-receive error
	/// for an equipment object with ids 0, and lack of common space shows popup 15003.
	/// </summary>
	public static bool CheckInventoryForGacha(GameDataEnum.CurrencyType ProductCurrencyType, int ProductId) {
		if (TutorialManager.Instance.IsMetaActive("new_shop_hardcode") == true) {
			return true;
		}

		if (ProductCurrencyType != GameDataEnum.CurrencyType.CURRENCY_CASH) {
			GachaPriceTable table = GachaPriceSQLiteRepository.Instance.Find(ProductId);
			if (table != null) {
				if (table.GachaKind == "social") {
					if(GamePlayer.Instance.InvenEquipComponent.IsEquipInvenAvailable() == false)
					{
						SceneManager.Instance.ShowCommonItemReceiveErrorMessage(new CommonItemObject((int)GameDataEnum.ObjectKind.KIND_EQUIPMENT, 0, 0));
						return false;
					} 
					else if(GamePlayer.Instance.InvenCommonItemComponent.IsCommonInvenAvailable() == false)
					{
						// 가방이 부족합니다. 메시지
						SceneManager.Instance.ShowConfirmPopup(15003);	
						return false;
					}
				} else {
					if(GamePlayer.Instance.InvenEquipComponent.IsEquipInvenAvailable() == false)
					{
						SceneManager.Instance.ShowCommonItemReceiveErrorMessage(new CommonItemObject((int)GameDataEnum.ObjectKind.KIND_EQUIPMENT, 0, 0));
						return false;
					} 
				}
			}
		}
		
		return true;
	}

	protected void SendShopGacha(GameDataEnum.CurrencyType ProductCurrencyType, int ProductId)
	{
		var gachaPluginTarget = "가챠";

		// With the flag active the request is sent with a true second argument and no store event
		// is logged; without it, the event string reads target;C_id;common info, for example id 12
		// gives "...;C_12;...".
		if (TutorialManager.Instance.IsMetaActive("new_shop_hardcode") == true) {
			SendManager.SendShopGacha (ProductId, true);
		} else {
			SendManager.SendShopGacha (ProductId);
			String abtraction_event_log = string.Format("{0};C_{1};{2}", gachaPluginTarget, ProductId.ToString(), TapjoyManager.GetCommonInfoString(false));
			TapjoyManager.TrackStoreEvent (abtraction_event_log);

		}
		// The cutscene message is triggered right after the request is sent, without waiting for
		// any reply.
		MessagingSystem.Instance.TriggerMessage(new ShopStartGachaCutsceneMessage(ProductCurrencyType, ProductId));
	}
	
	private void OnConfirmShopBuy()
	{
		// Currency products must first pass CanReceiveCurrency; on failure popup 15001 shows the
		// currency's name and nothing is sent.
		var Table = ShopRepository.Instance.Find(ProductId);
		if(Table != null && Table.Kind == GameDataEnum.ObjectKind.KIND_CURRENCY && !GamePlayer.Instance.CanReceiveCurrency((GameDataEnum.CurrencyType)Table.ObjectId, Table.Amount, false))
		{
			SceneManager.Instance.ShowConfirmPopup(15001, GameDataUtility.GetItemName((int)GameDataEnum.ObjectKind.KIND_CURRENCY, Table.ObjectId));			
			return;
		}

		List<CommonItemObject> itemList = new List<CommonItemObject>();
		itemList.Add (new CommonItemObject ((int)Table.Kind, Table.ObjectId, Table.Amount));

		CommonItemObject errorTypeInfo;
		// General receive check on a one-item list built from the table row; on failure the
		// returned error info is shown.
		if (!GamePlayer.Instance.CanReceiveItemList (itemList, false, out errorTypeInfo)) {
			SceneManager.Instance.ShowCommonItemReceiveErrorMessage(errorTypeInfo);			
			return;
		}

		SendManager.SendShopBuy(ProductId);
		SceneManager.Instance.ShowNetLoading(true);

		var shopPluginTarget = "";

		// Purchases priced in arena medals are logged under a different target label from all
		// other shop purchases.
		if (Table.PriceCurrencyType == GameDataEnum.CurrencyType.CURRENCY_ARENA_MEDAL) {
			shopPluginTarget = "메달상점";
		} else {
			shopPluginTarget = "상점";
		}

		String abtraction_event_log = string.Format("{0};C_{1};{2}", shopPluginTarget, ProductId.ToString(), TapjoyManager.GetCommonInfoString(false));
		TapjoyManager.TrackStoreEvent (abtraction_event_log);
	}
	
	#region [ Set Product ]
	/// <summary>
	/// Hero and strategy-card products get dedicated views. Otherwise an empty Icon falls back to
	/// the common item icon with its amount, and a non-empty Icon uses the ShopUI sprite.
	/// </summary>
	private void SetShopProduct(ShopTable table)
	{
		if(table.Kind == GameDataEnum.ObjectKind.KIND_HERO)
		{
			SetProductByHero(table.ObjectId);
		}
		else if(table.Kind == GameDataEnum.ObjectKind.KIND_STRATEGYCARD)
		{
			SetProductByCard(table.ObjectId);
		}
        else if (string.IsNullOrEmpty(table.Icon))
        {
            this.SetProductByCommonObject((int)table.Kind, table.ObjectId, table.Amount);
        }
		else
		{
			SetProductByIcon(table.Icon);
		}
	}

	private void SetGachaProduct(GachaPriceTable table)
	{
		// Gacha products always use the sprite icon.
		SetProductByIcon(table.Icon);
	}

	private void SetProductByIcon(string iconName)
	{
        // The sprite is sized pixel-perfect, then scaled to 0.65; if it can't be set, ProductIcon
        // is left unchanged while the other views are still hidden.
        if (NGUIService.SetUISprite("ShopUI", iconName, this.ProductIcon))
        {
            ProductIcon.MakePixelPerfect();
            ProductIcon.transform.localScale = new Vector3(0.650f, 0.650f, 1.0f);
            ProductIcon.gameObject.SetActive(true);
        }
		
		if(this.CardUI)
			this.CardUI.gameObject.SetActive(false);
		
		if(this.HeroThumb)
			this.HeroThumb.gameObject.SetActive(false);
		
		if(this.ItemIcon)
			this.ItemIcon.gameObject.SetActive(false);
		
		// Icon products use texts 22303 and 22304, and heroes use 22301 and 22302. The
		// common-object path sets neither labels nor the frame anchor, so those keep the values
		// from the previous show.
		SetBuyTitle(22303);
		SetBuyLabel(22304);

		if(this.ProductIcon)
			SetFrameAnchorTarget(ProductIcon.gameObject);
	}
	
	private void SetProductByCommonObject(int kind, int objectId, int amount)
	{
		// Loaded once from IconPrefPath; its BoxCollider is disabled so the icon itself does not
		// take touches.
		if(this.ItemIcon == null)
		{
			GameObject orgIcon = ResourceWrapper.Load<GameObject>(this.IconPrefPath) as GameObject;	
			GameObject icon = NGUITools.AddChild(this.ProductParent, orgIcon);
			this.ItemIcon = icon.transform;
			icon.GetComponent<BoxCollider>().enabled = false;
		}
		
		if(this.CardUI)
			this.CardUI.gameObject.SetActive(false);
		
		if(this.HeroThumb)
			this.HeroThumb.gameObject.SetActive(false);
		
		if(this.ProductIcon)
			this.ProductIcon.gameObject.SetActive(false);
		
		NGUIService.SetCommonIcon(this.ItemIcon, kind, objectId, amount);
	}
	
	protected void SetBuyTitle(int titleId)
	{
		if(this.BuyTitleLabel)
			this.BuyTitleLabel.text = GameData.UITextRepository.Instance.GetText(titleId);
	}
	
	protected void SetBuyLabel(int labelId)
	{
		if(this.BuyLabel)
			this.BuyLabel.text = GameData.UITextRepository.Instance.GetText(labelId);
	}
	
	private void SetProductByHero(int heroId)
	{
		if(this.HeroThumb == null)
		{
			GameObject orgHeroIcon = ResourceWrapper.Load<GameObject>(this.HeroPrefPath) as GameObject;
			GameObject heroIcon = NGUITools.AddChild(this.ProductParent, orgHeroIcon);
			this.HeroThumb = heroIcon.GetComponent<HeroThumb>();
		}
		
		if(this.ProductIcon)
			this.ProductIcon.gameObject.SetActive(false);
		
		if(this.CardUI)
			this.CardUI.gameObject.SetActive(false);
			
		if(this.HeroThumb)
		{
			this.HeroThumb.gameObject.SetActive(true);
		}
		
		if(this.ItemIcon)
			this.ItemIcon.gameObject.SetActive(false);
		
		if(this.BuyTitleLabel)
			this.BuyTitleLabel.text = GameData.UITextRepository.Instance.GetText(22301);
		
		if(this.BuyLabel)
			this.BuyLabel.text = GameData.UITextRepository.Instance.GetText(22302);
		
		// The hero is shown at its table's default grade; the Find result is used without a null
		// check.
		VALMEBEX.GameLogic.Data.HeroSetting setting = new VALMEBEX.GameLogic.Data.HeroSetting();
		setting.HeroId = heroId;
		HeroClientCSV heroTable = HeroClientCSVRepository.Instance.Find(heroId);
		setting.Grade = heroTable.default_grade;
		this.HeroThumb.SetHero(setting, HeroThumb.HeroThumbType.Brief, VALMEBEX.GameLogic.Logic.TeamSide.Left, true); 
		// Tapping the thumbnail opens the hero collection info through ShowHeroCollection.
		SetTriggerForHeroThumb(this.HeroThumb.GetComponent<UIEventTrigger>());
		
		SetFrameAnchorTarget(this.HeroThumb.gameObject);
	}

	private void SetTriggerForHeroThumb(UIEventTrigger trigger)
	{
		if(trigger == null)
			return;
		
		trigger.onClick.Clear();
		trigger.onClick.Add(new EventDelegate(this.ShowHeroCollection));		
	}
	
	public void ShowHeroCollection()
	{
		ShopTable shopTable;
		// Looks the shop row up again by the stored ProductId and opens the collection popup on
		// its BasicInfo tab for the row's ObjectId.
		if( ShopRepository.Instance.TryGetValue( this.ProductId, out shopTable ) )
		{
			SceneManager.Instance.ShowPopup<SceneCollectionHeroInfo>( PopupType.CollectionHero,
			                                                         popup =>
			{
				popup.Show();
				popup.Init( shopTable.ObjectId, SceneCollectionHeroInfo.CollectionHeroInfoTabType.BasicInfo, null );
			});
		}
	}
	
	private void SetProductByCard(int cardId)
	{
		if(this.CardUI == null)
		{        
			GameObject orgCardIcon = ResourceWrapper.Load<GameObject>(this.CardPrefPath) as GameObject;
			GameObject cardIcon = NGUITools.AddChild(this.ProductParent, orgCardIcon);
			this.CardUI = cardIcon.GetComponent<TeamCompareCardListUnit>();
		}
		
		if(this.ProductIcon)
			this.ProductIcon.gameObject.SetActive(false);
		
		if(this.HeroThumb)
			this.HeroThumb.gameObject.SetActive(false);
		
		if(this.ItemIcon)
			this.ItemIcon.gameObject.SetActive(false);
		
		// Init's result decides visibility; a card that initialises is also shown unlocked.
		if(this.CardUI)
		{
			bool result = this.CardUI.Init(cardId);
			if(result)	this.CardUI.SetLocked(false);
			this.CardUI.gameObject.SetActive(result);
		}
		
		SetTriggerForCard(this.CardUI.GetComponent<UIEventTrigger>());

		SetFrameAnchorTarget(this.CardUI.GetFrame());
	}
	
	private void SetTriggerForCard(UIEventTrigger trigger)
	{		
		if(trigger == null)
			return;
		
		trigger.onClick.Clear();
		trigger.onClick.Add(new EventDelegate(this.ShowCardCollection));
	}

	public void ShowCardCollection()
	{
		ShopTable shopTable;
		StrategyCardInfoCSV cardTable;
		// The info box opens only when the shop row exists and its ObjectId is found in the
		// strategy card repository.
		if( ShopRepository.Instance.TryGetValue( this.ProductId, out shopTable ) &&
		    A.CS_StrategyCardInfoCsvRepositories.instance.TryGetValue( shopTable.ObjectId, out cardTable) )
		{
			SceneManager.Instance.ShowStrategyCardInfoBox(shopTable.ObjectId);
		}
	}
	
	private void SetFrameAnchorTarget(GameObject go)
	{
		// Anchors the background frame to whichever product view was just shown, so the frame
		// follows its size.
		this.Frame.SetAnchor(go);
	}
	
	#endregion
}
