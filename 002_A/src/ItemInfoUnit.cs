/*
 * Shows details and action buttons for one selected equipment item and sends lock and sell
 * requests. Awake spawns an ItemInfoBase under a placeholder. The Init methods fill it, choose
 * buttons from the item status, and store the item index that every button handler uses. Selling
 * runs in steps: OnClickSellItem may first show a warning for Rare or higher, ConfirmSellEquip
 * queues a ConfirmSellMessage, its handler shows a reward preview, and ConfirmSellEquipFinal sends
 * the request.
 */
using System.Collections.Generic;
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;
using UnityEngine;

/// <summary>
/// Carries no data; the receiver reads the item index from its own state.
/// </summary>
class ConfirmSellMessage : BaseMessage
{
	public ConfirmSellMessage()
	{
	}
}

public class ItemInfoUnit : MonoBehaviour
{
	[SerializeField]
	protected GameObject ItemInfoBasePosition;

	[SerializeField]
	protected GameObject EnchantRateUpEventPosition;

	[SerializeField]
	protected GameObject ButtonLock;
	[SerializeField]
	protected GameObject ButtonUnlock;
	[SerializeField]
	protected GameObject ButtonEnchant;
	[SerializeField]
	protected GameObject ButtonElevation;
	[SerializeField]
	protected GameObject ButtonSellItem;
	[SerializeField]
	protected GameObject ButtonSellDisabled;
	[SerializeField]
	protected GameObject ButtonEnchantDisabled;	//장비 강화 버튼 비활성 표시

	[SerializeField]
	protected GameObject ItemInfoBasePrefab;
	[SerializeField]
	protected GameObject EventUIPrefab;

	/// <summary>
	/// Inventory index of the shown item, or -1 when nothing is shown; every button handler acts on
	/// it.
	/// </summary>
	protected int mItemIndex;

	protected ItemInfoBase itemInfoBase;
	protected EventBalloonUI eventUI;

	/// <summary>
	/// Any exception while spawning the info panel or the event balloon shows an error popup and
	/// leaves itemInfoBase or eventUI unset.
	/// </summary>
	void Awake()
	{
		try
		{
			GameObject obj = NGUITools.AddChild(ItemInfoBasePosition, ItemInfoBasePrefab);
			itemInfoBase = obj.GetComponent<ItemInfoBase>();

			InitEventUI();
		}
		catch
		{
			SceneManager.Instance.ShowConfirmPopup(10004);
			return;
		}
	}

	void OnEnable()
	{
		// The sell confirmation listener is attached only while this unit is enabled.
		MessagingSystem.Instance.AttachListener(typeof(ConfirmSellMessage), HandleConfirmSellMessage);
	}

