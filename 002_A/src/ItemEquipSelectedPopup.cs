/*
 * Extends the item info popup so it offers Change when the hero already has an item in this slot
 * and Equip when the slot is empty. With neither an item nor its data, Change is hidden after the
 * base buttons are set.
 */
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using UnityEngine;

public class ItemEquipSelectedPopup : ItemInfoPopup
{
	protected override void SetButtons(PlayerEquipItem equipItem, VALMEBEX.GameLogic.Data.ItemData itemData)
	{
		base.SetButtons(equipItem, itemData);
		if (equipItem == null && itemData == null)
		{
			this.ButtonItemChange.SetActive(false);
			return;
		}
		PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(this.mHeroIndex);
		// Uses the same Weapon-based slot offset as ItemEquipPopup.Init, where 0 means nothing is
		// equipped.
		int num = playerHero.ItemIndexList[(int)(this.mItemSlot - ItemSlot.Weapon)];
		this.ButtonItemChange.SetActive(num != 0);
		this.ButtonItemEquip.SetActive(num == 0);
	}

	public override void HideAllButtons()
	{
		base.HideAllButtons();
		this.ButtonItemChange.SetActive(false);
	}

	[SerializeField]
	protected GameObject ButtonItemChange;
}
