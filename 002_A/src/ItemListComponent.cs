/*
 * Builds the base inventory panel: a scrollable grid listing either the equipment of one slot or
 * the usable common items, rebuilt whenever an InventorySyncedMessage arrives. Icons come from a
 * pool that CreateInventoryItemIcons grows. currentItemIconList maps each pooled icon to the
 * inventory index it currently shows, and the shown code only adds to it. Init stores the filters
 * and click handler, tops the pool up to EquipInvenMax and selects the starting tab. Each refresh
 * sorts the filtered items, hands them to pooled icons in key enumeration order, empties or hides
 * the leftover icons and then repositions the grid.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using System.Linq;

public class ItemListComponent : PanelBase
{
	/// <summary>
	/// The order matters: RefreshEquipList casts a category straight to ItemSlot and rejects values
	/// above 5. So the first six values stand for ItemSlot numbers 0–5, and UsableItem (6) never
	/// reaches the equipment query.
	/// </summary>
	public enum InventoryTabCategory
	{
		EquipAll,
		EquipWeapon,
		EquipHelmet,
		EquipArmor,
		EquipShoes,
		EquipAccessory,
		UsableItem
	}

	/// <summary>
	/// CompareGrade checks only for GradeDesc, so GradeAsc and Max both sort in ascending grade
	/// order.
	/// </summary>
	public enum SortingToggle
	{
		GradeDesc,
		GradeAsc,
		Max
	}

	[Serializable]
	public class InventoryTabButton
	{
		public InventoryTabCategory category;
		public GameObject NormalButton;
		public GameObject SelectedButton;
		public GameObject DisabledButton;
	}

	[SerializeField] protected UIScrollView ItemListScrollView;
	[SerializeField] protected UIGrid ItemListGrid;
	[SerializeField] protected List<InventoryTabButton> TabButtons;

	[SerializeField] protected GameObject ItemIconPrefab;

	protected InventoryTabCategory currentTab;
	protected EventDelegate itemIconClickHandler;

	protected int selectedEquipIdx = int.MinValue;
	protected int selectedUsableIdx = int.MinValue;

	// index, itemIconUI object
	protected Dictionary<ItemIconUI, int> currentItemIconList = new Dictionary<ItemIconUI, int>();

	protected bool showEquipped = true;
	protected bool showEquipsForEnchant = true;

	void Awake()
	{
		// This listener is detached in OnDestroy, so a destroyed panel is not refreshed by later
		// messages.
		MessagingSystem.Instance.AttachListener(typeof(InventorySyncedMessage), HandleInventorySyncedMessage);
	}

	void OnDestroy()
	{
		MessagingSystem.Instance.DetachListener(typeof(InventorySyncedMessage), HandleInventorySyncedMessage);
	}

	bool HandleInventorySyncedMessage(BaseMessage msg)
	{
		// Returns true only for an InventorySyncedMessage, after rebuilding whichever list the
		// current tab shows.
		var typedMessage = msg as InventorySyncedMessage;
		if (typedMessage != null)
		{
			if (currentTab != InventoryTabCategory.UsableItem)
			{
				RefreshEquipList(currentTab);
			}
			else
			{
				RefreshUsableList();
			}

			return true;
		}

		return false;
	}

	protected void CreateInventoryItemIcons(int numIconToCreate)
	{
		ItemListGrid.gameObject.SetActive(false);
		ItemListScrollView.gameObject.SetActive(false);

		for (int i = 0 ; i < numIconToCreate ; ++i)
		{
			var go = NGUITools.AddChild(ItemListGrid.gameObject, ItemIconPrefab);
			go.AddComponent<UIDragScrollView>();

			// The shared handler is added only when the prefab has no click handler yet, so a
			// handler already set on the prefab is kept and not joined by a second one.
			if (go.GetComponent<UIEventTrigger>().onClick.Count < 1)
			{
				go.GetComponent<UIEventTrigger>().onClick.Add(itemIconClickHandler);
			}

			var icon = go.GetComponent<ItemIconUI>();
			icon.ShowNew = true;
			icon.ShowLock = true;

			// An icon maps to 0 until a refresh assigns it a real index.
			currentItemIconList.Add(icon, 0);
			icon.gameObject.SetActive(false);
		}

		ItemListGrid.gameObject.SetActive(true);
		ItemListScrollView.gameObject.SetActive(true);
	}

	public virtual void Init(InventoryTabCategory category, bool includeEquipped, bool includeEquipsForEnchant, EventDelegate clickHandler = null)
	{
		showEquipped = includeEquipped;
		showEquipsForEnchant = includeEquipsForEnchant;

		if (clickHandler == null)
		{
			itemIconClickHandler = new EventDelegate(OnClickItemIcon);
		}
		else
		{
			itemIconClickHandler = clickHandler;
		}

		// Tops the pool up to the inventory capacity. For example, a capacity of 50 with 30
		// existing icons creates 20 more.
		if (currentItemIconList.Count < GamePlayer.Instance.EquipInvenMax)
		{
			var numIconToCreate = GamePlayer.Instance.EquipInvenMax - currentItemIconList.Count;
			CreateInventoryItemIcons(numIconToCreate);
		}

		currentTab = category;
		OnTab();
	}

	public virtual void OnTab()
	{
		InventoryTabButton buttonPressed = null;
		// UIButton.current is set only while a button click is being handled; called from Init, it
		// is null and the tab falls back to currentTab.
		if (UIButton.current != null)
		{
			buttonPressed = TabButtons.Find(btn => btn.NormalButton == UIButton.current.gameObject);
		}

		if (buttonPressed == null)
		{
			buttonPressed = TabButtons.Find(btn => btn.category == currentTab);
		}

		// Keep currentTab and button active status are currently active selected.
		currentTab = buttonPressed.category;

		foreach (var button in TabButtons)
		{
			button.NormalButton.SetActive(button.category != buttonPressed.category);
			button.SelectedButton.SetActive(button.category == buttonPressed.category);
		}
	}

	protected virtual void SetSelected(bool isSelected, int equipIdx)
	{
	}

	protected virtual void RefreshEquipList(InventoryTabCategory category)
	{
		RefreshEquipList(category, null);
	}

	protected virtual void RefreshEquipList(InventoryTabCategory category, IEnumerable<int> SellSelectedItemIndex)
	{
		var slot = (ItemSlot)category;
		// UsableItem casts to 6, so it returns here without touching any icon.
		if ((int)slot > 5) return;

		// Filter out equiped items
		var filteredItemIndex = GamePlayer.Instance.InvenEquipComponent.GetEquips(slot, showEquipped, showEquipsForEnchant);

		// Resize scroll view
		if (currentItemIconList.Count < filteredItemIndex.Count)
		{
			var numIconToCreate = filteredItemIndex.Count - currentItemIconList.Count;
			CreateInventoryItemIcons(numIconToCreate);
		}

		// Get SortedIList
		var sortedIndex = new List<PlayerEquipItem>();
		// The comparison sorts the passed list in place and returns that same list.
		sortedIndex = SortEquipItem(filteredItemIndex.Values.ToList());

		// Update Icons
		int idx = 0;
		var list = currentItemIconList.Keys.ToList();

		foreach (var icon in list)
		{
			var uiInfo = icon.GetComponent<UIScrollViewItem>();
			// The first sortedIndex.Count icons show items. Icons below EquipInvenMax show empty
			// slots only on the EquipAll tab, and the rest are hidden. For example, with a
			// capacity of 50 and 12 weapons, the weapon tab shows 12 icons and hides 38, while
			// EquipAll with 12 items shows 12 filled and 38 empty cells.
			if (idx < sortedIndex.Count)
			{
				icon.gameObject.SetActive(true);

				if (uiInfo != null)
				{
					uiInfo.enabled = true;
				}

				var equip = sortedIndex[idx];
				icon.name = "EquipList_" + equip.ItemIndex;
				// Storing ItemIndex here is what lets GetItemIndex map a clicked icon back to the
				// equip.
				currentItemIconList[icon] = equip.ItemIndex;

				ItemData itemData;
				if (ItemDataRepository.Instance.TryGetValue(equip.ItemId, out itemData))
				{
					bool isNewUI = GamePlayer.Instance.IsEquipNew(equip.ItemIndex);
					icon.Init((int)itemData.Grade, itemData.IconName, itemData.LocalEquipName, string.Empty, equip.IsLocked, equip.EnchantCount, isNewUI);
					icon.SetClass(itemData.SpecialOptionHeroType);
					ItemIconUI.DisplayEquipOriginGachaEffect(icon.transform, itemData);
					// Selection flags change only when a non-empty sell set is passed; with null
					// or an empty set, item icons keep their previous selected state.
					if (SellSelectedItemIndex != null && SellSelectedItemIndex.Count() > 0)
					{
						if (SellSelectedItemIndex.Contains(equip.ItemIndex))
						{
							icon.SetSelected(true);
							icon.SetSellSelected(true);
						}
						else
						{
							if (uiInfo != null)
							{
								ItemListScrollView.UnregisterItem(uiInfo);
								uiInfo.enabled = true;
							}
							icon.SetSelected(false);
							icon.SetSellSelected(false);
						}
					}
				}
				else
				{
					icon.InitEmpty();
					if (uiInfo != null)
					{
						ItemListScrollView.UnregisterItem(uiInfo);
						uiInfo.enabled = true;
					}
					icon.SetSelected(false);
					icon.SetSellSelected(false);
				}
			}
			else if (idx < GamePlayer.Instance.EquipInvenMax)
			{
				// 전체 항목 일때만 활성화 한다.
				if (category == InventoryTabCategory.EquipAll)
				{
					icon.gameObject.SetActive(true);
					icon.InitEmpty();
					if (uiInfo != null)
					{
						ItemListScrollView.UnregisterItem(uiInfo);
						uiInfo.enabled = true;
					}
					icon.SetSelected(false);
					icon.SetSellSelected(false);
				}
				else
				{
					if (uiInfo != null)
					{
						ItemListScrollView.UnregisterItem(uiInfo);
						uiInfo.enabled = true;
					}
					icon.gameObject.SetActive(false);
				}
			}
			else
			{
				if (uiInfo != null)
				{
					ItemListScrollView.UnregisterItem(uiInfo);
					uiInfo.enabled = true;
				}
				icon.gameObject.SetActive(false);
			}

			++idx;
		}

		ItemListGrid.Reposition();
		ItemListScrollView.ResetPosition();
	}

	protected List<PlayerEquipItem> SortEquipItem(List<PlayerEquipItem> candidates, SortingToggle sorting = SortingToggle.GradeDesc)
	{
		// Ordering is by grade (highest first by default), then by ItemSlot ascending, then by
		// ItemId ascending. For example, two grade-5 items in slots 3 and 1 put slot 1 first.
		Comparison<PlayerEquipItem> comparison =
		delegate(PlayerEquipItem first, PlayerEquipItem next) {
			var compGrade = CompareGrade(first, next, sorting);
			if (compGrade != 0)
			{
				return compGrade;
			}

			var compItemSlot = CompareItemSlot(first, next);
			if (compItemSlot != 0)
			{
				return compItemSlot;
			}

			return first.ItemId.CompareTo(next.ItemId);
		};

		candidates.Sort(comparison);

		return candidates;
	}

	protected int CompareGrade(PlayerEquipItem first, PlayerEquipItem next, SortingToggle sorting)
	{
		ItemData firstData = null;
		ItemDataRepository.Instance.TryGetValue(first.ItemId, out firstData);
		ItemData nextData = null;
		ItemDataRepository.Instance.TryGetValue(next.ItemId, out nextData);

		// Items missing from the repository sort before every known item, whatever the sort
		// direction.
		if (firstData == null && nextData == null) return 0;
		if (firstData == null) return -1;
		if (nextData == null) return 1;

		if (firstData.Grade > nextData.Grade)
		{
			return sorting == SortingToggle.GradeDesc ? -1 : 1;
		}
		else if (firstData.Grade == nextData.Grade)
		{
			return 0;
		}

		return sorting == SortingToggle.GradeDesc ? 1 : -1;
	}

	protected int CompareItemSlot(PlayerEquipItem first, PlayerEquipItem next)
	{
		ItemData firstData = null;
		ItemDataRepository.Instance.TryGetValue(first.ItemId, out firstData);
		ItemData nextData = null;
		ItemDataRepository.Instance.TryGetValue(next.ItemId, out nextData);

		if (firstData == null && nextData == null) return 0;
		if (firstData == null) return -1;
		if (nextData == null) return 1;

		// Equal data grades fall through to here, which keeps slots together within a grade.
		return firstData.ItemSlot.CompareTo(nextData.ItemSlot);
	}

	protected virtual void RefreshUsableList()
	{
		var filteredItemIndex = GamePlayer.Instance.InvenCommonItemComponent.GetInvenItems(0);

		// The pool grows here too, so a usable list longer than EquipInvenMax still gets an icon
		// for each item.
		if (currentItemIconList.Count < filteredItemIndex.Count)
		{
			var numIconToCreate = filteredItemIndex.Count - currentItemIconList.Count;
			CreateInventoryItemIcons(numIconToCreate);
		}

		// Get SortedIList
		var sortedIndex = new List<int>();

		bool ascending = false;
		// The usable list is sorted by inventory key through CompareUsableItem, and filtered holds
		// such a key.
		sortedIndex = SortUsableItem(filteredItemIndex.Keys.ToList(), ascending);

		// Update Icons
		int idx = 0;
		var list = currentItemIconList.Keys.ToList();

		foreach (var icon in list)
		{
			var uiInfo = icon.GetComponent<UIScrollViewItem>();
			if (idx < sortedIndex.Count)
			{
				uiInfo.enabled = true;
				icon.gameObject.SetActive(true);
				var filtered = sortedIndex[idx];
				currentItemIconList[icon] = filtered;

				icon.name = "UsableList_" + filtered;

				CommonItemObject obj;
				if (GamePlayer.Instance.InvenCommonItemComponent.TryGetInvenItem(filtered, out obj))
				{
					CommonObjectTableCSV row = GamePlayer.Instance.GetCommonObjectTable(obj);
					if (row != null)
					{
						bool newItem = false;

						// The new-item flag is always false here, and the locked flag is always
						// false.
						icon.Init(row.Grade, row.IconName, row.Name, obj.Amount, false,
							(row.Stack > 1 ? -1 : 0), newItem);
					}
					else
					{
						icon.InitEmpty();
					}
				}
				else
				{
					icon.InitEmpty();
				}
			}
			else
			{
				// Disabling the UIScrollViewItem with the hidden icon keeps the scroll view's item
				// tracking in step with what is visible.
				uiInfo.enabled = false;
				icon.gameObject.SetActive(false);
			}
			++idx;
		}

		ItemListGrid.Reposition();
		ItemListScrollView.ResetPosition();
	}

	List<int> SortUsableItem(List<int> candidates, bool ascending)
	{
		candidates.Sort((int first, int next) => {
			return CompareUsableItem(first, next);
		});

		return candidates;
	}

	/// <summary>
	/// The order is: entries missing from the inventory or table first, then Kind ascending, Grade
	/// descending, SortingOrder descending and ObjectId ascending. For example, two rows of the
	/// same kind with grades 3 and 5 put grade 5 first.
	/// </summary>
	int CompareUsableItem(int first, int next)
	{
		CommonItemObject firstObj;
		CommonItemObject nextObj;
		bool bFirst = GamePlayer.Instance.InvenCommonItemComponent.TryGetInvenItem(first, out firstObj);
		bool bNext = GamePlayer.Instance.InvenCommonItemComponent.TryGetInvenItem(next, out nextObj);

		if (!bFirst && !bNext) return 0;
		if (!bFirst) return -1;
		if (!bNext) return 1;

		CommonObjectTableCSV firstRow = GamePlayer.Instance.GetCommonObjectTable(firstObj.Kind, firstObj.ObjectId);
		CommonObjectTableCSV nextRow = GamePlayer.Instance.GetCommonObjectTable(nextObj.Kind, nextObj.ObjectId);

		if (firstRow == null && nextRow == null) return 0;
		if (firstRow == null) return -1;
		if (nextRow == null) return 1;

		// kind 비교
		if (firstRow.Kind != nextRow.Kind)
		{
			return firstRow.Kind.CompareTo(nextRow.Kind);
		}

		// grade 비교
		if (firstRow.Grade != nextRow.Grade)
		{
			return nextRow.Grade.CompareTo(firstRow.Grade);
		}

		// sortOrder 비교
		if (firstRow.SortingOrder != nextRow.SortingOrder)
		{
			return nextRow.SortingOrder.CompareTo(firstRow.SortingOrder);
		}

		return firstRow.ObjectId.CompareTo(nextRow.ObjectId);
	}

	void OnClickItemIcon()
	{
	}

	public int GetItemIndex(GameObject obj)
	{
		var find = currentItemIconList.FirstOrDefault(pair => pair.Key.gameObject == obj);
		// A default pair has a null key and value 0, so 0 is returned when no icon matches. That
		// looks the same as an icon whose stored index is 0.
		if (find.Equals(default(KeyValuePair<ItemIconUI, int>)))
		{
			return 0;
		}
		else
		{
			return find.Value;
		}
	}

	public static InventoryTabCategory ItemSlotToInventoryTabCategory(ItemSlot slot)
	{
		// Anything other than Helmet, Armor, Shoes or Accessory, Weapon and None included, maps to
		// the weapon tab.
		switch (slot)
		{
			case ItemSlot.Helmet:
				return InventoryTabCategory.EquipHelmet;
			case ItemSlot.Armor:
				return InventoryTabCategory.EquipArmor;
			case ItemSlot.Shoes:
				return InventoryTabCategory.EquipShoes;
			case ItemSlot.Accessory:
				return InventoryTabCategory.EquipAccessory;
			default:
				return InventoryTabCategory.EquipWeapon;
		}
	}

	public static ItemSlot InventoryTabCategoryToItemSlot(InventoryTabCategory category)
	{
		// EquipAll and UsableItem have no single slot and map to ItemSlot.None.
		switch (category)
		{
			case InventoryTabCategory.EquipWeapon:
				return ItemSlot.Weapon;
			case InventoryTabCategory.EquipHelmet:
				return ItemSlot.Helmet;
			case InventoryTabCategory.EquipArmor:
				return ItemSlot.Armor;
			case InventoryTabCategory.EquipShoes:
				return ItemSlot.Shoes;
			case InventoryTabCategory.EquipAccessory:
				return ItemSlot.Accessory;
			default:
				return ItemSlot.None;
		}
	}
}