	void OnDisable()
	{
		// Detaching is skipped once the messaging singleton is gone.
		if(SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(ConfirmSellMessage), HandleConfirmSellMessage);
		}
	}

	/// <summary>
	/// Skipped when no placeholder is assigned, which leaves eventUI null so CheckEventForEnchantUp
	/// does nothing.
	/// </summary>
	void InitEventUI()
	{
		if(EnchantRateUpEventPosition == null)
		{
			return;
		}

		GameObject obj = NGUITools.AddChild(EnchantRateUpEventPosition, EventUIPrefab);
		eventUI = obj.GetComponent<EventBalloonUI>();
		eventUI.gameObject.SetActive(false);
	}

	public void InitForEquip(PlayerEquipItem equipItem, int heroIndexForSetCheck)
	{
		if(equipItem != null)
		{
			itemInfoBase.gameObject.SetActive(true);
			itemInfoBase.InitEquipItemInfoOwned(equipItem, heroIndexForSetCheck);

			ItemData item = ItemDataRepository.Instance.Find(equipItem.ItemId);
			SetButtons(equipItem, item);
			// The balloon is forced hidden when the item is already at its maximum enchant count.
			CheckEventForEnchantUp(equipItem.EnchantCount == equipItem.EnchantCountMax);

			mItemIndex = equipItem.ItemIndex;
		}
		else
		{
			CheckEventForEnchantUp(true);
			mItemIndex = -1;
		}
	}

	public void InitForCommonObject(CommonItemObject objectInfo, int objectIdx)
	{
		// Common objects never show the enchant-rate event.
		CheckEventForEnchantUp(true);

		if (objectInfo != null)
		{
			itemInfoBase.gameObject.SetActive(true);

			itemInfoBase.InitCommonItemInfoOwned(objectIdx, objectInfo);
			
			SetButtons(null, null);
			
			mItemIndex = objectIdx;
		}
		else
		{
			mItemIndex = -1;
		}
	}

	public void InitEmpty()
	{
		CheckEventForEnchantUp(true);

		itemInfoBase.gameObject.SetActive(false);

		SetButtons(null, null);
		
		mItemIndex = -1;
	}

	protected virtual void SetButtons(PlayerEquipItem equipItem, ItemData itemData)
	{
		// With no item, all buttons are hidden. Otherwise a locked item shows Unlock and a
		// disabled sell button, and an unlocked one shows Lock and Sell. Enchantable items show
		// Enchant; others show the disabled enchant button, plus Elevation when they can elevate.
		if(equipItem == null && itemData == null)
		{
			ButtonLock.SetActive(false);
			ButtonUnlock.SetActive(false);
			ButtonEnchant.gameObject.SetActive(false);
			ButtonEnchantDisabled.SetActive(false);
			ButtonElevation.SetActive(false);
			ButtonSellItem.SetActive(false);
			ButtonSellDisabled.SetActive(false);
		}
		else
		{
			if(equipItem.HasStatus(ItemStatus.Locked))
			{
				ButtonUnlock.SetActive(true);
				ButtonLock.SetActive(false);

				ButtonSellItem.SetActive(false);
				ButtonSellDisabled.SetActive(true);
			}
			else
			{
				ButtonLock.SetActive(true);
				ButtonUnlock.SetActive(false);

				ButtonSellItem.SetActive(true);
				ButtonSellDisabled.SetActive(false);
			}

			if(equipItem.HasStatus(ItemStatus.Enchantable))
			{
				ButtonElevation.SetActive(false);
				ButtonEnchant.SetActive(true);
				ButtonEnchantDisabled.SetActive(false);
			}
			else
			{
				if(equipItem.HasStatus(ItemStatus.CanElevate))
				{
					ButtonElevation.SetActive(true);
				}
				else
				{
					ButtonElevation.SetActive(false);
				}

				ButtonEnchant.SetActive(false);
				ButtonEnchantDisabled.SetActive(true);
			}
		}
	}

	protected void CheckEventForEnchantUp(bool forceHide)
	{
		if (eventUI == null)
		{
			return;
		}

        EventTask curExchangeEvent;
        // The balloon is set from the current "ENCHANT_RATE_UP" event only when it is not forced
        // hidden and that event exists; otherwise it is hidden.
        if (!forceHide && GamePlayer.Instance.EventComponent.TryGetCurrentEvent("ENCHANT_RATE_UP", out curExchangeEvent))
        {
            eventUI.Init(curExchangeEvent);
        }
		else
		{
			eventUI.gameObject.SetActive(false);
		}	
	}

	public void OnClickLock()
	{
		LockItem(true);
	}

	public void OnClickUnlock()
	{
		LockItem(false);
	}

	public virtual void OnClickEnchant()
	{
		SceneManager.Instance.ShowItemEnchantPopup(mItemIndex);
	}

	public void OnClickElevate()
	{
		SceneManager.Instance.ShowPopup<ElevationPopupUI>(PopupType.ItemElevation, (popup) =>
		{
			if(popup != null)
			{
				popup.Init(mItemIndex);
			}
		} );
	}

	public void OnClickSellItem()
	{
		PlayerEquipItem equipItem = null;
		if(GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(mItemIndex, out equipItem))
		{
			// Rare or higher grades need an extra OK before the sale flow continues.
			if(equipItem.Grade >= VALMEBEX.GameLogic.Items.ItemGrade.Rare)
			{
				SceneManager.Instance.ShowOkCancelPopup(10406, new EventDelegate(ConfirmSellEquip), null);
			}
			else
			{
				ConfirmSellEquip();
			}
		}
		else
		{
			// The stored index is not in the equipment inventory.
			SceneManager.Instance.ShowConfirmPopup(10402);
		}
	}

	bool HandleConfirmSellMessage(BaseMessage msg)
	{
		ConfirmSellMessage reqMsg = msg as ConfirmSellMessage;
		if(reqMsg != null)
		{
			PlayerEquipItem equipItem = null;
			if(GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(mItemIndex, out equipItem))
			{
				ItemData item = null;
				if(ItemDataRepository.Instance.TryGetValue(equipItem.ItemId, out item))
				{
					List<CommonItemObject> itemList = new List<CommonItemObject>();
					CommonItemObject commonItem = new CommonItemObject();
					// The preview lists the item itself with its enchant count as the amount, plus
					// magic stone and gold only when their sell values are above zero.
					commonItem.Kind = 6;
					commonItem.ObjectId = equipItem.ItemId;
					commonItem.Amount = equipItem.EnchantCount;
					itemList.Add(commonItem);

					Dictionary<CurrencyType, int> additionalRewards = new Dictionary<CurrencyType, int>();

					if(item.SellMagicStone > 0)
					{
						additionalRewards.Add(CurrencyType.CURRENCY_MAGICSTONEPOINT, item.SellMagicStone);
					}
					if(item.SellValue> 0)
					{
						additionalRewards.Add(CurrencyType.CURRENCY_GOLD, item.SellValue);
					}

					SoundEffectManager.Instance.PlayClip("sfx_click_openpopup");
					SceneManager.Instance.ShowOkCancelPopup(10401, item.LocalEquipName, string.Empty, new EventDelegate(ConfirmSellEquipFinal), null, itemList, CurrencyType.CURRENCY_NONE, 0, additionalRewards);
				}
			}

			// Returns true for any ConfirmSellMessage, even when the item or its data was not
			// found and no popup was shown.
			return true;
		}

		return false;
	}

	void ConfirmSellEquip()
	{
		MessagingSystem.Instance.QueueMessage(new ConfirmSellMessage());
	}

	void ConfirmSellEquipFinal()
	{
		// The sell request takes an index array; here it holds only the shown item.
		List<int> itemList = new List<int>();
		itemList.Add(mItemIndex);

		SendManager.SendEquipmentSell(itemList.ToArray());
		SceneManager.Instance.ShowNetLoading();
	}

	/// <summary>
	/// Only sends the request and shows the loading indicator; the buttons are not changed here.
	/// </summary>
	void LockItem(bool isLock)
	{
		SendManager.SendEquipmentLock(mItemIndex, isLock);
		SceneManager.Instance.ShowNetLoading();
	}
}
