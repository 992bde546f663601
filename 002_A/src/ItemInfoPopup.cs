/*
 * Popup with equip, unequip, enchant and close actions for one equipment piece in a hero's slot.
 * Init stores the slot and hero index, fills the view through InitForEquip and SetButtons, and
 * wires the close button to the caller's delegate or to ClosePopup. Refresh repeats the fill for
 * the stored mItemIndex. Equip, unequip and enchant are refused with a confirm popup while the
 * hero is on conquest. Equipping an item that is neither armor nor a good attack stat for the hero
 * asks for confirmation first.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using UnityEngine;

public class ItemInfoPopup : ItemInfoUnit
{
	[SerializeField] protected UnityEngine.GameObject ButtonItemUnequip;
	[SerializeField] protected UnityEngine.GameObject ButtonItemEquip;
	[SerializeField] protected UILabel Title;

	[SerializeField] protected UIButton ButtonClose;

	protected ItemSlot mItemSlot;
	protected int mHeroIndex;

	/// <summary>
	/// When null, ClosePopup simply deactivates this popup.
	/// </summary>
	protected EventDelegate CloseEvent;


#region eg;
	public void Init(int itemIndex, int heroIndex, ItemSlot itemSlot, string title = "" , EventDelegate closeBtnEvent = null )
	{
		mItemSlot = itemSlot;
		mHeroIndex = heroIndex;

		PlayerEquipItem equipItem = GamePlayer.Instance.InvenEquipComponent.Find(itemIndex);
		if (equipItem != null)
		{
			ItemData itemData = ItemDataRepository.Instance.Find(equipItem.ItemId);
			InitForEquip(equipItem, heroIndex);
			SetButtons(equipItem, itemData);

			base.CheckEventForEnchantUp(equipItem.EnchantCount == equipItem.EnchantCountMax);
		}
		else
		{
			InitEmpty();
		}


		// onClick is cleared before adding, so repeated Init calls leave exactly one handler on
		// the close button. An unknown item index empties the view but still wires the button and
		// sets the title.
		CloseEvent = closeBtnEvent;
		ButtonClose.onClick.Clear();
		if ( closeBtnEvent == null ) {
			var eventDelefate = new EventDelegate(this, "ClosePopup");
			ButtonClose.onClick.Add(eventDelefate);
		}
		else { 
			ButtonClose.onClick.Add(closeBtnEvent);
		}

		Title.text = title;
	}

	/// <summary>
	/// Passes hero index 0, which the conquest checks treat as no hero.
	/// </summary>
	public void Init(PlayerEquipItem equipItem, ItemSlot itemSlot)
	{
		Init(equipItem.ItemIndex, 0, itemSlot);
	}

	protected void Refresh()
	{
		PlayerEquipItem equipItem = GamePlayer.Instance.InvenEquipComponent.Find(mItemIndex);
		if (equipItem != null)
		{
			ItemData itemData = ItemDataRepository.Instance.Find(equipItem.ItemId);
			InitForEquip(equipItem, mHeroIndex);
			SetButtons(equipItem, itemData);

			base.CheckEventForEnchantUp(equipItem.EnchantCount == equipItem.EnchantCountMax);
		}

	}
	/// <summary>
	/// An item counts as equipped when EquipedHeroIndex is above 0. Enchant is possible below
	/// EnchantCountMax, or, for grades from Legendary up, below 25 even at the maximum. A Legendary
	/// item at 20/20 stays enchantable, while a lower grade at 20/20 does not. The sell buttons can
	/// only be hidden here and keep the base's state when the item is unequipped.
	/// </summary>
	protected override void SetButtons(PlayerEquipItem equipItem, ItemData itemData)
	{
		base.SetButtons(equipItem, itemData);

		// default
		if (equipItem == null || itemData == null)
		{
			ButtonItemEquip.SetActive(false);
			ButtonItemUnequip.SetActive(false);
			return;
		}

		bool equipped = equipItem.EquipedHeroIndex > 0;
		bool isGrandmaster = itemData.Grade >= VALMEBEX.GameLogic.Items.ItemGrade.Legendary;
		bool isEnchantable = equipItem.IsEnchantable && (	equipItem.EnchantCount < equipItem.EnchantCountMax ||
															isGrandmaster && equipItem.EnchantCount < 25);

		ButtonItemEquip.SetActive(!equipped);
		ButtonItemUnequip.SetActive(equipped);

		ButtonEnchant.SetActive(equipped && isEnchantable);
		ButtonEnchantDisabled.SetActive(!equipped && !isEnchantable );
		ButtonElevation.SetActive(equipItem.HasStatus( ItemStatus.Equipped ) && equipItem.HasStatus( ItemStatus.CanElevate ));
		ButtonSellItem.SetActive(!equipped && ButtonSellItem.activeSelf);
		ButtonSellDisabled.SetActive(!equipped && ButtonSellDisabled.activeSelf);
	}

	/// <summary>
	/// Re-reads the item by index and refreshes the embedded panel's gauge and icon. Unknown
	/// indexes are ignored.
	/// </summary>
	public void UpdateEnchantInfo(int itemIndex, bool gaugeAnimation )
	{
		PlayerEquipItem equipItem = GamePlayer.Instance.InvenEquipComponent.Find( itemIndex );
		if( equipItem != null ) {
			itemInfoBase.UpdateEnchantInfo( equipItem, equipItem.IsEnchantable , true);
		}
	}

	
	protected void ClosePopup()
	{
		if( CloseEvent != null) {
			CloseEvent.Execute();
		} else {
			gameObject.SetActive(false);
		}
	}
	#endregion

	#region IEvent

	public void OnClickClose()
	{
		SoundEffectManager.Instance.PlayClip("sfx_click_closepopup");
		ClosePopup();
	}

	/// <summary>
	/// Acts only when both the hero and the item are found. ConfirmEquip then runs directly or from
	/// the OK of the notice popup.
	/// </summary>
	public void OnClickChangeEquip()
	{
		if ( mHeroIndex > 0 && GamePlayer.Instance.ConquestComponent.IsHeroOnConquest( mHeroIndex ) ) {
			SceneManager.Instance.ShowConfirmPopup(10320);

			return;
		}
		
		PlayerHero hero;
		PlayerEquipItem equipItem;
		if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(mHeroIndex, out hero) && 
			GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem( mItemIndex, out equipItem)) {
			ItemData itemData = ItemDataRepository.Instance.Find(equipItem.ItemId);
            if (itemData != null) {
                // 장비타입 무조건 장착 허용, 장비타입 아닌데 해당 영웅 장착 추천아이템 아니면 장착 전 물어보기
                if (!(itemData.IsArmor || SortingService.IsDefaultAttackStatGoodForHero(itemData, hero.HeroId)))
                {
					// POPUP. NOT recommended item notice
					SceneManager.Instance.ShowOkCancelPopup( 10309, new EventDelegate( this, "ConfirmEquip" ) );
                } else
					ConfirmEquip();
            }
		}
	}
	private void ConfirmEquip()
	{
		GamePlayer.Instance.EquipItem(mItemIndex, mItemSlot, mHeroIndex);
		ClosePopup();
	}

	/// <summary>
	/// Unlike OnClickUnequipEx, this does not close the popup.
	/// </summary>
	public void OnClickUnequip()
	{
		if ( mHeroIndex > 0 && GamePlayer.Instance.ConquestComponent.IsHeroOnConquest( mHeroIndex ) ) {
			// POPUP. 대결 중에는 장비 교체를 할 수 없습니다.
			SceneManager.Instance.ShowConfirmPopup(10320);

			return;
		}
		
		GamePlayer.Instance.UnequipItem(mItemIndex);
	}
	
	public override void OnClickEnchant()
	{
		if ( mHeroIndex > 0 && GamePlayer.Instance.ConquestComponent.IsHeroOnConquest( mHeroIndex ) ) {
			// POPUP. 대결 중에는 장비 강화를 할 수 없습니다.
			SceneManager.Instance.ShowConfirmPopup(10320);

			return;
		}
		
		PlayerEquipItem equipItem = GamePlayer.Instance.InvenEquipComponent.Find(mItemIndex);
		if (equipItem == null)
			return;

		SceneManager.Instance.ShowItemEnchantPopup(mItemIndex);
	}

	/// <summary>
	/// Clears the item's equipped hero and removes it from the hero's slot directly, instead of
	/// calling GamePlayer.UnequipItem. Nothing happens if the hero is not found.
	/// </summary>
	protected void OnClickUnequipEx()
	{
		PlayerHero hero;
		if (GamePlayer.Instance.HeroesComponent.TryGetPlayerHero(mHeroIndex, out hero))
		{
			GamePlayer.Instance.InvenEquipComponent.SetEquipmentEquipped(mItemIndex, 0);
			hero.UnequipItem(mItemSlot);
			ClosePopup();
		}
	}

	public virtual void HideAllButtons()
	{
		//hide buttons
		ButtonLock.SetActive(false);
		ButtonUnlock.SetActive(false);
		ButtonEnchant.gameObject.SetActive(false);
		ButtonEnchantDisabled.SetActive(false);
		ButtonElevation.SetActive(false);
		ButtonSellItem.SetActive(false);
		ButtonSellDisabled.SetActive(false);
		ButtonItemEquip.SetActive(false);
		ButtonItemUnequip.SetActive(false);
	}
	#endregion
}
