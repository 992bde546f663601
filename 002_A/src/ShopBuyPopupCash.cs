/*
 * Cash-priced purchase popup that one ShopBuyPopup reuses for several kinds of purchase. Each Show
 * method registers the name of its matching Try handler, then fills in the price, item name,
 * title, button text and the player's current cash before showing the popup. The Try handler hides
 * the popup and checks price against cash again. It then either sends the server request behind a
 * loading indicator, or shows a not-enough-currency notice and requests a Tapjoy placement.
 * Conquest index, stage id and research type wait in fields between a Show call and its handler.
 */
using UnityEngine;
using Assets.GameClient.Script.Base;

public class ShopBuyPopupCash : ShopBuyPopup
{
    [SerializeField] private UILabel ContentName;
    [SerializeField] private UILabel CurrentCount;

    /// <summary>
    /// Each of these is set by its Show method and read back by the matching Try handler when the
    /// user confirms.
    /// </summary>
    protected int ConquestIdx;
    protected int StageId;
    protected GamePlayerResearchLab.ResearchType ResearchType;

    private void SetContentName(string strName)
    {
        if (ContentName)
            ContentName.text = strName;
    }

    private void SetCurrentCash()
    {
        if (CurrentCount)
        {
            // N0 adds group separators and drops decimals; for example, 12345 shows as 12,345 in
            // an en-US culture.
            CurrentCount.text = (GamePlayer.Instance.CurrentCash).ToString("N0");
        }
    }

    public override void ShowGachaBuy(int idGacha)
    {
        base.ShowGachaBuy(idGacha);

        // This string matches the name of the private handler below, so keep the two in step when
        // renaming either.
        RegisterEventDelegate("TrySendShopGachaBuy");

        SetCurrentCash();

        GachaPriceTable dataGacha = GachaPriceSQLiteRepository.Instance.Find(idGacha);
        SetContentName(dataGacha.Name);
    }

