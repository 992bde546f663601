/*
 * One row of the IAP shop list. Init fills the name, icon, price text and an optional event strip
 * from an IAPInformationTable row, and renames the GameObject after the product id. The id is kept
 * so a touch sends a buy message for that product. A null row hides the row instead.
 */
using UnityEngine;

public class UnitIAPBase : MonoBehaviour
{
    [SerializeField] private UILabel GoodsName;
    [SerializeField] private UISprite GoodsIcon;
    [SerializeField] private UILabel GoodsPrice;
    
    [SerializeField] private GameObject EventDisplay;
    [SerializeField] private UILabel EventTitleLabel;
    [SerializeField] private UILabel EventTimeLabel;

    protected int ProductId;

    public virtual void Init(IAPInformationTable table)
    {
        // Returning early here leaves ProductId and the labels from any earlier Init.
        if (table == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        ProductId = table.ProductId;
        SetName(table);
        SetGoodsSprite(table);
        SetGoodsPriceLable(GoodsPrice, table);
        SetEventDisplay(table);
        // For example, product 1001 names the object IAP_1001.
        base.name = string.Format("IAP_{0}", table.ProductId);
    }

    private void SetName(IAPInformationTable table)
    {
        GoodsName.text = table.Title;
    }

    private void SetGoodsSprite(IAPInformationTable table)
    {
		NGUIService.SetUISprite("ShopUI", table.Icon, GoodsIcon, false);
    }

    protected void SetGoodsPriceLable(UILabel label, IAPInformationTable table)
    {
        if (table == null || label == null)
            return;

        // The AOS_PriceText field is shown as given, with no formatting here.
        label.text = table.AOS_PriceText;
    }

    private void SetEventDisplay(IAPInformationTable table)
    {
        // The event strip shows only with a non-empty title and differing start and end times. The
        // labels are filled even when it stays hidden.
        bool isShow = !string.IsNullOrEmpty(table.EventTitle) && table.EventStart != table.EventEnd;

        EventDisplay.SetActive(isShow);
        
        EventTitleLabel.text = table.EventTitle;
        // Text 22121 receives start and end as its two arguments, and text 22122 is the date
        // format used for both.
        EventTimeLabel.text = string.Format(GameData.UITextRepository.Instance.GetText( 22121),
                                            table.EventStart.ToString(GameData.UITextRepository.Instance.GetText( 22122)),
                                            table.EventEnd.ToString(GameData.UITextRepository.Instance.GetText( 22122)));
    }

    /// <summary>
    /// IAP 구매 시도.
    /// </summary>
    public virtual void OnTouch()
    {
        MessagingSystem.Instance.TriggerMessage(new ShopBuyProductMessage(ProductId));
    }
}
