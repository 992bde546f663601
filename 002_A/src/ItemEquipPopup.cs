/*
 * Full-screen list for choosing equipment for one hero slot. Init records the hero and slot, fills
 * a popup for the currently equipped item, and opens the base list on the slot's tab with
 * OnClickItem as the click handler. OnTab and RefreshEquipList rebuild the icon grid from the
 * player's inventory in the current sort order, and clicking an icon opens a second popup for that
 * item. Listeners attached in Awake redraw or re-run Init when inventory, elevation, sale or
 * refresh messages arrive.
 */
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using Assets.GameClient.Script.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Sent to make an open ItemEquipPopup re-run Init with its stored slot and hero.
/// </summary>
internal class ItemEquipPopupRefreshMessage : BaseMessage
{
}

public class ItemEquipPopup : ItemListComponent
{
	private void Awake()
	{
		this.panelType = PanelType.FullScreen;
		MessagingSystem.Instance.AttachListener(typeof(RefreshInventoryMessage), new MessageHandlerDelegate(this.HandleRefreshInventoryMessage));
		MessagingSystem.Instance.AttachListener(typeof(EquipmentElevationCompleteMessage), new MessageHandlerDelegate(this.HandleEquipmentElevationCompleteMessage));
		MessagingSystem.Instance.AttachListener(typeof(EquipmentSellMessage), new MessageHandlerDelegate(this.HandleEquipmentSellMessage));
		MessagingSystem.Instance.AttachListener(typeof(ItemEquipPopupRefreshMessage), new MessageHandlerDelegate(this.HandleItemEquipPopupRefreshMessage));
		// Both info popups are created once from prefabs under their anchor objects. They must
		// exist before Init or OnTab runs, since those methods call them without checks.
		if (this.EquippedItemInfoPopup == null)
		{
			GameObject gameObject = NGUITools.AddChild(this.EquippedItemPosition, this.ItemInfoPopupPrefab);
			this.EquippedItemInfoPopup = gameObject.GetComponent<ItemInfoPopup>();
		}
		if (this.SelectedItemInfoPopup == null)
		{
			GameObject gameObject2 = NGUITools.AddChild(this.SelectedItemPosition, this.ItemEquipSelectedPopupPrefab);
			this.SelectedItemInfoPopup = gameObject2.GetComponent<ItemInfoPopup>();
		}
		this.showEquipped = false;
		this.showEquipsForEnchant = false;
		// Grade order is the starting sort; OnToggleSort switches between it and the hero-relevant
		// order.
		this.sortingFunc = new Func<ICollection<PlayerEquipItem>, IList<PlayerEquipItem>>(this.SortByGrade);
	}

