/*
 * Draws one row of the shop list for either a shop entry or a gacha price entry, and handles taps
 * on that row. InitForShop and InitForGacha each store one table and clear the other, so Refresh
 * can pick the matching redraw path, or deactivate the row when neither is set. A redraw shows
 * exactly one of the item, hero, card or gacha sub-views and fills in the name, tag, price, icon
 * and buy button. A shop row gets its button only when purchase restrictions pass, the player can
 * afford it and does not already own it. A gacha row needs only affordability. OnTouch turns a tap
 * into a purchase message or an info popup, with a tutorial path that replaces the target entry.
 */
using UnityEngine;
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;

public class UnitShopList : MonoBehaviour
{
    /// <summary>
    /// Shop rows always hide this balloon. Gacha rows show it for the first event on the gacha's
    /// event list that is running now.
    /// </summary>
    [SerializeField] private EventBalloonUI EventBalloon = null;

    [SerializeField] private UISprite ShopTagSprite = null;
    [SerializeField] private UILabel Name = null;

    /// <summary>
    /// ButtonParent and IsOwned are toggled as opposites in SetIsOwned, so an owned entry shows the
    /// owned marker instead of the buttons.
    /// </summary>
    [SerializeField] private GameObject ButtonParent = null;
    [SerializeField] private GameObject IsOwned = null;
    /// <summary>
    /// Active only when the redraw decides the entry can be bought now.
    /// </summary>
    [SerializeField] private GameObject ButtonSpr = null;
    [SerializeField] private UILabel ButtonName = null;
    [SerializeField] private UILabel ButtonName_Dis = null;   // 구매불가 전용
	[SerializeField] private UISprite PriceType = null;
	[SerializeField] private UILabel PriceValue = null;

	[SerializeField] private UISprite Icon = null;
    [SerializeField] private UISprite IconBg = null;

    /// <summary>
    /// Init both lays out the restriction widgets and returns whether every shown restriction
    /// passes. That result gates the shop buy button.
    /// </summary>
    [SerializeField] private UnitShopList_Restriction RestrictionUI = null;
    [SerializeField] private Transform FrameMovedByRestriction = null;

    [SerializeField] private UnitShopList_Item Unit_Item = null;
    [SerializeField] private UnitShopList_Hero Unit_Hero = null;
    [SerializeField] private UnitShopList_Card Unit_Card = null;
    [SerializeField] private UnitShopList_Gacha Unit_Gacha = null;

    /// <summary>
    /// After InitForShop or InitForGacha, only one id/table pair is set and the other is 0/null.
    /// Refresh relies on this to choose a path.
    /// </summary>
    public int ShopId { get; set; }
    private ShopTable ShopTable { get; set; }
    public int GachaId { get; set; }
    private GachaPriceTable GachaTable { get; set; }




    /// <summary>
    /// Storing the shop pair and clearing the gacha pair must happen before RefreshForShop, which
    /// reads ShopTable directly.
    /// </summary>
    public void InitForShop(ShopTable table)
    {
        ShopId = table.ShopId;
        ShopTable = table;
        GachaId = 0;
        GachaTable = null;

        gameObject.SetActive(true);
        RefreshForShop();
    }

