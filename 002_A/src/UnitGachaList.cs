/*
 * Row in the selection popup for one gacha price entry. Show records the gacha id and price, fills
 * the name, price and sprites, marks multi-draw cash entries, and shows the first active shop
 * event for this gacha. Refresh colours the price and shows or hides the purchase button according
 * to whether the player can pay. OnTouch sends a buy message, or shows a confirm popup when the
 * player cannot pay.
 */
using System.Collections.Generic;
using Assets.GameClient.Script.Base;
using Assets.GameClient.Script.Data;
using UnityEngine;

public class UnitGachaList : UnitGachaBase
{
    [SerializeField]
    private UILabel GachaPrice;
    [SerializeField]
    private Color PriceLabelColor_Enough;
    [SerializeField]
    private Color PriceLabelColor_NotEnough;
    [SerializeField]
    private GameObject PurchaseButton;
    [SerializeField]
    private GameObject IsMultiGacha;

    private int GachaId;

    private CurrencyType PriceCurrencyType;
    private int PriceAmount;

    public void Show(GachaPriceTable table)
    {
        name = string.Format("List_{0}", table.GachaId);

        GachaId = table.GachaId;

        SetGachaName(table);
        SetGachaPrice(table);
        SetGachaSprites(table);

        // The multi marker shows only for cash entries with more than one draw: 10 draws for cash
        // shows it, and 10 draws in another currency does not.
        IsMultiGacha.SetActive(1 < table.GachaNumber && CurrencyType.CURRENCY_CASH == table.PriceCurrencyType);

        // GachaId is assigned above, so the event lookup uses this entry's id.
        SetEvent(table);


        gameObject.SetActive(true);
    }
        
    private void SetGachaPrice(GachaPriceTable table)
    {
        PriceCurrencyType = table.PriceCurrencyType;
        PriceAmount = table.PriceAmount;

        Refresh();
    }

    private void SetEvent(GachaPriceTable table)
    {
        List<int> EventIdList = new List<int>(GamePlayer.Instance.EventComponent.GetShopGachaEventList(GachaId));

        base.SetEvent(EventIdList);
    }

    /// <summary>
    /// Uses only the cached currency and amount, so it reflects the values from the last Show.
    /// </summary>
    public void Refresh()
    {
        SetPriceTypeSprite(PriceCurrencyType);

        GachaPrice.text = PriceAmount.ToString("N0");
        bool hasEnough = GamePlayer.Instance.CheckMyCurrency(PriceCurrencyType, PriceAmount);

        GachaPrice.color = hasEnough ? PriceLabelColor_Enough : PriceLabelColor_NotEnough;
        PurchaseButton.SetActive(hasEnough);
    }

    public void OnTouch()
    {
        // While the tutorial meta is active, this row sends a buy message for gacha 1003 with no
        // currency check.
        if (TutorialManager.Instance.IsMetaActive("new_shop_hardcode"))
        {
            MessagingSystem.Instance.TriggerMessage(new ShopBuyGachaMessage(1003));
        }
        else if (GamePlayer.Instance.CheckMyCurrency(PriceCurrencyType, PriceAmount))
        {
            MessagingSystem.Instance.TriggerMessage(new ShopBuyGachaMessage(GachaId));
        }
        else
        {
            SceneManager.Instance.ShowConfirmPopup(10901, string.Empty, string.Empty, null);

            // For cash prices, a placement request is made in addition to the confirm popup.
            if (PriceCurrencyType == CurrencyType.CURRENCY_CASH)
            {
                TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughBluestoneExpose);
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

}