	private void OnDestroy()
	{
		// The same four handlers are detached only while the messaging singleton is still alive.
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(RefreshInventoryMessage), new MessageHandlerDelegate(this.HandleRefreshInventoryMessage));
			MessagingSystem.Instance.DetachListener(typeof(EquipmentElevationCompleteMessage), new MessageHandlerDelegate(this.HandleEquipmentElevationCompleteMessage));
			MessagingSystem.Instance.DetachListener(typeof(EquipmentSellMessage), new MessageHandlerDelegate(this.HandleEquipmentSellMessage));
			MessagingSystem.Instance.DetachListener(typeof(ItemEquipPopupRefreshMessage), new MessageHandlerDelegate(this.HandleItemEquipPopupRefreshMessage));
		}
	}

	private bool HandleRefreshInventoryMessage(BaseMessage msg)
	{
		this.OnTab();
		return true;
	}

	private bool HandleEquipmentElevationCompleteMessage(BaseMessage msg)
	{
		this.Init(this.currentSlot, this.HeroIndex);
		return true;
	}

	private bool HandleEquipmentSellMessage(BaseMessage msg)
	{
		EquipmentSellMessage equipmentSellMessage = msg as EquipmentSellMessage;
		if (equipmentSellMessage != null && this.SelectedItemInfoPopup != null)
		{
			// A confirm popup reporting the gain appears only when gold or magic stone points were
			// gained. The selected item popup closes either way.
			if (equipmentSellMessage.GainGold > 0 || equipmentSellMessage.GainMagicStonePoint > 0)
			{
				string systemString = equipmentSellMessage.GetGainString();
				SceneManager.Instance.ShowConfirmPopup(10404, systemString, string.Empty, null, null, CurrencyType.CURRENCY_NONE, 0, null);
			}
			this.SelectedItemInfoPopup.OnClickClose();
		}
		return true;
	}

	private bool HandleItemEquipPopupRefreshMessage(BaseMessage msg)
	{
		this.Init(this.currentSlot, this.HeroIndex);
		return true;
	}

	protected override void OnBackButtonPressed()
	{
		this.OnClickClose();
	}

	public void Init(ItemSlot slot, int heroIndex)
	{
		// Any exception raised during this setup is caught and reported through confirm popup
		// 10004.
		try
		{
			this.HeroIndex = heroIndex;
			this.currentSlot = slot;
			PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(heroIndex);
			if (playerHero != null)
			{
				this.heroId = playerHero.HeroId;
			}
			// Slots are counted from Weapon, so the weapon slot reads ItemIndexList[0]. An index
			// of 0 or less is treated as an empty slot by SetEmptyLabel.
			int num = playerHero.ItemIndexList[(int)(slot - ItemSlot.Weapon)];
			this.EquippedItemInfoPopup.Init(num, this.HeroIndex, slot, GameData.UITextRepository.Instance.GetText(17201), new EventDelegate(this, "OnClickClose"));
			this.SetEmptyLabel(num, slot);
			this.SelectedItemInfoPopup.gameObject.SetActive(false);
			this.SelectedItemBackScreen.SetActive(false);
			base.Init(ItemListComponent.ItemSlotToInventoryTabCategory(slot), false, false, new EventDelegate(new EventDelegate.Callback(this.OnClickItem)));
		}
		catch
		{
			SceneManager.Instance.ShowConfirmPopup(10004, string.Empty, string.Empty, null, null, CurrencyType.CURRENCY_NONE, 0, null);
		}
	}

	public void OnClickClose()
	{
		base.Hide();
	}

	public void OnClickCloseSelected()
	{
		this.SelectedItemBackScreen.SetActive(false);
		this.SelectedItemInfoPopup.gameObject.SetActive(false);
	}

	public override void OnTab()
	{
		base.OnTab();
		// The grid and scroll view stay inactive while the equipped popup and icons are rebuilt,
		// then are reactivated and repositioned. If the hero cannot be found, the method returns
		// with them still inactive.
		this.ItemListGrid.gameObject.SetActive(false);
		this.ItemListScrollView.gameObject.SetActive(false);
		// The slot follows the tab, so switching tabs also changes which slot the equipped popup
		// and the empty label describe.
		this.currentSlot = ItemListComponent.InventoryTabCategoryToItemSlot(this.currentTab);
		int num = 0;
		PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(this.HeroIndex);
		if (playerHero == null)
		{
			return;
		}
		num = playerHero.FindItemIndex(this.currentSlot);
		this.SetEmptyLabel(num, this.currentSlot);
		this.EquippedItemInfoPopup.Init(num, this.HeroIndex, this.currentSlot, GameData.UITextRepository.Instance.GetText(17201), new EventDelegate(this, "OnClickClose"));
		this.RefreshEquipList(this.currentTab);
		this.ItemListGrid.gameObject.SetActive(true);
		this.ItemListScrollView.gameObject.SetActive(true);
		this.ItemListGrid.Reposition();
		this.ItemListScrollView.ResetPosition();
	}

	protected override void RefreshEquipList(ItemListComponent.InventoryTabCategory category)
	{
		// The tab category value is reused as an ItemSlot. Categories past Accessory are not
		// equipment slots and leave the list untouched.
		ItemSlot itemSlot = (ItemSlot)category;
		if (itemSlot > ItemSlot.Accessory)
		{
			return;
		}
		Dictionary<int, PlayerEquipItem> equips = GamePlayer.Instance.InvenEquipComponent.GetEquips(itemSlot, this.showEquipped, this.showEquipsForEnchant, true);
		// This step only adds icons. For example, with 7 icons and 10 equips, 3 more are created;
		// surplus icons are hidden in the loop below.
		if (this.currentItemIconList.Count < equips.Count)
		{
			int iconCount = equips.Count - this.currentItemIconList.Count;
			this.CreateInventoryItemIcons(iconCount);
		}
		IList<PlayerEquipItem> list = this.sortingFunc(equips.Values);
		int num = 0;
		// Keys are copied so the dictionary can be written to inside the loop. Icons below the
		// item count show sorted items; those below EquipInvenMax show empty frames on the armor
		// tab or are hidden otherwise; the rest are hidden. Example: 3 items, 6 icons,
		// EquipInvenMax 5 gives icons 0–2 filled, 3–4 empty frames or hidden, and 5 hidden.
		foreach (ItemIconUI itemIconUI in this.currentItemIconList.Keys.ToList<ItemIconUI>())
		{
			UIScrollViewItem component = itemIconUI.GetComponent<UIScrollViewItem>();
			if (num < list.Count)
			{
				itemIconUI.gameObject.SetActive(true);
				if (component != null)
				{
					component.enabled = true;
				}
				PlayerEquipItem playerEquipItem = list[num];
				itemIconUI.name = "EquipList_" + playerEquipItem.ItemIndex;
				// The icon's entry now records the inventory index it displays, and the icon's
				// name carries the same index.
				this.currentItemIconList[itemIconUI] = playerEquipItem.ItemIndex;
				VALMEBEX.GameLogic.Data.ItemData itemData = null;
				if (ItemDataRepository.Instance.TryGetValue(playerEquipItem.ItemId, out itemData))
				{
					bool isNew = GamePlayer.Instance.IsEquipNew(playerEquipItem.ItemIndex);
					itemIconUI.Init((int)itemData.Grade, itemData.IconName, itemData.LocalEquipName, string.Empty, playerEquipItem.IsLocked, playerEquipItem.EnchantCount, isNew, string.Empty, true);
					itemIconUI.SetClass(itemData.SpecialOptionHeroType);
					ItemIconUI.DisplayEquipOriginGachaEffect(itemIconUI.transform, itemData);
				}
				else
				{
					// An item whose data is missing is shown as an empty icon, unregistered from
					// the scroll view and cleared of its selection and sell marks.
					itemIconUI.InitEmpty();
					if (component != null)
					{
						this.ItemListScrollView.UnregisterItem(component);
						component.enabled = true;
					}
					itemIconUI.SetSelected(false);
					itemIconUI.SetSellSelected(false);
				}
			}
			else if (num < GamePlayer.Instance.EquipInvenMax)
			{
				if (category == ItemListComponent.InventoryTabCategory.EquipArmor)
				{
					itemIconUI.gameObject.SetActive(true);
					itemIconUI.InitEmpty();
					if (component != null)
					{
						this.ItemListScrollView.UnregisterItem(component);
						component.enabled = true;
					}
					itemIconUI.SetSelected(false);
					itemIconUI.SetSellSelected(false);
				}
				else
				{
					if (component != null)
					{
						this.ItemListScrollView.UnregisterItem(component);
						component.enabled = true;
					}
					itemIconUI.gameObject.SetActive(false);
				}
			}
			else
			{
				if (component != null)
				{
					this.ItemListScrollView.UnregisterItem(component);
					component.enabled = true;
				}
				itemIconUI.gameObject.SetActive(false);
			}
			num++;
		}
		this.ItemListGrid.Reposition();
		this.ItemListScrollView.ResetPosition();
	}

	private void OnClickItem()
	{
		this.SelectedItemInfoPopup.gameObject.SetActive(true);
		this.SelectedItemBackScreen.SetActive(true);
		// The base list turns the touched object back into an item index, which is then shown in
		// the selected popup.
		int itemIndex = base.GetItemIndex(UICamera.currentTouch.current);
		// EventDelegate binds OnClickCloseSelected by name, so renaming that method would break
		// the close button without a compile error.
		this.SelectedItemInfoPopup.Init(itemIndex, this.HeroIndex, this.currentSlot, GameData.UITextRepository.Instance.GetText(17202), new EventDelegate(this, "OnClickCloseSelected"));
	}

	private void SetEmptyLabel(int equipItemIndex, ItemSlot slot)
	{
		// Example: slot value 2 fills text 17203 with text 10122, the slot's name. Any positive
		// index clears the label instead.
		if (equipItemIndex <= 0)
		{
			this.EmptyLabel.text = GameData.UITextRepository.Instance.GetText(17203, new string[]
			{
				GameData.UITextRepository.Instance.GetText(10120 + (int)slot)
			});
		}
		else
		{
			this.EmptyLabel.text = string.Empty;
		}
	}

	private IList<PlayerEquipItem> SortByRelevant(ICollection<PlayerEquipItem> items)
	{
		// Relevance is computed for heroId, which Init sets from the hero found by its index.
		return SortingService.CreateListSortedByRelevant(items, this.heroId);
	}

	private IList<PlayerEquipItem> SortByGrade(ICollection<PlayerEquipItem> items)
	{
		return SortingService.CreateListSortedByGrade(items);
	}

	public void OnToggleSort()
	{
		// Delegates compare equal when they wrap the same method on the same object, so a freshly
		// built SortByRelevant delegate matches the stored one. Each toggle swaps the order and
		// redraws only the list.
		if (this.sortingFunc == new Func<ICollection<PlayerEquipItem>, IList<PlayerEquipItem>>(this.SortByRelevant))
		{
			this.sortingFunc = new Func<ICollection<PlayerEquipItem>, IList<PlayerEquipItem>>(this.SortByGrade);
		}
		else
		{
			this.sortingFunc = new Func<ICollection<PlayerEquipItem>, IList<PlayerEquipItem>>(this.SortByRelevant);
		}
		this.RefreshEquipList(this.currentTab);
	}

	[SerializeField]
	private GameObject EquippedItemPosition;

	[SerializeField]
	private GameObject SelectedItemPosition;

	[SerializeField]
	private UILabel EmptyLabel;

	[SerializeField]
	private GameObject SelectedItemBackScreen;

	[SerializeField]
	private GameObject ItemInfoPopupPrefab;

	[SerializeField]
	private GameObject ItemEquipSelectedPopupPrefab;

	private ItemInfoPopup EquippedItemInfoPopup;

	private ItemInfoPopup SelectedItemInfoPopup;

	private int HeroIndex;

	private int heroId;

	private ItemSlot currentSlot;

	private Func<ICollection<PlayerEquipItem>, IList<PlayerEquipItem>> sortingFunc;
}
