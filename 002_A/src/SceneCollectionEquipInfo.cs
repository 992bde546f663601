/*
 * Previews one equipment item in a popup. It has three sections: an enchant level stepped by
 * buttons, icons for the other members of the item's set, and a six-slot elevation tree with the
 * materials and currency cost shown below it. Init(equipId) resets the enchant level to 0 and
 * rebuilds all three sections. Clicking a set icon, or receiving a CollectionTreeItemClickMessage,
 * reads the touched object's name as an item id and runs Init again for that item, so every
 * clickable icon is renamed to its item id. Set icons and tree slots are created once and reused,
 * while material icons are destroyed and rebuilt on every Init.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.GameClient.Script.Base;
using Assets.GameClient.Script.Data;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;

/// <summary>
/// 강화 시뮬레이션 팝업
/// </summary>
public class SceneCollectionEquipInfo : PanelBase
{
	/// <summary>
	/// Re-initialized with the current item and enchant count on every enchant change, so it always
	/// shows the previewed level.
	/// </summary>
	[SerializeField] private ItemInfoBase itemInfo;
	
	[SerializeField] private UILabel EnchantCount;

	// 세트 아이템
	[SerializeField] private UIGrid SetItemsGrid;
	
	// 기존 아이템
	[SerializeField] private UIGrid ElevationTreeGrid;
	[SerializeField] private UIGrid ElevationMaterialGrid;
	
	[SerializeField] private GameObject ElevationTreeItemPrefab;
	[SerializeField] private GameObject ElevationMaterialPrefab;
	
	[SerializeField] private GameObject ItemIconPrefab;

	/// <summary>
	/// Six tree slots and five set icons, created on first use and then kept; later calls only
	/// re-initialize or hide them.
	/// </summary>
	List<CollectionEquipTreeUnit> ElevationTreeItemList = new List<CollectionEquipTreeUnit>();
	List<ItemIconUI> SetItems = new List<ItemIconUI>();

	/// <summary>
	/// The item currently shown; OnClickItem compares against it so that clicking the item already
	/// on display does nothing.
	/// </summary>
	private int mEquipmentId = 0;
	private int currentEnchantCount = 0;
	
	private void Awake()
	{
		// The message's contents are never read; the handler goes through OnClickItem, which takes
		// the id from whatever UICamera last touched.
		MessagingSystem.Instance.AttachListener(typeof(CollectionTreeItemClickMessage), HandleTreeItemClickMessage);
	}
	
	private void OnDestroy()
	{
		// Skips detaching once the messaging singleton is no longer alive.
		if (true == SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(CollectionTreeItemClickMessage), HandleTreeItemClickMessage);
		}
	}

	/// <summary>
	/// The enchant count is zeroed before RefreshEnchantInfo(0), so every newly opened item starts
	/// unenchanted.
	/// </summary>
	public void Init(int equipId)
	{
		Show();

		currentEnchantCount = 0;
		
		mEquipmentId = equipId;
		
		RefreshEnchantInfo(0);
		InitSetItemInfo();
		InitElevationTree();
	}
	
	public void OnClickClose()
	{
		Hide();
	}
	
	public void OnClickEnchantUp()
	{
		RefreshEnchantInfo(1);
	}
	
	public void OnClickEnchantDown()
	{
		RefreshEnchantInfo(-1);
	}

	#region Enchant
	/// <summary>
	/// Adds the step and then clamps. Legendary items cap at 25 and other grades at 20. For
	/// example, pressing up at 25 on a Legendary gives 26, which is clamped back to 25. Pressing
	/// down at 0 gives -1, which is raised to 0.
	/// </summary>
	private void RefreshEnchantInfo(int value)
	{
		currentEnchantCount += value;
		
		// max enchantCount
		int maxEnchantCount = 20;
		ItemData data;
		if (ItemDataRepository.Instance.TryGetValue(mEquipmentId, out data))
		{
			maxEnchantCount = data.Grade == ItemGrade.Legendary ? 25 : 20;
			if (currentEnchantCount > maxEnchantCount)
			{
				currentEnchantCount = maxEnchantCount;
			}
		}

		// The lower clamp runs whether or not the item data was found.
		if (currentEnchantCount < 0)
		{
			currentEnchantCount = 0;
		}
		
		itemInfo.Init(mEquipmentId, currentEnchantCount, true);
		// Text 31043 is formatted with the current count and the maximum as its two arguments.
		EnchantCount.text = GameData.UITextRepository.Instance.GetText(31043, new string[] { currentEnchantCount.ToString(), maxEnchantCount.ToString() });
	}
	#endregion

	#region Set Item
	private void InitSetItemInfo()
	{
		ItemData data;
		ItemDataRepository.Instance.TryGetValue(mEquipmentId, out data);

		int activeCount = 0;
		// If the item or its set is not found, activeCount stays 0 and the loop below hides every
		// pooled icon.
		if (null != data)
		{
			var setData = ItemSetRepository.Instance.Find(data.SetId);
			if (null != setData)
			{
				InitSetItemIcons();

				// Zero entries in SetMembers are empty slots and are dropped, so members {101,
				// 102, 0, 0, 0} give two icons.
				var setList = setData.SetMembers.Where(x => x != 0).ToList();
				for (activeCount = 0; activeCount < setList.Count; activeCount++)
				{
					ItemData subItemData;
					if (ItemDataRepository.Instance.TryGetValue((int)setList[activeCount], out subItemData))
					{
						// Only as many members as there are pooled icons (five) can be shown.
						if (activeCount < SetItems.Count)
						{
							SetItems[activeCount].gameObject.SetActive(true);
							SetItems[activeCount].Init((int)subItemData.Grade, subItemData.IconName, subItemData.LocalEquipName, string.Empty, false, 0, false, string.Empty, true);
							// The item id becomes the object name because OnClickItem parses it
							// back from there.
							SetItems[activeCount].name = subItemData.ItemId.ToString();
							
							GameDataUtility.SetItemIconEquipmentOwnedState(SetItems[activeCount], subItemData.ItemId);
						}
					}
				}
			}
		}

		for (int i = activeCount; i < SetItems.Count; i++)
		{
			SetItems[i].gameObject.SetActive(false);
		}

		// Repositioning after the show and hide changes keeps the hidden icons from leaving gaps
		// in the grid.
		SetItemsGrid.Reposition();
	}

	/// <summary>
	/// Builds the five set icons only while the pool is empty, so later calls add nothing. Each
	/// icon calls OnClickItem when clicked.
	/// </summary>
	private void InitSetItemIcons()
	{
		try
		{
			if (SetItems.Count <= 0)
			{
				for (int setCount = 0; setCount < 5; setCount++)
				{
					var itemScroll = NGUITools.AddChild(SetItemsGrid.gameObject, ItemIconPrefab);
					var itemScrollComponent = itemScroll.GetComponent<ItemIconUI>();
					SetItems.Add(itemScrollComponent);

					itemScrollComponent.AddClickHandler(this, "OnClickItem");
				}
			}
		}
		catch
		{
			// Any exception while building shows confirm popup text 10004.
			SceneManager.Instance.ShowConfirmPopup(10004, string.Empty, string.Empty, null, null, CurrencyType.CURRENCY_NONE, 0, null);
		}
	}
			
	/// <summary>
	/// If the touched object's name is not an integer, int.Parse throws, the catch absorbs it, and
	/// the click has no effect.
	/// </summary>
	public void OnClickItem()
	{
		try
		{
			int equipId = int.Parse(UICamera.currentTouch.current.name);
			if (equipId != mEquipmentId)
			{
				Init(equipId);
			}
		}
		catch (Exception e)
		{
			
		}
	}
	
	#endregion

	#region Elevation Tree Item
	
	/// <summary>
	/// The tree has one slot per grade, at index grade − 1, so a grade-3 item lands in slot 2. The
	/// current item is drawn first, then its lower-grade bases, then its higher-grade elevations.
	/// </summary>
	private void InitElevationTree()
	{
		try
		{
			if (ElevationTreeItemList.Count <= 0)
			{
				for (int treeItemCount = 0; treeItemCount < 6; treeItemCount++)
				{
					var itemScroll = NGUITools.AddChild(ElevationTreeGrid.gameObject, ElevationTreeItemPrefab);
					var itemScrollComponent = itemScroll.GetComponent<CollectionEquipTreeUnit>();
					ElevationTreeItemList.Add(itemScrollComponent);
				}
				
				ElevationTreeGrid.Reposition();
			}
			
			// Every slot is emptied first so that slots filled for the previous item do not carry
			// over.
			foreach(var item in ElevationTreeItemList)
			{
				item.InitEmpty();
			}
			
			ItemData data = null;
			data = ItemDataRepository.Instance.Find(mEquipmentId);
			if( null == data)
				return;

			ItemData materialData = null;
			
			int treeIndex = (int)data.Grade - 1;
			var itemIcon = ElevationTreeItemList[treeIndex];
			// The true flag marks the item being viewed; the base and elevation entries below are
			// passed false.
			itemIcon.Init(data, true);
			itemIcon.name = data.ItemId.ToString();
			
			// Follows FindBaseItem downward until it returns null. materialData keeps only the
			// first base found, so the materials shown are those of the immediate base item.
			for(ItemData baseData = ItemDataRepository.Instance.FindBaseItem(data.ItemId); null != baseData; baseData = ItemDataRepository.Instance.FindBaseItem(baseData.ItemId))
			{
				if (null == materialData)
				{
					materialData = baseData;
				}
				
				treeIndex = (int)baseData.Grade - 1;
				itemIcon = ElevationTreeItemList[treeIndex];
				itemIcon.Init(baseData, false);
				itemIcon.name = baseData.ItemId.ToString();
			}

			// Follows ElevationId upward until Find returns null, which also ends the walk when an
			// ElevationId matches no item.
			for(ItemData elevationData = ItemDataRepository.Instance.Find(data.ElevationId); null != elevationData; elevationData = ItemDataRepository.Instance.Find(elevationData.ElevationId))
			{
				treeIndex = (int)elevationData.Grade - 1;
				itemIcon = ElevationTreeItemList[treeIndex];
				itemIcon.Init(elevationData, false);
				itemIcon.name = elevationData.ItemId.ToString();
			}
			
			// Material icons are not pooled; all of them are removed before rebuilding.
			NGUIService.DestroyAllChildUI(ElevationMaterialGrid.transform);
			if (null != materialData)
			{
				// Reads four material slots. A slot whose table row is not found is skipped, so
				// the grid can hold fewer than four items.
				for (int idx = 0; idx < 4; idx++)
				{
					var itemKey = new KeyValuePair<int, int>(7, materialData.ElevationMaterialItemId[idx]);
					var tableItem = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(itemKey.Key, itemKey.Value);
					if (null != tableItem)
					{
						var inventoryCount = GamePlayer.Instance.InvenCommonItemComponent.GetUsableItemAmount(7, materialData.ElevationMaterialItemId[idx]);
						var itemIconUI = CreateMaterialItemIcon(ElevationMaterialGrid.gameObject);
						itemIconUI.Init(tableItem.Grade, tableItem.IconName, tableItem.Name, inventoryCount, false, 0, false, string.Empty, true);
						// The name encodes the kind, the item id and the owned count.
						itemIconUI.name = string.Format("item_{0}_{1}_{2}", (int)itemKey.Key, itemKey.Value, inventoryCount);

						string countLabel = GameData.UITextRepository.Instance.GetText(10026, new string[] { materialData.ElevationMaterialCount[idx].ToString() });
						// Shows label_require when the owned count meets the requirement, and
						// label_not_enough otherwise, then hides the other label. For example,
						// owning 3 of a required 5 shows "5" (formatted through text 10026) in
						// label_not_enough.
						if (inventoryCount >= materialData.ElevationMaterialCount[idx])
						{
							itemIconUI.transform.FindChild("label_require").GetComponent<UILabel>().text = countLabel;
							itemIconUI.transform.FindChild("label_not_enough").gameObject.SetActive(false);
						}
						else
						{
							itemIconUI.transform.FindChild("label_not_enough").GetComponent<UILabel>().text = countLabel;
							itemIconUI.transform.FindChild("label_require").gameObject.SetActive(false);
						}
						
						itemIconUI.transform.FindChild("label_currency").gameObject.SetActive(false);
					}
				}

				// The currency cost is appended after the item materials. It uses only
				// label_currency, which shows the cost amount followed by the currency name.
				var goldIconUI = CreateMaterialItemIcon(ElevationMaterialGrid.gameObject);
				goldIconUI.Init(0, GameDataUtility.GetCurrencyIconName((CurrencyType)materialData.ElevationCurrencyType), string.Empty, string.Empty, false, 0, false, "NewGameUI", true);
				goldIconUI.name = string.Format("gold_{0}_{1}_{2}", 2, 1, materialData.ElevationCostAmount);
				var goldLabel = string.Format("{0} {1}", materialData.ElevationCostAmount, GameDataUtility.GetItemName((int)Assets.GameClient.Script.Base.ObjectKind.KIND_CURRENCY, materialData.ElevationCurrencyType));
				goldIconUI.transform.FindChild("label_currency").GetComponent<UILabel>().text = goldLabel;
				goldIconUI.transform.FindChild("label_require").gameObject.SetActive(false);
				goldIconUI.transform.FindChild("label_not_enough").gameObject.SetActive(false);
				
				ElevationMaterialGrid.Reposition();
			}
		}
		catch
		{
			SceneManager.Instance.ShowConfirmPopup(10004, string.Empty, string.Empty, null, null, CurrencyType.CURRENCY_NONE, 0, null);
		}
	}

	/// <summary>
	/// Instantiates a material prefab under parent and gives it a tooltip handler instead of a
	/// click handler.
	/// </summary>
	private ItemIconUI CreateMaterialItemIcon(GameObject parent)
	{
		var itemScroll = NGUITools.AddChild(parent, ElevationMaterialPrefab);
		var itemIconUI = itemScroll.GetComponent<ItemIconUI>();
		itemIconUI.AddTooltipHandler();
		
		return itemIconUI;
	}
	
	#endregion
	
	/// <summary>
	/// Ignores the message body and always reports it as handled.
	/// </summary>
	private bool HandleTreeItemClickMessage(BaseMessage e)
	{
		OnClickItem();
		return true;
	}
}
