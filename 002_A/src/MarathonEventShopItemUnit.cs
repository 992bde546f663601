/*
 * One row of the marathon event shop. Init fills the icon, a localized name, the price and the
 * currency icon from a ShopTable row, and shows the buy button only if the player can afford it. A
 * purchase click checks the currency again and broadcasts ShopBuyPopupMessage, which
 * MarathonEventShopUI answers by opening the buy popup.
 */
using UnityEngine;

using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;

public class MarathonEventShopItemUnit : MonoBehaviour
{
  [SerializeField]
  private UILabel ItemName;

  [SerializeField]
  private GameObject ItemIconPosition;

  [SerializeField]
  private UISprite CurrencyIcon;

  [SerializeField]
  private UILabel Cost;

  [SerializeField]
  private GameObject ItemIconPrefab;

  [SerializeField]
  private GameObject ButtonOk;

  private ItemIconUI ItemIcon;

  private ShopTable shopTable;

  public void Init(ShopTable table)
  {
    shopTable = table;

    // The icon is created once and reused when Init runs again.
    if (ItemIcon == null)
      ItemIcon = NGUIService.AddChild<ItemIconUI>(ItemIconPosition, ItemIconPrefab);
    
    NGUIService.SetCommonIcon(ItemIcon.transform, (int)table.Kind, table.ObjectId, table.Amount, true);
    ItemIcon.AddTooltipHandler((int)table.Kind, table.ObjectId, 0);

    string strName = string.Empty;
    // The name source depends on the kind: equipment data, hero data, strategy card data, or
    // otherwise the common table; a missing row leaves the name empty.
    if (table.Kind == ObjectKind.KIND_EQUIPMENT)
    {
      ItemData itemData = ItemDataRepository.Instance.Find(table.ObjectId);
      if (itemData != null)
      {
        strName = itemData.LocalEquipName;
      }
    }
    else if (table.Kind == ObjectKind.KIND_HERO)
    {
      HeroClientCSV csv = HeroClientCSVRepository.Instance.Find(table.ObjectId);
      if (csv != null)
        strName = csv.localname;
    }
    else if (table.Kind == ObjectKind.KIND_STRATEGYCARD)
    {
      StrategyCardInfoCSV csv = A.CS_StrategyCardInfoCsvRepositories.instance.Find(table.ObjectId);
      if (csv != null)
        strName = csv.Name;
    }
    else
    {
      CommonObjectTableCSV csv = 
        Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find((int)table.Kind, table.ObjectId);
      if (csv != null)
        strName = csv.Name;
    }

    ItemName.text = strName;

    // "N0" adds group separators with no decimals, for example 12500 as "12,500" under a culture
    // that uses commas.
    Cost.text = table.PriceAmount.ToString("N0");

    // The currency icon is looked up with kind 2 and the price currency type as the object id.
    CommonObjectTableCSV currencyIconCSV = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(2, (int)table.PriceCurrencyType);

    if (currencyIconCSV != null)
    {
      NGUIService.SetUISprite("ItemUI", currencyIconCSV.IconName, CurrencyIcon);
    }

    // Affordability is checked only at Init; OnClickPurchase checks again before broadcasting.
    ButtonOk.SetActive(GamePlayer.Instance.CheckMyCurrency(this.shopTable.PriceCurrencyType, this.shopTable.PriceAmount));
  }

  public void OnClickPurchase()
  {
    if (GamePlayer.Instance.CheckMyCurrency(this.shopTable.PriceCurrencyType, this.shopTable.PriceAmount))
      MessagingSystem.Instance.TriggerMessage(new ShopBuyPopupMessage(shopTable.ShopId));
  }

}