    /// <summary>
    /// Each kind branch hides the sub-views it does not use, because a reused row may still show
    /// widgets from an earlier kind.
    /// </summary>
    private void RefreshForShop()
    {
        // 가챠 숨기기
        if (Unit_Gacha)
        {
            Unit_Gacha.Hide();
        }

        // 동일
        int buttonUiTableKey;
        // The button label key depends only on whether the entry is a hero. Both the enabled and
        // disabled labels get the same text.
        if (ShopTable.Kind == ObjectKind.KIND_HERO)
        {
            buttonUiTableKey = 22011;
        }
        else
        {
            buttonUiTableKey = 22010;
        }
        ButtonName.text = GameData.UITextRepository.Instance.GetText(buttonUiTableKey);
        ButtonName_Dis.text = GameData.UITextRepository.Instance.GetText(buttonUiTableKey);

        // 제한 세팅
        bool bShopRestrictionOk = RestrictionUI.Init(ShopTable);

        // The restriction result has to be known before branching because it is used in the hero
        // debug name and in the final button state.
        if (ShopTable.Kind == ObjectKind.KIND_HERO)
        {
            // 아이템, 카드 숨기기
            if (Unit_Item) Unit_Item.Hide();
            if (Unit_Card) Unit_Card.Hide();

            // 이름 세팅
            SetName("");

            // 영웅 세팅
            if (Unit_Hero) Unit_Hero.Show(ShopTable.ObjectId);


            // 디버그용 이름
            bool bIsOwned = GamePlayer.Instance.HeroesComponent.IsHeroExist(ShopTable.ObjectId);
            // The object name encodes ownership, a restriction flag of 0 for pass and 1 for fail,
            // and the shop id. For example, an unowned hero with passing restrictions and shop id
            // 105 becomes "Hero_False_0_105".
            name = string.Format("Hero_{0}_{1}_{2}", bIsOwned, bShopRestrictionOk ? 0 : 1, ShopTable.ShopId);
        }
        else if (ShopTable.Kind == ObjectKind.KIND_STRATEGYCARD)
        {
            // 아이템, 영웅 숨기기
            if (Unit_Item) Unit_Item.Hide();
            if (Unit_Hero) Unit_Hero.Hide();

            // 카드 정보 가져오기
            CardData cardData = CardDataRepository.Instance.Find(ShopTable.ObjectId);
            // When no card info row exists, the name falls back to an empty string.
            StrategyCardInfoCSV csv = A.CS_StrategyCardInfoCsvRepositories.instance.Find(ShopTable.ObjectId);
            if (csv == null)
            {
                SetName(string.Empty);
            }
            else
            {
                SetName(csv.Name);
            }

            // 카드 세팅
            if (Unit_Card)
            {
                Unit_Card.Show(cardData, csv);
            }


            // 디버그용 이름
            bool bIsOwned = GamePlayer.Instance.StrategyCardComponent.IsCardUnlocked(ShopTable.ObjectId);
            // For example, a locked card with shop id 42 is named "Card_False_42".
            name = string.Format("Card_{0}_{1}", bIsOwned, ShopTable.ShopId);
        }
        else
        {
            // 영웅, 카드 숨기기
            if (Unit_Hero) Unit_Hero.Hide();
            if (Unit_Card) Unit_Card.Hide();

            // 이름 세팅
            SetName(GameDataUtility.GetItemName(new CommonItemObject((int)ShopTable.Kind, ShopTable.ObjectId, ShopTable.Amount)));

            // 아이템 세팅
            if (Unit_Item) Unit_Item.Show(ShopTable.Description);


            // 디버그용 이름
            name = string.Format("Common_{0}", ShopTable.ShopId);
        }



        // 이벤트 상점 정보
        SetEventBalloon(null);

        // 상점 태그 정보
        SetShopTag(ShopTable.BannerTag);

        // 가격 정보
        SetPriceValue(ShopTable.PriceAmount);
        // The price text is coloured by whether the player's balance covers PriceAmount in this
        // currency.
        SetPriceTypeSprite(ShopTable.PriceCurrencyType);
        bool bOk = GamePlayer.Instance.CheckMyCurrency(ShopTable.PriceCurrencyType, ShopTable.PriceAmount);
        SetPriceValueColor(bOk);

        // 아이콘
        SetIcon(ShopTable.Icon);
        // The offset is set after SetIcon, so it overrides the icon's local position for shop
        // rows.
        SetIconOffset(ShopTable.IconOffset);
        SetIconBg(ShopTable.IconBg);

        // 보유중
        bool bIsOwned2 = GamePlayer.Instance.ShopComponent.IsOwned(ShopTable);
        // Ownership hides the button group entirely, separately from the enabled state set just
        // below.
        SetIsOwned(bIsOwned2);

        // 구매하기 버튼
        SetButton((bShopRestrictionOk && bOk && !bIsOwned2));

        // 제한을 통한 프레임 조절
        SetFrameMovedByRestriction();

        // An ad placement is requested only for unowned entries the player cannot afford. Gold and
        // cash use different placements, and other currencies request nothing. The request is
        // repeated on every redraw that meets these conditions.
        if(!bIsOwned2 && !bOk)
        {
            if(ShopTable.PriceCurrencyType == CurrencyType.CURRENCY_GOLD)
            {
                TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughGoldExpose);
            }
            else if (ShopTable.PriceCurrencyType == CurrencyType.CURRENCY_CASH)
            {
                TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughBluestoneExpose);
            }
        }
    }

    /// <summary>
    /// Redraws whichever table is stored. If InitForShop and InitForGacha have not been called, or
    /// their id is 0, the row is deactivated.
    /// </summary>
    public void Refresh()
    {
        if (ShopId != 0 && ShopTable != null)
        {
            RefreshForShop();
        }
        else if (GachaId != 0 && GachaTable != null)
        {
            RefreshForGacha();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }



    /// <summary>
    /// Mirrors InitForShop: it stores the gacha pair and clears the shop pair before redrawing.
    /// </summary>
    public void InitForGacha(GachaPriceTable table)
    {
        ShopId = 0;
        ShopTable = null;
        GachaId = table.GachaId;
        GachaTable = table;

        gameObject.SetActive(true);
        RefreshForGacha();
    }

    /// <summary>
    /// Gacha entries have no ownership or purchase restrictions, so the buy button depends only on
    /// affordability. Restrictions are cleared through Init(null).
    /// </summary>
    private void RefreshForGacha()
    {
        // 아이템, 영웅, 카드 숨기기
        if (Unit_Item) Unit_Item.Hide();
        if (Unit_Hero) Unit_Hero.Hide();
        if (Unit_Card) Unit_Card.Hide();

        // 가챠 세팅
        if (Unit_Gacha)
        {
            Unit_Gacha.Show(GachaTable);
        }

        // 동일
        int buttonUiTableKey = 22010;
        ButtonName.text = GameData.UITextRepository.Instance.GetText(buttonUiTableKey);
        ButtonName_Dis.text = GameData.UITextRepository.Instance.GetText(buttonUiTableKey);

        // 이름 세팅
        SetName(GachaTable.Name);



        // 이벤트 상점 정보
        SetEventBalloon();

        // 상점 태그 정보
        SetShopTag(GachaTable.BannerTag);

        // 가격 정보
        SetPriceTypeSprite(GachaTable.PriceCurrencyType);
        SetPriceValue(GachaTable.PriceAmount);
        bool bOk = GamePlayer.Instance.CheckMyCurrency(GachaTable.PriceCurrencyType, GachaTable.PriceAmount);
        SetPriceValueColor(bOk);

        // 아이콘
        SetIcon(GachaTable.Icon);
        SetIconBg(GachaTable.IconBg);

        // 가챠는 보유중 상태가 없다.
        SetIsOwned(false);

        // 제한 세팅 (이 유닛에는 필요 없다.)
        RestrictionUI.Init(null);

        // 구매하기 버튼
        SetButton(bOk);



        // 디버그용 이름
        name = string.Format("Gacha_{0}", GachaId);
    }

    /// <summary>
    /// Scans the gacha's event ids in order and shows the first one that is running now. If none
    /// are running, the balloon is hidden.
    /// </summary>
    private void SetEventBalloon()
    {
        var eventIntegerKeys = GamePlayer.Instance.EventComponent.GetShopGachaEventList(GachaId);
        foreach (int eventId in eventIntegerKeys)
        {
            if (GamePlayer.Instance.EventComponent.IsEventOnNow(eventId))
            {
                var task = GamePlayer.Instance.EventComponent.TryGetEvent(eventId);
                SetEventBalloon(task);
                return;
            }
        }

        SetEventBalloon(null);
    }


    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// A null task hides the balloon. A non-null task activates it before Init, so the balloon is
    /// visible when it is filled.
    /// </summary>
    public void SetEventBalloon(EventTask task)
    {
        if (EventBalloon == null)
        {
            return;
        }

        if (task == null)
        {
            EventBalloon.gameObject.SetActive(false);
        }
        else
        {
            EventBalloon.gameObject.SetActive(true);
            EventBalloon.Init(task);
        }
    }

    /// <summary>
    /// Unlisted tag values produce an empty sprite name.
    /// </summary>
    public void SetShopTag(ShopTable.eShopBannerTag tag)
    {
        if (ShopTagSprite == null)
        {
            return;
        }

        var spriteName = string.Empty;

        switch (tag)
        {
            case ShopTable.eShopBannerTag.Hit:
                spriteName = string.Format("new_base/ShopTag_hit");
                break;

            case ShopTable.eShopBannerTag.New:
                spriteName = string.Format("new_base/ShopTag_new");
                break;

            case ShopTable.eShopBannerTag.Sale:
                spriteName = string.Format("new_base/ShopTag_sew");
                break;

            default:
                spriteName = string.Empty;
                break;
        }

        NGUIService.SetUISprite("NewGameUI", spriteName, ShopTagSprite, false);
    }





    /// <summary>
    /// Like the other setters here, this silently skips a widget that is not assigned in the
    /// inspector.
    /// </summary>
    public void SetName(string itemName)
    {
        if (Name)
        {
            Name.text = itemName;
        }
    }

    public void SetPriceTypeSprite(CurrencyType type)
    {
        if (PriceType)
        {
            NGUIService.SetCurrencyIcon(PriceType, type, false);

            // After the currency icon changes, an attached UIWidgetFollower is told to update its
            // position.
            UIWidgetFollower temp = PriceType.GetComponent<UIWidgetFollower>();
            if (temp)
            {
                temp.UpdatePosition();
            }
        }
    }

    private void SetPriceValue(int value)
    {
        if (PriceValue)
        {
            // "N0" adds group separators and no decimals for the current culture; for example,
            // 12500 becomes "12,500" under an English culture.
            PriceValue.text = value.ToString("N0");
        }
    }

	private void SetPriceValue(string valueText)
	{
		if (PriceValue)
		{
			PriceValue.text = valueText;
		}
	}

	private void SetPriceValueColor(bool ok)
    {
        if (PriceValue)
        {
            NGUIService.SetValueColor(PriceValue, ok);
        }
    }



    private void SetIcon(string iconName)
    {
        // MakePixelPerfect runs only when SetUISprite reports success.
        if (NGUIService.SetUISprite("ShopUI", iconName, Icon, false))
        {
            Icon.MakePixelPerfect();
        }
    }

    private void SetIconOffset(Vector3 offset)
    {
        if(Icon)
        {
            Icon.transform.localPosition = offset;
        }
    }

    private void SetIconBg(string iconBgName)
    {
        if (IconBg)
        {
            NGUIService.SetUISprite("ShopUI", iconBgName, IconBg, false);
        }
    }



    /// <summary>
    /// While the "new_shop_hardcode" tutorial meta is active, the tapped row is ignored. The
    /// tutorial step's allow_button_name is parsed as an id, and this row's fields are overwritten
    /// with that shop or gacha entry. The shop table is looked up first, then the gacha table. If
    /// the step is null or neither table matches, the tap does nothing.
    /// </summary>
    public void OnTouch()
    {
        if (TutorialManager.Instance.IsMetaActive("new_shop_hardcode"))
        {
            var currentStep = TutorialManager.Instance.GetCurrentStep();
            if (currentStep != null)
            {
                int targetShopId = -1;
                // If parsing fails, TryParse sets targetShopId to 0, and the lookups below still
                // run with that value.
                if (!int.TryParse(currentStep.allow_button_name, out targetShopId))
                {
                    Debug.LogError("Shop Tutorial id Failed = " + currentStep.type.ToString() + ", " + currentStep.content + ", " + currentStep.button);
                }

                ShopTable = ShopRepository.Instance.Find(targetShopId);
                if (ShopTable != null)
                {
                    ShopId = targetShopId;
                    TryPurchaseShop();
                    return;
                }
                GachaTable = GachaPriceSQLiteRepository.Instance.Find(targetShopId);
                if (GachaTable != null)
                {
                    GachaId = targetShopId;
                    TryPurchaseGacha();
                    return;
                }
            }
        }
        else
        {
            if (ShopTable != null)
            {
                TryPurchaseShop();
            }
            else if (GachaTable != null)
            {
                TryPurchaseGacha();
            }
        }
    }
    /// <summary>
    /// The same three checks used to enable the button are recomputed at tap time, because currency
    /// or ownership may have changed since the last redraw.
    /// </summary>
    private void TryPurchaseShop()
    {
        bool bIsShopPurchaseRestrictionOk = GamePlayer.Instance.ShopComponent.IsShopPurchaseRestrictionOk(ShopTable);
        bool bIsOwned = GamePlayer.Instance.ShopComponent.IsOwned(ShopTable);
        bool bIsMyCurrencyOk = GamePlayer.Instance.CheckMyCurrency(ShopTable.PriceCurrencyType, ShopTable.PriceAmount);


        // 구매 버튼에 대한 처리 (이 상황은 발생하지 않지만, 혹시 모르니!)
        if (bIsShopPurchaseRestrictionOk && !bIsOwned && bIsMyCurrencyOk)
        {
            MessagingSystem.Instance.TriggerMessage(new ShopBuyPopupMessage(ShopId));
        }

        // 구매 제한, 기소유 상태라면 아이템의 정보를 보여준다.
        else
        {
            // Entries that are not heroes or cards get no popup when they cannot be bought.
            if (ShopTable.Kind == ObjectKind.KIND_HERO)
            {
                SceneManager.Instance.ShowPopup<SceneCollectionHeroInfo>(
                    PopupType.CollectionHero,
                    delegate (SceneCollectionHeroInfo popup)
                    {
                        popup.Show();
                        popup.Init(ShopTable.ObjectId, SceneCollectionHeroInfo.CollectionHeroInfoTabType.BasicInfo, null);
                    }, false);
            }
            else if (ShopTable.Kind == ObjectKind.KIND_STRATEGYCARD)
            {
                // 전략 카드의 경우에는 개별 화면이 팝업으로 뜬다.
                SceneManager.Instance.ShowStrategyCardInfoBox(ShopTable.ObjectId);
            }
        }
    }

    /// <summary>
    /// Unaffordable gacha taps do nothing; no popup is shown.
    /// </summary>
    private void TryPurchaseGacha()
    {
        if(GamePlayer.Instance.CheckMyCurrency(GachaTable.PriceCurrencyType, GachaTable.PriceAmount))
        {
            MessagingSystem.Instance.TriggerMessage(new ShopBuyGachaMessage(GachaId));
        }
    }





    /// <summary>
    /// Shows the owned marker and hides the whole button group together, so both never appear at
    /// once.
    /// </summary>
    private void SetIsOwned(bool bIsOwned)
    {
        // 보유 중
        if(ButtonParent)
        {
            ButtonParent.SetActive(!bIsOwned);
        }
        if (IsOwned)
        {
            IsOwned.SetActive(bIsOwned);
        }
    }

    private void SetButton(bool bOk)
    {
        if (ButtonSpr)
        {
            ButtonSpr.SetActive(bOk);
        }
    }

    private void SetFrameMovedByRestriction()
    {
        if (FrameMovedByRestriction && ShopTable != null)
        {
            // Entries with more than two restrictions keep the frame at the origin. Entries with
            // zero to two restrictions shift it down by 28. Gacha rows skip this because ShopTable
            // is null.
            FrameMovedByRestriction.localPosition = ((ShopTable.GetRestrictionDictionary().Count > 2) ? Vector3.zero : new Vector3(0, -28, 0));
        }
    }
}