    private void TrySendShopGachaBuy()
    {
        // Every handler closes the popup before any check, so each outcome, failure notices
        // included, appears with the popup hidden.
        Hide();

        // When cash is enough, the method returns whether or not the inventory check passes. The
        // shortage notice below therefore only shows when cash is short.
        if (GamePlayer.Instance.CheckMyCurrency(CurrencyType.CURRENCY_CASH, ProductPrice))
        {
            if (ShopBuyPopup.CheckInventoryForGacha(ProductCurrencyType, ProductId))
            {
                SoundEffectManager.Instance.PlayClip("sfx_cash", true);
                SendShopGacha(ProductCurrencyType, ProductId);
            }
            return;
        }

        SceneManager.Instance.ShowConfirmPopup(10901, string.Empty, string.Empty, null, null);
        // The Tapjoy placement is requested only when the product itself is priced in cash.
        if (ProductCurrencyType == CurrencyType.CURRENCY_CASH)
        {
            TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughBluestoneExpose);
        }
    }

    //체력
    public void ShowEnergyBuy()
    {
        RegisterEventDelegate("TrySendEnergyBuy");

        // The energy amount comes from the player's account-rank row. For example, a rank granting
        // 30 energy gives the name "30 " followed by the energy object's name.
        AccountRankCSV dataRankInfo = GameData.AccountRankRepository.Instance.Find(GamePlayer.Instance.PlayerRank);
        CommonObjectTableCSV dataEnergyIcon = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(2, 5);
        ShopTable shopTable = ShopRepository.Instance.FindByObject(Assets.GameClient.Script.Base.ObjectKind.KIND_CURRENCY, (int)Assets.GameClient.Script.Base.CurrencyType.CURRENCY_ENERGY);

        SetupPriceContentsForCash(shopTable.PriceAmount);
        SetContentName(string.Format("{0} {1}", dataRankInfo.energy, dataEnergyIcon.Name));
        SetBuyTitle(22305);
        SetBuyLabel(22306);

        SetCurrentCash();
        Show();
    }

    private void TrySendEnergyBuy()
    {
        Hide();

        // The shop row is looked up again, so the check uses the table's current price and not
        // what the popup showed.
        ShopTable shopTable = ShopRepository.Instance.FindByObject(Assets.GameClient.Script.Base.ObjectKind.KIND_CURRENCY, (int)Assets.GameClient.Script.Base.CurrencyType.CURRENCY_ENERGY);
        if (shopTable != null && GamePlayer.Instance.CheckMyCurrency(CurrencyType.CURRENCY_CASH, shopTable.PriceAmount))
        {
            SendManager.SendShopBuy(shopTable.ShopId);
            SceneManager.Instance.ShowNetLoading(true, false);
        }
        else
        {
            SceneManager.Instance.ShowConfirmPopup(10901, string.Empty, string.Empty, null, null);
            // Here the placement is requested without looking at ProductCurrencyType.
            TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughBluestoneExpose);
        }
    }

    //점령
    public void ShowConquestDone(int conquestIdx)
    {
        ConquestIdx = conquestIdx;
        RegisterEventDelegate("TryFinishConquest");

        // If no conquest is found, the popup shows a price of 0.
        ConquestInfo conquestInfo = GamePlayer.Instance.ConquestComponent.GetConquestInfo(ConquestIdx);
        int finishCost = 0;
        if (conquestInfo != null)
            finishCost = conquestInfo.GetFinishCost();

        SetupPriceContents(CurrencyType.CURRENCY_CASH, finishCost);
        SetContentName(GameData.UITextRepository.Instance.GetText(22307));
        SetBuyTitle(22307);
        SetBuyLabel(22308);

        SetCurrentCash();
        Show();
    }

    private void TryFinishConquest()
    {
        Hide();

        // If the conquest no longer exists, the handler only closes the popup.
        ConquestInfo conquestInfo = GamePlayer.Instance.ConquestComponent.GetConquestInfo(ConquestIdx);
        if (conquestInfo != null)
        {
            int finishCost = conquestInfo.GetFinishCost();

            // There are three outcomes. A positive cost with enough cash finishes with the flag
            // true. A positive cost without enough cash shows notice 10901's sibling 20008. A cost
            // of zero or less finishes with the flag false.
            if (finishCost > 0 && GamePlayer.Instance.CheckMyCurrency(CurrencyType.CURRENCY_CASH, finishCost))
            {
                SceneManager.Instance.ShowNetLoading(true, false);
                SendManager.SendConquestDone(ConquestIdx, true);
            }
            else if (finishCost > 0)
            {
                SceneManager.Instance.ShowConfirmPopup(20008, string.Empty, string.Empty);
                TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughBluestoneExpose);
            }
            else
            {
                SceneManager.Instance.ShowNetLoading(true, false);
                SendManager.SendConquestDone(ConquestIdx, false);
            }
        }
    }

    //전투
    public void ShowRefillExploreCount(int stageId)
    {
        StageId = stageId;
        RegisterEventDelegate("TryRefillExploreCount");

        int finishCost = GamePlayer.Instance.PVEComponent.GetResetCost(StageId);
        // A cost of zero or less shows notice 10212 and deactivates the popup instead of offering
        // a purchase.
        if (finishCost > 0)
        {
            SetupPriceContentsForCash(finishCost);
            SetContentName(GameData.UITextRepository.Instance.GetText(22311));
            SetBuyTitle(22309);
            SetBuyLabel(22310);

            SetCurrentCash();
            Show();
        }
        else
        {
            SceneManager.Instance.ShowConfirmPopup(10212, string.Empty, string.Empty, null, null);
            this.gameObject.SetActive(false);
        }
    }

    private void TryRefillExploreCount()
    {
        Hide();

        // The cost is fetched again at confirm time, since it may have changed while the popup was
        // open.
        int finishCost = GamePlayer.Instance.PVEComponent.GetResetCost(StageId);

        if (finishCost > 0 && GamePlayer.Instance.CheckMyCurrency(CurrencyType.CURRENCY_CASH, finishCost))
        {
            SceneManager.Instance.ShowNetLoading(true, false);
            SendManager.SendPVEResetStage(StageId); //탐험 회수 구매
        }
        else if (finishCost == 0)  //무료 리필 가능 횟수 남아있습니다
        {
            SceneManager.Instance.ShowConfirmPopup(10212, string.Empty, string.Empty, null, null);
        }
        else
        {
            SceneManager.Instance.ShowConfirmPopup(10901, string.Empty, string.Empty, null, null);
            if (ProductCurrencyType == CurrencyType.CURRENCY_CASH)
            {
                TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughBluestoneExpose);
            }
        }
    }


    //비동
    public void ShowRefillArenaTicket()
    {
        RegisterEventDelegate("TryRefillArenaTicket");
        ShopTable shopTable = ShopRepository.Instance.FindByObject(Assets.GameClient.Script.Base.ObjectKind.KIND_CURRENCY, (int)Assets.GameClient.Script.Base.CurrencyType.CURRENCY_ARENA_TICKET);
        SetupPriceContentsForCash(shopTable.PriceAmount);

        // The shop row's Amount fills text 22312, and its PriceAmount becomes the cash price.
        SetContentName(string.Format(GameData.UITextRepository.Instance.GetText(22312), shopTable.Amount));
        SetBuyTitle(22313);
        SetBuyLabel(22314);

        SetCurrentCash();
        Show();
    }

    private void TryRefillArenaTicket()
    {
        Hide();

        ShopTable shopTable = ShopRepository.Instance.FindByObject(Assets.GameClient.Script.Base.ObjectKind.KIND_CURRENCY, (int)Assets.GameClient.Script.Base.CurrencyType.CURRENCY_ARENA_TICKET);
        // With no shop row for arena tickets, the handler does nothing beyond closing the popup.
        if (shopTable != null)
        {
            if (GamePlayer.Instance.CheckMyCurrency(CurrencyType.CURRENCY_CASH, shopTable.PriceAmount))
            {
                SendManager.SendShopBuy(shopTable.ShopId);
                SceneManager.Instance.ShowNetLoading(true, false);
            }
            else
            {
                SceneManager.Instance.ShowConfirmPopup(10901, string.Empty, string.Empty, null, null);
                if (ProductCurrencyType == CurrencyType.CURRENCY_CASH)
                {
                    TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughBluestoneExpose);
                }
            }
        }
    }

    //장검 가방
    public void ShowEquipInvenExpand()
    {
        RegisterEventDelegate("TryExpandEquipInven");
        // Same flow as arena tickets, but for the equipment inventory slot row with object id 1.
        ShopTable shopTable = ShopRepository.Instance.FindByObject(Assets.GameClient.Script.Base.ObjectKind.KIND_EQUIPMENT_INVENTORY_SLOT, 1);
        SetupPriceContentsForCash(shopTable.PriceAmount);

        SetContentName(string.Format(GameData.UITextRepository.Instance.GetText(22315), shopTable.Amount));
        SetBuyTitle(22316);
        SetBuyLabel(22317);

        SetCurrentCash();
        Show();
    }

    private void TryExpandEquipInven()
    {
        Hide();

        ShopTable shopTable = ShopRepository.Instance.FindByObject(Assets.GameClient.Script.Base.ObjectKind.KIND_EQUIPMENT_INVENTORY_SLOT, 1);
        // With no shop row, the handler only closes the popup.
        if (shopTable != null)
        {
            if (GamePlayer.Instance.CheckMyCurrency(CurrencyType.CURRENCY_CASH, shopTable.PriceAmount))
            {
                SendManager.SendShopBuy(shopTable.ShopId);
                SceneManager.Instance.ShowNetLoading(true, false);
            }
            else
            {
                SceneManager.Instance.ShowConfirmPopup(10901, string.Empty, string.Empty, null, null);
                if (ProductCurrencyType == CurrencyType.CURRENCY_CASH)
                {
                    TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughBluestoneExpose);
                }
            }
        }
    }

    //연구 업그레이드
    public void ShowResearchUpgrade(GamePlayerResearchLab.ResearchType type)
    {
        ResearchType = type;
        RegisterEventDelegate("TryResearchUpgrade");

        ResearchTable research = GamePlayer.Instance.ResearchLabComponent.GetNextLevelResearchTable(type);
        ShopTable shopTable = ShopRepository.Instance.FindByObject(Assets.GameClient.Script.Base.ObjectKind.KIND_CURRENCY, (int)Assets.GameClient.Script.Base.CurrencyType.CURRENCY_RESEARCH_POINT);

        // Points still needed, bought in whole packs by ceiling division. Example: UpgradePoint
        // 250 and ResearchPoint 100 give needPoint 150. With Amount 60, 150/60 = 2 plus 1 for the
        // remainder 30, so 3 packs, and at PriceAmount 20 that is 60 cash. If needPoint is -30, C#
        // truncation gives 0 and the remainder -30 adds nothing, so the price is 0.
        int needPoint = research.UpgradePoint - GamePlayer.Instance.ResearchPoint;
        int needCount = needPoint / shopTable.Amount + (needPoint % shopTable.Amount > 0 ? 1 : 0);
        int priceAmount = needCount * shopTable.PriceAmount;

        SetupPriceContentsForCash(priceAmount);
        SetContentName(GameData.UITextRepository.Instance.GetText(22318));
        SetBuyTitle(22319);
        SetBuyLabel(22320);

        SetCurrentCash();
        Show();
    }

    private void TryResearchUpgrade()
    {
        Hide();
        
        // This handler doesn't recompute the price; it checks the base's ProductPrice and sends
        // the research type's enum name as a string.
        if (GamePlayer.Instance.CheckMyCurrency(CurrencyType.CURRENCY_CASH, ProductPrice))
        {
            SceneManager.Instance.ShowNetLoading(true, false);
            SendManager.SendResearchLevelup(ResearchType.ToString());
        }
        else
        {
            SceneManager.Instance.ShowConfirmPopup(10901, string.Empty, string.Empty, null, null);
            if (ProductCurrencyType == CurrencyType.CURRENCY_CASH)
            {
                TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughBluestoneExpose);
            }
        }
    }
}
