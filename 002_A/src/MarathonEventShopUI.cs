/*
 * Full-screen panel for the marathon event shop. Init runs only while a marathon event exists; it
 * shows the first event's currency balance and builds rows for Normal shop items priced in any of
 * the three event currencies. ShopBuyPopupMessage from a row opens the buy popup, and
 * ShopBuyMessage after a purchase chooses how to present the new items and refreshes the balance.
 * Show and Hide both broadcast AccountResourceActivateButtonsMessage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;

using CurrencyType = Assets.GameClient.Script.Base.CurrencyType;

public class MarathonEventShopUI : PanelBase
{
  [SerializeField]
  private UISprite CurrencyIcon;
  [SerializeField]
  private UILabel CurrencyAmount;

  [SerializeField]
  private UIScrollView ScrollView;

  [SerializeField]
  private UIGrid Grid;
  [SerializeField]
  private GameObject ShopItemPrefab;

  private List<MarathonEventShopItemUnit> ShopItemList = new List<MarathonEventShopItemUnit>();

  public override void Show()
  {
    base.Show();

    MessagingSystem.Instance.TriggerMessage(new AccountResourceActivateButtonsMessage());
  }

  public override void Hide()
  {
    base.Hide();

    MessagingSystem.Instance.TriggerMessage(new AccountResourceActivateButtonsMessage());
  }

  void Awake()
  {
    panelType = PanelType.FullScreen;

    // Handlers stay attached from Awake until OnDestroy, so they also run while the panel is
    // hidden.
    MessagingSystem.Instance.AttachListener(typeof(ShopBuyPopupMessage), new MessageHandlerDelegate(HandleShopBuyPopupMessage));
    MessagingSystem.Instance.AttachListener(typeof(ShopBuyMessage), new MessageHandlerDelegate(HandleShopBuyMessage));
  }

  void OnDestroy()
  {
    if (SingletonAsComponent<MessagingSystem>.IsAlive)
    {
      MessagingSystem.Instance.DetachListener(typeof(ShopBuyPopupMessage), new MessageHandlerDelegate(HandleShopBuyPopupMessage));
      MessagingSystem.Instance.DetachListener(typeof(ShopBuyMessage), new MessageHandlerDelegate(HandleShopBuyMessage));
    }
  }

  private bool HandleShopBuyPopupMessage(BaseMessage msg)
  {
    var message = msg as ShopBuyPopupMessage;
    if (message != null)
    {
      SceneManager.Instance.ShowPopup<ShopBuyPopup>(PopupType.ShopBuyPopup,
          (popup) => {
            popup.ShowShopBuy(message.ShopId);
          }, false);
    }

    return true;
  }

  private bool HandleShopBuyMessage(BaseMessage msg)
  {
    var message = msg as ShopBuyMessage;
    if (message != null)
    {
      // Checks run in order: skin, then energy belt, then equipment, then a plain confirm; a mixed
      // list takes the first branch that matches.
      if (message.NewObjectList.Any(item => item.Kind == (int)ObjectKind.KIND_SKIN))
      {
        // The first skin entry's ObjectId is looked up as a hero id to get its default skin name;
        // with no row, text 10213 is used instead.
        SkinClientCSV csv = SkinClientRepository.Instance.FindDefaultByHeroId(message.NewObjectList.Find(item => item.Kind == (int)ObjectKind.KIND_SKIN).ObjectId);

        SceneManager.Instance.ShowReceivedObjectsCutscenes(message.NewObjectList,
                                                  10910,
                                                  csv != null ? csv.localname : GameData.UITextRepository.Instance.GetText(10213));
      }
      else if (message.NewObjectList.Any(item => item.Kind == (int)ObjectKind.KIND_ENERGYBELT))
      {
        SceneManager.Instance.ShowReceivedObjectsCutscenes(message.NewObjectList,
                                          10902, string.Empty);
      }
      else if (message.NewObjectList.Any(item => item.Kind == (int)ObjectKind.KIND_EQUIPMENT))
      {
        SceneManager.Instance.ShowPopup<Postbox_UI_Open_Control>(PopupType.PostboxGachaOpenCutscene,
            (cutscene) => {
              if (cutscene != null)
                cutscene.ShowPostboxGachaOpen(message.NewObjectList);
            }, false);
      }
      else
      {

        SceneManager.Instance.ShowConfirmPopup(
                10902,
                "", "");
      }


      // The balance is refreshed after every purchase message, whatever branch ran.
      SetCurrency();
    }

    return true;
  }

  public void Init()
  {
    // Without a marathon event there is no currency or shop to show, so nothing is built.
    if (GamePlayer.Instance.EventComponent.GetMarathonEventCount() <= 0)
      return;

    SetCurrency();
    BuildShopItemList();
  }

  private void SetCurrency()
  {
    // Only the first event id is used; for ids [7, 9], 7 is shown.
    IEnumerable<int> eventIdList = GamePlayer.Instance.EventComponent.GetMarathonEventIdList();
    if (!eventIdList.Any())
      return;
    int eventId = eventIdList.First();

    MarathonEvent marathonEvent;
    if (GamePlayer.Instance.EventComponent.TryGetMarathonEvent(eventId, out marathonEvent))
    {
      CommonObjectTableCSV itemdataTable = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(marathonEvent.Kind, marathonEvent.ObjectId);
      if (itemdataTable != null)
      {
        NGUIService.SetUISprite("ItemUI", itemdataTable.IconName, CurrencyIcon);
      }

      // The event's ObjectId is cast to a currency type to read the balance.
      int amount = GamePlayer.Instance.EventComponent.GetCurrentMarathonEventCurrencyAmount((CurrencyType)marathonEvent.ObjectId);
      CurrencyAmount.text = amount.ToString("N0");
    }
  }

  private void BuildShopItemList()
  {
    // Where is deferred, so each Count() call and the foreach run the filter over the list again.
    IEnumerable<ShopTable> itemList = ShopRepository.Instance.GetList(ShopTable.eShopType.Normal).Where(item => 
        item.PriceCurrencyType == CurrencyType.CURRENCY_EVENT_1 ||
        item.PriceCurrencyType == CurrencyType.CURRENCY_EVENT_2 ||
        item.PriceCurrencyType == CurrencyType.CURRENCY_EVENT_3
        );

    // Rows are only ever added, growing the pool to the item count, and each listed item
    // re-initializes its row.
    if (ShopItemList.Count < itemList.Count())
    {
      for (int i = (itemList.Count() - ShopItemList.Count), j = 0; j < i; j++)
      {
        MarathonEventShopItemUnit item = NGUIService.AddChild<MarathonEventShopItemUnit>(Grid.gameObject, ShopItemPrefab);
        if (item != null)
          ShopItemList.Add(item);
      }
    }

    int idx = 0;
    foreach (var item in itemList)
    {
      MarathonEventShopItemUnit itemUnit = ShopItemList[idx++];
      itemUnit.Init(item);
    }
  }
}
