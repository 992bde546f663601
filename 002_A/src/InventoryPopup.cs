/*
 * Full-screen inventory popup that shows equipment tabs and a usable-item tab, a detail panel for
 * the clicked item, and a mode for picking equipment to sell. Message listeners are attached in
 * Awake and detached in OnDestroy. Sell, shop, sync and refresh messages rebuild the current list
 * through RefreshEquipList or RefreshUsableList, and both of those end by clearing the detail
 * panel. The selected equipment index and the selected usable index are fields of the base class:
 * selecting one kind sets the other to -1. In sell mode, icon clicks toggle entries in
 * InventorySellSelection. That component calls back into this class by method name. After an
 * optional high-grade confirmation, a queued ShowSellSelectedPopupMessage opens SellSelectPopup.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InventoryPopup : ItemListComponent
{
	[SerializeField]
	private ItemInfoUnit itemInfo;

	[SerializeField]
	private UILabel itemCount;

	[SerializeField]
	private GameObject SelectSellItemButton;

	[SerializeField]
	private GameObject CancelSelectButton;

	[SerializeField]
	private GameObject SellFilterButton;

	[SerializeField]
	private GameObject ItemNotSelected;

	[SerializeField]
	private InventorySellSelection SellSelection;

	[SerializeField]
	private GameObject ExpandInvenButton;

	[SerializeField]
	private GameObject ExpandInvenDisabledButton;

	[SerializeField]
	private SellSelectedPopup SellSelectPopup;

	/// <summary>
	/// Objects that only apply to equipment: RefreshEquipList turns them all on and
	/// RefreshUsableList turns them all off.
	/// </summary>
	[SerializeField]
	private List<GameObject> EquipInvenObjects = new List<GameObject>();

	/// <summary>
	/// OnTab sets this to true when an equipment tab is shown and to false for the usable tab.
	/// ClearAllNewFlags reads it when the popup closes.
	/// </summary>
	private bool bVisitEquip;

	private bool bVisitUsable;

	protected override void OnEnable()
	{
		base.OnEnable();
		SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);
	}

	private void Awake()
	{
		base.panelType = PanelType.FullScreen;
		MessagingSystem.Instance.AttachListener(typeof(EquipmentSellMessage), new MessageHandlerDelegate(HandleEquipmentSellMessage));
		MessagingSystem.Instance.AttachListener(typeof(ConsumableSellMessage), new MessageHandlerDelegate(HandleConsumableSellMessage));
		MessagingSystem.Instance.AttachListener(typeof(RefreshInventoryMessage), new MessageHandlerDelegate(HandleRefreshInventoryMessage));
		MessagingSystem.Instance.AttachListener(typeof(EquipmentElevationCompleteMessage), new MessageHandlerDelegate(HandleEquipmentElevationCompleteMessage));
		MessagingSystem.Instance.AttachListener(typeof(ShopBuyMessage), new MessageHandlerDelegate(HandleShopBuyMessage));
		MessagingSystem.Instance.AttachListener(typeof(ShowSellSelectedPopupMessage), new MessageHandlerDelegate(HandleShowSellSelectPopupMessage));
		MessagingSystem.Instance.AttachListener(typeof(InventorySyncedMessage), new MessageHandlerDelegate(HandleInventorySyncedMessage));
		bVisitEquip = false;
		bVisitUsable = false;
		// The usable tab's disabled overlay starts hidden so the tab can be clicked. Sell mode
		// shows the overlay, which blocks switching tabs while equipment is being picked.
		InventoryTabButton inventoryTabButton = base.TabButtons.Find((InventoryTabButton btn) => btn.category == InventoryTabCategory.UsableItem);
		if (inventoryTabButton != null && inventoryTabButton.DisabledButton != null)
		{
			inventoryTabButton.DisabledButton.SetActive(false);
		}
		// Starting on EquipAll means the first Show opens an equipment list. Later calls to Show
		// reopen whichever tab was last current.
		currentTab = InventoryTabCategory.EquipAll;
		SelectSellItemButton.SetActive(true);
		SellFilterButton.SetActive(true);
		CancelSelectButton.SetActive(false);
		SellSelection.gameObject.SetActive(false);
		ExpandInvenButton.SetActive(true);
		ExpandInvenDisabledButton.SetActive(false);
		SellSelectPopup.gameObject.SetActive(false);
	}

	/// <summary>
	/// The selected index is saved before the refresh because RefreshEquipList and
	/// RefreshUsableList end with an info refresh at -1, which resets it. Example: equipment 7 is
	/// selected, the refresh sets the index to -1, and RefreshEquipInfo(7) selects it again if it
	/// still exists; otherwise the not-selected placeholder stays.
	/// </summary>
	private bool HandleInventorySyncedMessage(BaseMessage msg)
	{
		if (msg is InventorySyncedMessage)
		{
			if (currentTab != InventoryTabCategory.UsableItem)
			{
				int num = selectedEquipIdx;
				RefreshEquipList(currentTab);
				RefreshEquipInfo(num);
			}
			else
			{
				int num2 = selectedUsableIdx;
				RefreshUsableList();
				RefreshUsableInfo(num2);
			}
			return true;
		}
		return false;
	}

	private void OnDestroy()
	{
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(EquipmentSellMessage), new MessageHandlerDelegate(HandleEquipmentSellMessage));
			MessagingSystem.Instance.DetachListener(typeof(ConsumableSellMessage), new MessageHandlerDelegate(HandleConsumableSellMessage));
			MessagingSystem.Instance.DetachListener(typeof(RefreshInventoryMessage), new MessageHandlerDelegate(HandleRefreshInventoryMessage));
			MessagingSystem.Instance.DetachListener(typeof(EquipmentElevationCompleteMessage), new MessageHandlerDelegate(HandleEquipmentElevationCompleteMessage));
			MessagingSystem.Instance.DetachListener(typeof(ShopBuyMessage), new MessageHandlerDelegate(HandleShopBuyMessage));
			MessagingSystem.Instance.DetachListener(typeof(ShowSellSelectedPopupMessage), new MessageHandlerDelegate(HandleShowSellSelectPopupMessage));
			MessagingSystem.Instance.DetachListener(typeof(InventorySyncedMessage), new MessageHandlerDelegate(HandleInventorySyncedMessage));
		}
	}

	public override void Show()
	{
		base.Show();
		Init(currentTab, false, true, null);
		// The same resource-button message is sent on both Show and Hide.
		MessagingSystem.Instance.TriggerMessage(new AccountResourceActivateButtonsMessage());
	}

	public override void Hide()
	{
		base.Hide();
		MessagingSystem.Instance.TriggerMessage(new AccountResourceActivateButtonsMessage());
	}

	protected override void OnBackButtonPressed()
	{
		OnClickBack();
	}

	private bool HandleEquipmentSellMessage(BaseMessage msg)
	{
		EquipmentSellMessage equipmentSellMessage = msg as EquipmentSellMessage;
		if (equipmentSellMessage != null)
		{
			OnEquipSell(equipmentSellMessage.GetGainString());
			return true;
		}
		return false;
	}

	private bool HandleConsumableSellMessage(BaseMessage msg)
	{
		ConsumableSellMessage consumableSellMessage = msg as ConsumableSellMessage;
		if (consumableSellMessage != null)
		{
			OnInvenSell(consumableSellMessage.Gain);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Rebuilds whichever tab is current, through the same path as a tab click.
	/// </summary>
	private bool HandleRefreshInventoryMessage(BaseMessage msg)
	{
		OnTab();
		return true;
	}

	private bool HandleEquipmentElevationCompleteMessage(BaseMessage msg)
	{
		RefreshEquipList(currentTab);
		return true;
	}

	/// <summary>
	/// If any bought object has kind 11 or 12, this plays the expand cutscene and adds icon slots
	/// up to the new capacity. Example: 40 icons with EquipInvenMax 50 creates 10. The equipment
	/// list is refreshed in every case, even when the message is not a ShopBuyMessage.
	/// </summary>
	private bool HandleShopBuyMessage(BaseMessage msg)
	{
		ShopBuyMessage shopBuyMessage = msg as ShopBuyMessage;
		if (shopBuyMessage != null)
		{
			bool flag = false;
			foreach (CommonObjectInfo newObject in shopBuyMessage.NewObjectList)
			{
				if (newObject.Kind == 12 || newObject.Kind == 11)
				{
					flag = true;
					break;
				}
			}
			if (flag)
			{
				SceneManager.Instance.ShowPopup<InventoryExpandCutscene>(PopupType.InventoryExpandCutscene, delegate(InventoryExpandCutscene cutscene)
				{
					cutscene.transform.localScale = new Vector3(360f, 360f, 360f);
					cutscene.gameObject.SetActive(true);
				}, false);
				if (currentItemIconList.Count < GamePlayer.Instance.EquipInvenMax)
				{
					int quantity = GamePlayer.Instance.EquipInvenMax - currentItemIconList.Count;
					CreateInventoryItemIcons(quantity);
				}
			}
		}
		RefreshEquipList(currentTab);
		return true;
	}

	private bool HandleShowSellSelectPopupMessage(BaseMessage msg)
	{
		if (msg is ShowSellSelectedPopupMessage showSellSelectedPopupMessage && showSellSelectedPopupMessage.SelectList != null)
		{
			ShowSellSelectPopup(showSellSelectedPopupMessage.SelectList);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Icon names carry the index after a prefix, so "EquipList_12" gives 12. Names starting with
	/// "Empty" clear the detail panel. The new badge is cleared on any EquipList_ or UsableList_
	/// click, even if the number fails to parse.
	/// </summary>
	private void OnClickItemIcon()
	{
		string name = UICamera.currentTouch.current.name;
		GameObject current = UICamera.currentTouch.current;
		if (name.StartsWith("EquipList_"))
		{
			if (int.TryParse(name.Substring("EquipList_".Length), out int equipIdx))
			{
				SoundEffectManager.Instance.PlayClip("sfx_click", true);
				if (SellSelection.gameObject.activeInHierarchy)
				{
					// Locked equipment cannot be added to the sell selection, so the click is
					// ignored.
					if (GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(equipIdx, out PlayerEquipItem item) && item.IsLocked)
					{
						return;
					}
					// SelectItem returns true when the index was already in the list (and is now
					// removed), or when the list is full. So !isSelected is the highlight to show:
					// the first click on 12 turns it on, a second click turns it off, and a click
					// when the list is full leaves it off.
					bool isSelected = SellSelection.SelectItem(equipIdx);
					SetSelected(!isSelected, equipIdx);
					RefreshEquipInfo(-1);
				}
				else
				{
					RefreshEquipInfo(equipIdx);
				}
			}
			current.GetComponent<ItemIconUI>().SetNew(false);
		}
		else if (name.StartsWith("EmptyEquip_"))
		{
			RefreshEquipInfo(-1);
		}
		else if (name.StartsWith("UsableList_"))
		{
			if (int.TryParse(name.Substring("UsableList_".Length), out int index))
			{
				SoundEffectManager.Instance.PlayClip("sfx_click", true);
				RefreshUsableInfo(index);
			}
			current.GetComponent<ItemIconUI>().SetNew(false);
		}
		else if (name.StartsWith("EmptyUsable_"))
		{
			RefreshUsableInfo(-1);
		}
	}

	/// <summary>
	/// New flags are cleared first, while bVisitEquip still reflects the last tab. Sell mode is
	/// then cancelled so the selection and the blocked tab are reset before the popup hides.
	/// </summary>
	public void OnClickBack()
	{
		ClearAllNewFlags();
		OnClickCancelSelect();
		Hide();
		MessagingSystem.Instance.TriggerMessage(new RefreshMainBottomNotiMessage());
	}

	/// <summary>
	/// The grid and scroll view are off while the list is rebuilt, then turned back on,
	/// repositioned and reset so the new content lays out from the start. The highlight of the
	/// other kind's selected index is cleared before the switch.
	/// </summary>
	public override void OnTab()
	{
		base.OnTab();
		ItemListGrid.gameObject.SetActive(false);
		ItemListScrollView.gameObject.SetActive(false);
		if (currentTab == InventoryTabCategory.UsableItem)
		{
			bVisitEquip = false;
			bVisitUsable = true;
			SetSelected(false, selectedEquipIdx);
			RefreshUsableList();
		}
		else
		{
			bVisitEquip = true;
			bVisitUsable = false;
			SetSelected(false, selectedUsableIdx);
			RefreshEquipList(currentTab);
		}
		ItemListGrid.gameObject.SetActive(true);
		ItemListScrollView.gameObject.SetActive(true);
		ItemListGrid.Reposition();
		ItemListScrollView.ResetPosition();
	}

	/// <summary>
	/// The sell selection is passed to the base class only while sell mode is active; otherwise
	/// null is passed. The count label reads "owned/max", for example "35/50". The call ends with
	/// RefreshEquipInfo(-1), so no item stays selected after a refresh.
	/// </summary>
	protected override void RefreshEquipList(InventoryTabCategory category)
	{
		SetSelected(false, selectedEquipIdx);
		InventoryTabCategory category2 = category;
		List<int> list;
		if (!SellSelection.gameObject.activeInHierarchy)
		{
			list = null;
		}
		else
		{
			List<int> selectedItemList = SellSelection.SelectedItemList;
			list = selectedItemList;
		}
		base.RefreshEquipList(category2, list);
		EquipInvenObjects.ForEach(delegate(GameObject obj)
		{
			obj.SetActive(true);
		});
		SelectSellItemButton.SetActive(!SellSelection.gameObject.activeInHierarchy);
		CancelSelectButton.SetActive(SellSelection.gameObject.activeInHierarchy);
		SellFilterButton.SetActive(true);
		itemCount.gameObject.SetActive(true);
		itemCount.text = $"{GamePlayer.Instance.InvenEquipComponent.Count}/{GamePlayer.Instance.EquipInvenMax}";
		RefreshEquipInfo(-1);
	}

	/// <summary>
	/// An index of -1, or one the inventory does not hold, shows the not-selected placeholder. The
	/// order is: remove the old highlight, set the usable index to -1, store the new index, mark it
	/// checked (only when it is not -1), then highlight it.
	/// </summary>
	private void RefreshEquipInfo(int equipIdx)
	{
		if (itemInfo == null)
		{
			return;
		}
		if (GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(equipIdx, out PlayerEquipItem item))
		{
			ItemData itemData = ItemDataRepository.Instance.Find(item.ItemId);
			itemInfo.gameObject.SetActive(true);
			itemInfo.InitForEquip(item, 0);
			ItemNotSelected.SetActive(false);
		}
		else
		{
			itemInfo.gameObject.SetActive(false);
			ItemNotSelected.SetActive(true);
		}
		SetSelected(false, selectedEquipIdx);
		selectedUsableIdx = -1;
		selectedEquipIdx = equipIdx;
		if (selectedEquipIdx != -1)
		{
			GamePlayer.Instance.SetEquipChecked(selectedEquipIdx);
		}
		SetSelected(true, selectedEquipIdx);
	}

	/// <summary>
	/// Only indexes above 0 are handled, so -1 does nothing. The icon is found by matching the
	/// index stored with it in currentItemIconList. The sell highlight changes only while the sell
	/// selection is active, while the normal highlight changes every time.
	/// </summary>
	protected override void SetSelected(bool isSelected, int equipIdx)
	{
		if (equipIdx > 0)
		{
			KeyValuePair<ItemIconUI, int> keyValuePair = currentItemIconList.FirstOrDefault((KeyValuePair<ItemIconUI, int> pair) => pair.Value == equipIdx);
			if (keyValuePair.Key != null)
			{
				if (SellSelection.isActiveAndEnabled)
				{
					keyValuePair.Key.SetSellSelected(isSelected);
				}
				keyValuePair.Key.SetSelected(isSelected);
			}
		}
	}

	/// <summary>
	/// Hides the equipment-only objects, the sell buttons and the count label, then clears the
	/// detail panel with -1.
	/// </summary>
	protected override void RefreshUsableList()
	{
		base.RefreshUsableList();
		EquipInvenObjects.ForEach(delegate(GameObject obj)
		{
			obj.SetActive(false);
		});
		SelectSellItemButton.SetActive(false);
		CancelSelectButton.SetActive(false);
		SellFilterButton.SetActive(false);
		SetSelected(false, selectedUsableIdx);
		itemCount.gameObject.SetActive(false);
		RefreshUsableInfo(-1);
	}

	/// <summary>
	/// Mirrors RefreshEquipInfo for usable items: the equipment index is set to -1 and the usable
	/// index takes the new value.
	/// </summary>
	private void RefreshUsableInfo(int usableIdx)
	{
		if (itemInfo == null)
		{
			return;
		}
		CommonItemObject item = null;
		if (GamePlayer.Instance.InvenCommonItemComponent.TryGetInvenItem(usableIdx, out item))
		{
			itemInfo.gameObject.SetActive(true);
			itemInfo.InitForCommonObject(item, usableIdx);
			ItemNotSelected.SetActive(false);
		}
		else
		{
			itemInfo.gameObject.SetActive(false);
			ItemNotSelected.SetActive(true);
		}
		SetSelected(false, selectedUsableIdx);
		selectedEquipIdx = -1;
		selectedUsableIdx = usableIdx;
		SetSelected(true, selectedUsableIdx);
	}

	/// <summary>
	/// Runs only if an equipment tab was the last one shown. Each equipment index currently flagged
	/// new is marked checked.
	/// </summary>
	private void ClearAllNewFlags()
	{
		if (bVisitEquip)
		{
			foreach (int index in GamePlayer.Instance.InvenEquipComponent.Indexes)
			{
				if (GamePlayer.Instance.IsEquipNew(index))
				{
					GamePlayer.Instance.SetEquipChecked(index);
				}
			}
		}
	}

	/// <summary>
	/// Waits until the end of the frame before reading the grid's children. For each child not
	/// named "Empty..." whose "Scroll View/Grid" has children, it moves the ones named "grade..."
	/// up to that child. The loop runs backwards because reparenting removes children from the grid
	/// and shifts the later indexes.
	/// </summary>
	private IEnumerator ChangeGradeParents(Transform trGrid)
	{
		yield return new WaitForEndOfFrame();
		if (trGrid != null)
		{
			int childCount = trGrid.childCount;
			for (int i = 0; i < childCount; i++)
			{
				Transform child = trGrid.GetChild(i);
				if (!(child != null) || child.name.StartsWith("Empty") || child.FindChild("Scroll View/Grid").childCount <= 0)
				{
					continue;
				}
				int childCount2 = child.FindChild("Scroll View/Grid").childCount;
				for (int num = childCount2 - 1; num >= 0; num--)
				{
					Transform child2 = child.FindChild("Scroll View/Grid").GetChild(num);
					if (child2.name.StartsWith("grade"))
					{
						child2.parent = child;
					}
				}
			}
		}
	}

	/// <summary>
	/// The gain popup appears only when the gain text is not empty. All icon highlights are cleared
	/// before the list is rebuilt.
	/// </summary>
	public void OnEquipSell(string gainString)
	{
		if (!string.IsNullOrEmpty(gainString))
		{
			SceneManager.Instance.ShowConfirmPopup(10404, gainString, string.Empty, null);
		}
		foreach (KeyValuePair<ItemIconUI, int> currentItemIcon in currentItemIconList)
		{
			currentItemIcon.Key.SetSelected(false);
		}
		RefreshEquipList(currentTab);
	}

	/// <summary>
	/// With gain text, popup 10404 shows it; with no gain, popup 10405 is shown with no text. The
	/// usable list is always refreshed afterwards.
	/// </summary>
	public void OnInvenSell(GainInfo gain)
	{
		if (gain != null && !string.IsNullOrEmpty(gain.Stringify()))
		{
			SceneManager.Instance.ShowConfirmPopup(10404, gain.Stringify(), string.Empty, null);
		}
		else
		{
			SceneManager.Instance.ShowConfirmPopup(10405, string.Empty, string.Empty, null);
		}
		RefreshUsableList();
	}

	public void OnClickExpandInventory()
	{
		SceneManager.Instance.ShowEquipInvenExpandPopup();
	}

	/// <summary>
	/// Marks every equipment index checked without testing IsEquipNew and without depending on
	/// bVisitEquip.
	/// </summary>
	private void SetAllEquipsClearNew()
	{
		List<int> list = GamePlayer.Instance.InvenEquipComponent.Indexes.ToList();
		for (int i = 0; i < list.Count; i++)
		{
			GamePlayer.Instance.SetEquipChecked(list[i]);
		}
	}

	/// <summary>
	/// Enters sell mode: clears the detail panel, swaps the select and cancel buttons, shows the
	/// selection panel, blocks the usable tab and shows the expand button's disabled form.
	/// </summary>
	public void OnClickSelectSellItem()
	{
		RefreshEquipInfo(-1);
		SelectSellItemButton.SetActive(false);
		CancelSelectButton.SetActive(true);
		SellSelection.gameObject.SetActive(true);
		InventoryTabButton inventoryTabButton = base.TabButtons.Find((InventoryTabButton btn) => btn.category == InventoryTabCategory.UsableItem);
		if (inventoryTabButton != null && inventoryTabButton.DisabledButton != null)
		{
			inventoryTabButton.DisabledButton.SetActive(true);
		}
		ExpandInvenButton.SetActive(false);
		ExpandInvenDisabledButton.SetActive(true);
		ItemNotSelected.SetActive(false);
	}

	/// <summary>
	/// SellSelection.Clear removes the highlights of the chosen icons before the list is emptied,
	/// so it must run before the panel is deactivated.
	/// </summary>
	public void OnClickCancelSelect()
	{
		SelectSellItemButton.SetActive(true);
		CancelSelectButton.SetActive(false);
		SellSelection.Clear();
		SellSelection.gameObject.SetActive(false);
		InventoryTabButton inventoryTabButton = base.TabButtons.Find((InventoryTabButton btn) => btn.category == InventoryTabCategory.UsableItem);
		if (inventoryTabButton != null && inventoryTabButton.DisabledButton != null)
		{
			inventoryTabButton.DisabledButton.SetActive(false);
		}
		ItemNotSelected.SetActive(true);
		ExpandInvenButton.SetActive(true);
		ExpandInvenDisabledButton.SetActive(false);
	}

	/// <summary>
	/// Called by name through SceneManager.SendMessage from InventorySellSelection, so renaming it
	/// breaks those calls.
	/// </summary>
	private void UnselectSellSelectedItem(List<int> itemIdxList)
	{
		foreach (int item in itemIdxList)
		{
			SetSelected(false, item);
		}
	}

	/// <summary>
	/// Also called by name from InventorySellSelection. An empty selection does nothing. If any
	/// chosen item reaches the high grade, the opening waits for the OK/cancel confirmation.
	/// </summary>
	private void ShowSellSelectedItemsPopup()
	{
		if (SellSelection.SelectedItemList.Count > 0)
		{
			if (ContainsHighGradeEquip(SellSelection.SelectedItemList))
			{
				SceneManager.Instance.ShowOkCancelPopup(10406, new EventDelegate(ShowSellSelectedItemsPopupConfirmed), null, null, CurrencyType.CURRENCY_NONE, 0, null, false, true);
			}
			else
			{
				ShowSellSelectedItemsPopupConfirmed();
			}
		}
	}

	/// <summary>
	/// The message is queued rather than triggered. HandleShowSellSelectPopupMessage handles it and
	/// opens the popup with the same list instance.
	/// </summary>
	private void ShowSellSelectedItemsPopupConfirmed()
	{
		MessagingSystem.Instance.QueueMessage(new ShowSellSelectedPopupMessage(SellSelection.SelectedItemList));
	}

	private void ShowSellSelectPopup(List<int> selectList)
	{
		SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);
		SellSelectPopup.gameObject.SetActive(true);
		SellSelectPopup.Init(selectList);
	}

	/// <summary>
	/// Returns true if any index still in the inventory has grade 4 or above. Indexes the inventory
	/// does not hold are skipped.
	/// </summary>
	public static bool ContainsHighGradeEquip(List<int> SellItemIndex)
	{
		foreach (int item in SellItemIndex)
		{
			if (GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(item, out PlayerEquipItem item2) && (int)item2.Grade >= 4)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Leaves sell mode before opening the filter popup, which receives the current tab.
	/// </summary>
	public void OnClickShowFilter()
	{
		OnClickCancelSelect();
		SceneManager.Instance.ShowPopup<SellFilterPopup>(PopupType.InventorySellFilter, delegate(SellFilterPopup popup)
		{
			popup.Show(currentTab);
		}, false);
	}
}
