/*
 * One row of an equipment choice list. Init builds an info view for an owned item, shows the
 * header only on the first row, and labels the button for replacing or for plain equipping. A
 * click checks that the hero and item still exist. For a non-armor item whose default attack stat
 * does not suit the hero, it asks for confirmation before ConfirmEquip passes the stored index,
 * slot and hero to GamePlayer.EquipItem.
 */
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using Assets.GameClient.Script.Base;
using UnityEngine;

public class ItemEquipUnit : MonoBehaviour
{
	public void Init(int itemIndex, bool isFirst, bool isPrevEquipExist, ItemSlot slot, int heroIndexForSetCheck = 0)
	{
		this.Head.SetActive(isFirst);
		if (this.itemInfoBase == null)
		{
			GameObject gameObject = NGUITools.AddChild(this.ItemInfoBasePosition, this.ItemInfoBasePrefab);
			this.itemInfoBase = gameObject.GetComponent<ItemInfoBase>();
		}
		this.itemInfoBase.InitOwned(itemIndex, heroIndexForSetCheck);
		if (this.ButtonText != null)
		{
			if (isPrevEquipExist)
			{
				this.ButtonText.text = GameData.UITextRepository.Instance.GetText(12012);
			}
			else
			{
				this.ButtonText.text = GameData.UITextRepository.Instance.GetText(12011);
			}
		}
		// The button handlers read these stored values, so Init must run before OnButtonClick.
		this.mItemIndex = itemIndex;
		this.mItemSlot = slot;
		this.mHeroIndex = heroIndexForSetCheck;
	}

	public void OnButtonClick()
	{
		PlayerHero playerHero;
		PlayerEquipItem playerEquipItem;
		if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(this.mHeroIndex, out playerHero) && GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(this.mItemIndex, out playerEquipItem))
		{
			VALMEBEX.GameLogic.Data.ItemData itemData = ItemDataRepository.Instance.Find(playerEquipItem.ItemId);
			if (itemData != null)
			{
				if (!itemData.IsArmor && !SortingService.IsDefaultAttackStatGoodForHero(itemData, playerHero.HeroId))
				{
					// The OK button reaches ConfirmEquip through an EventDelegate looked up by
					// name, so that method must keep its name.
					SceneManager.Instance.ShowOkCancelPopup(10309, new EventDelegate(this, "ConfirmEquip"), null, null, CurrencyType.CURRENCY_NONE, 0, null, false, false);
				}
				else
				{
					this.ConfirmEquip();
				}
			}
		}
	}

	private void ConfirmEquip()
	{
		GamePlayer.Instance.EquipItem(this.mItemIndex, this.mItemSlot, this.mHeroIndex);
	}

	private void ConfirmEquipEx()
	{
		PlayerHero playerHero;
		// Equips locally instead of calling GamePlayer.EquipItem. The item already in the slot is
		// marked unequipped unless it is the same item, and the new item is equipped on the hero
		// and marked with the hero index. Finally, ItemEquipPopup is sent OnClickClose.
		if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(this.mHeroIndex, out playerHero))
		{
			int num = playerHero.FindItemIndex(this.mItemSlot);
			if (num != this.mItemIndex)
			{
				GamePlayer.Instance.InvenEquipComponent.SetEquipmentEquipped(num, 0);
			}
			playerHero.EquipItem(this.mItemIndex);
			GamePlayer.Instance.InvenEquipComponent.SetEquipmentEquipped(this.mItemIndex, this.mHeroIndex);
			SceneManager.SendMessage<ItemEquipPopup>("OnClickClose", null);
		}
	}

	[SerializeField]
	private GameObject Head;

	[SerializeField]
	private GameObject ItemInfoBasePosition;

	[SerializeField]
	private UIButton Button;

	[SerializeField]
	private UILabel ButtonText;

	[SerializeField]
	private GameObject ItemInfoBasePrefab;

	private ItemInfoBase itemInfoBase;

	private int mItemIndex;

	private ItemSlot mItemSlot;

	private int mHeroIndex;
}
