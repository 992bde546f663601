/*
 * Keeps the list of equipment indexes picked for selling and shows them in a grid of icon slots
 * built once in Awake. It also totals their sell prices into CurrencyGrid. InventoryPopup toggles
 * entries with SelectItem, empties the list with Clear and reads SelectedItemList. This class
 * calls back into InventoryPopup by method name through SceneManager.SendMessage.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;
using System.Collections.Generic;
using UnityEngine;

public class InventorySellSelection : MonoBehaviour
{
	[SerializeField]
	private UIGrid SelectedItemsGrid;

	[SerializeField]
	private CurrencyGrid CurrencyGrid;

	[SerializeField]
	private GameObject ItemIconPrefab;

	/// <summary>
	/// The number of slots created in Awake. Refresh iterates over exactly this many.
	/// </summary>
	[SerializeField]
	private int MaxSelectableItemsCount;

	private Vector3 WidgetsDefaultPos = new Vector3(0f, -200f, 0f);

	private List<ItemIconUI> SelectedItems = new List<ItemIconUI>();

	private List<int> SelectedItemIndex = new List<int>();

	/// <summary>
	/// Returns the live list, so callers see every later change to it.
	/// </summary>
	public List<int> SelectedItemList => SelectedItemIndex;

	private void Awake()
	{
		for (int i = 0; i < MaxSelectableItemsCount; i++)
		{
			GameObject gameObject = NGUITools.AddChild(SelectedItemsGrid.gameObject, ItemIconPrefab);
			ItemIconUI component = gameObject.GetComponent<ItemIconUI>();
			if (component != null)
			{
				component.InitEmpty();
				gameObject.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(RemoveFromList));
				SelectedItems.Add(component);
			}
		}
		Refresh();
	}

	public bool SelectItem(int itemIdx)
	{
		// An index already present is removed. A new index is refused once 16 are held, and the
		// method then returns true as if the item were deselected.
		bool flag = SelectedItemIndex.Exists((int idx) => idx == itemIdx);
		if (flag)
		{
			SelectedItemIndex.Remove(itemIdx);
		}
		else
		{
			if (SelectedItemIndex.Count >= 16)
			{
				return true;
			}
			SelectedItemIndex.Add(itemIdx);
		}
		Refresh();
		return flag;
	}

	/// <summary>
	/// Refresh names each filled slot after its equipment index, so parsing the clicked slot's name
	/// gives back the index to remove. The popup is then asked to clear that icon's highlight.
	/// </summary>
	private void RemoveFromList()
	{
		if (UICamera.currentTouch.current != null)
		{
			int.TryParse(UICamera.currentTouch.current.name, out int result);
			SelectedItemIndex.Remove(result);
			List<int> itemIdxList = new List<int>
			{
				result
			};
			SceneManager.SendMessage<InventoryPopup>("UnselectSellSelectedItem", itemIdxList);
			Refresh();
		}
	}

	/// <summary>
	/// An index of 0 marks an empty slot. SellValue is summed as gold and SellMagicStone as magic
	/// stone, and a currency with a total of zero is left out. Example: items selling for 100 and
	/// 50 gold with no stone give a single gold entry of 150. Any exception shows popup 10004.
	/// </summary>
	private void Refresh()
	{
		if (SelectedItems.Count <= 0)
		{
			return;
		}
		try
		{
			int num = 0;
			int num2 = 0;
			for (int i = 0; i < MaxSelectableItemsCount; i++)
			{
				int num3 = 0;
				if (SelectedItemIndex.Count > i)
				{
					num3 = SelectedItemIndex[i];
				}
				ItemIconUI itemIconUI = SelectedItems[i];
				if (num3 != 0)
				{
					PlayerEquipItem item;
					if ((item = GamePlayer.Instance.InvenEquipComponent.Find(num3)) != null)
					{
						itemIconUI.InitEquipItem(item);
						itemIconUI.name = num3.ToString();
						ItemData value = null;
						if (ItemDataRepository.Instance.TryGetValue(item.ItemId, out value))
						{
							num += value.SellValue;
							num2 += value.SellMagicStone;
						}
					}
				}
				else
				{
					SelectedItems[i].InitEmpty();
				}
			}
			Dictionary<CurrencyType, int> dictionary = new Dictionary<CurrencyType, int>();
			if (num2 > 0)
			{
				dictionary.Add(CurrencyType.CURRENCY_MAGICSTONEPOINT, num2);
			}
			if (num > 0)
			{
				dictionary.Add(CurrencyType.CURRENCY_GOLD, num);
			}
			CurrencyGrid.Init(dictionary);
		}
		catch
		{
			SceneManager.Instance.ShowConfirmPopup(10004, string.Empty, string.Empty, null);
		}
	}

	public void Clear()
	{
		// The unselect call receives this same list instance, so it must run before the list is
		// cleared.
		SceneManager.SendMessage<InventoryPopup>("UnselectSellSelectedItem", SelectedItemIndex);
		SelectedItemIndex.Clear();
		Refresh();
	}

	public void OnClickSellSelected()
	{
		if (SelectedItemIndex.Count > 0)
		{
			SceneManager.SendMessage<InventoryPopup>("ShowSellSelectedItemsPopup", null);
		}
	}
}
