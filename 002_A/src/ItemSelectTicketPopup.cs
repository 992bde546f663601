/*
 * A full-screen popup that lets the player pick one reward from a select ticket tied to a mail
 * entry. Init clears the selection and fills a pooled grid with icons whose GameObject names
 * encode kind, object id and amount; OnSelectItem parses the clicked name back to fill the info
 * panel. OnClickConfirm shows a prompt when nothing is chosen, or an OK/Cancel popup whose OK runs
 * ConfirmSelect, which sends the mail index and the chosen item to the server.
 */
using System.Collections.Generic;

using UnityEngine;

public class ItemSelectTicketPopup : PanelBase
{
  [SerializeField]
  private UILabel Title;

  [SerializeField]
  private GameObject ItemInfoPosition;

  [SerializeField]
  private GameObject ItemNotSelected;

  [SerializeField]
  private UIScrollView ScrollView;

  [SerializeField]
  private UIGrid Grid;

  [SerializeField]
  private GameObject ItemInfoBasePrefab;

  [SerializeField]
  private GameObject ItemIconPrefab;

  private ItemInfoSelectTicket ItemInfo;

  private List<ItemIconSelectTicket> SelectableItemList = new List<ItemIconSelectTicket>();

  private CommonItemObject selectedItem = new CommonItemObject();

  /// <summary>
  /// Mail entry index from Init, sent back with the chosen item.
  /// </summary>
  private int mailIndex;

  public void Init(int idx, int kind, int objectId)
  {
    panelType = PanelType.FullScreen;

    mailIndex = idx;

    CommonObjectTableCSV csv = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find((int)kind, objectId);
    // Without a table row, Init returns before Show, so the popup stays hidden.
    if (csv == null)
      return;

    Title.text = csv.Name;

    ItemNotSelected.SetActive(true);
    if (ItemInfo != null)
      ItemInfo.gameObject.SetActive(false);

    // Zero kind and zero object id mark "nothing selected", which OnClickConfirm checks.
    this.selectedItem.Kind = 0;
    this.selectedItem.ObjectId = 0;
    this.selectedItem.Amount = 0;

    BuildItemList(objectId);

    Show();
  }

  private void BuildItemList(int selectTicketId)
  {
    List<CommonItemObject> selectableItemList = SelectTicketCSVRepository.Instance.GetSelectableItemList(selectTicketId);
    // The icon pool only grows: with 3 icons and 5 items, 2 are added; surplus icons are
    // deactivated below.
    if (SelectableItemList.Count < selectableItemList.Count)
    {
      for (int i = (selectableItemList.Count - SelectableItemList.Count), j = 0; j < i; j++)
      {
        ItemIconSelectTicket itemIcon = NGUIService.AddChild<ItemIconSelectTicket>(Grid.gameObject, ItemIconPrefab);
        if (itemIcon != null)
          SelectableItemList.Add(itemIcon);
      }
    }

    int idx = 0;
    foreach (var item in selectableItemList)
    {
      ItemIconSelectTicket itemIcon = SelectableItemList[idx++];
      itemIcon.gameObject.SetActive(true);
      // For example, "item_3_100_5"; splitting on '_' gives the kind, id and amount at indices 1
      // to 3.
      itemIcon.name = string.Format("item_{0}_{1}_{2}", item.Kind, item.ObjectId, item.Amount);

      itemIcon.AddClickHandler(this, "OnSelectItem");
      itemIcon.InitForItemSelect((int)item.Kind, item.ObjectId, item.Amount);
    }

    for (int i = idx; i < SelectableItemList.Count; i++)
      SelectableItemList[i].gameObject.SetActive(false);

    Grid.Reposition();
    ScrollView.ResetPosition();

    if (ItemInfo != null)
      ItemInfo.gameObject.SetActive(false);
  }

  public void OnSelectItem()
  {
    // The clicked object's name is read back as kind (split[1]), object id (split[2]) and amount
    // (split[3]).
    string[] split = UICamera.currentTouch.current.name.Split('_');

    string objName = UICamera.currentTouch.current.name;
    if (objName.Length < 2)
      return;

    int itemKind = int.Parse(split[1]);
    int itemID = int.Parse(split[2]);
    int amount = int.Parse(split[3]);

    // The info panel is created on the first click and reused afterwards.
    if (ItemInfo == null)
      ItemInfo = NGUIService.AddChild<ItemInfoSelectTicket>(ItemInfoPosition, ItemInfoBasePrefab);

    this.selectedItem.Kind = itemKind;
    this.selectedItem.ObjectId = itemID;
    this.selectedItem.Amount = amount;

    ItemNotSelected.SetActive(false);
    ItemInfo.gameObject.SetActive(true);


    // Kind 6 is shown from equipment item data; every other kind is shown from the common object
    // table.
    switch (itemKind)
    {
      case 6:
        {
          VALMEBEX.GameLogic.Data.ItemData itemData = VALMEBEX.GameLogic.Data.ItemDataRepository.Instance.Find(itemID);
          ItemInfo.InitEquipItem(itemData, amount, false);
          break;
        }
      default:
        {
          CommonObjectTableCSV csv = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(
              (int)itemKind, itemID);
          ItemInfo.InitCommonObject(csv, amount);
          break;
        }
    }
  }

  public void OnClickConfirm()
  {
    // With no selection, only text 13005 is shown and nothing is sent.
    if (this.selectedItem.Kind == 0 && this.selectedItem.ObjectId == 0)
    {
      int descID = 13005;
      SceneManager.Instance.ShowConfirmPopup(descID, "", "");
    }
    else
    {
      List<CommonItemObject> itemList = new List<CommonItemObject>();
      itemList.Add(new CommonItemObject(this.selectedItem.Kind, this.selectedItem.ObjectId, this.selectedItem.Amount));

      SceneManager.Instance.ShowOkCancelPopup(13004, new EventDelegate(this, "ConfirmSelect"), null, itemList, Assets.GameClient.Script.Base.CurrencyType.CURRENCY_NONE);
    }
  }

  private void ConfirmSelect()
  {
    SceneManager.Instance.ShowNetLoading(true);
    // The loading indicator is turned on before the request, and the popup hides right away.
    SendManager.SendPostboxReceive( mailIndex, this.selectedItem.Kind, this.selectedItem.ObjectId, this.selectedItem.Amount);

    Hide();
  }

}
