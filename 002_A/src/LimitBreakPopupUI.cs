/*
 * Shows the result of an equipment limit break. Init creates one tooltip-enabled item icon on
 * first use and reuses it afterwards. It then fills the name, the icon and the previous and new
 * maximum enchant texts from the player's equip at itemIndex, plays the limit-break sound and
 * shows the popup. The confirm button hides the popup and then broadcasts
 * SendLimitBreakEnchantMessage. OnEnable also plays the open sound, so opening through Init plays
 * both clips.
 */
using UnityEngine;
using VALMEBEX.GameLogic.Data;

public class LimitBreakPopupUI : PanelBase {
	[SerializeField] UILabel ItemName;
	[SerializeField] GameObject ItemIconPosition;
	[SerializeField] GameObject ItemIconPrefab;
	[SerializeField] UILabel PopupDesc;

	[SerializeField] UILabel MaxEnchantPrev;
	[SerializeField] UILabel MaxEnchantCurrent;

	ItemIconUI BaseItem = null;

	#region Behaviors
	protected override void OnEnable()
	{
		base.OnEnable();
		SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);
	}
	
	public void Init(int itemIndex, int prevMaxEnchant, int curMaxEnchant)
	{
		if (BaseItem == null) {
			BaseItem = CreateItemIcon(ItemIconPosition);
		}

		PlayerEquipItem equip;
		// If the index or its item data is not found, the labels keep their earlier text but the
		// popup is still shown.
		if (GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(itemIndex, out equip))
		{
			ItemData data = null;
			if (ItemDataRepository.Instance.TryGetValue(equip.ItemId, out data)) {
				// The name follows item_<kind>_<id>_0 with kind 6, the value
				// ItemInfoPopupGeneral.Init treats as equipment.
				BaseItem.name = "item_" + 6.ToString() + "_" + data.ItemId + "_0";
				BaseItem.InitEquipItem(equip);
				ItemName.text = data.LocalEquipName;
				// The description and the new-maximum label both use curMaxEnchant; only
				// MaxEnchantPrev shows the previous value.
				PopupDesc.text = GameData.UITextRepository.Instance.GetText(10040, curMaxEnchant.ToString());
				MaxEnchantPrev.text = GameData.UITextRepository.Instance.GetText(10041, prevMaxEnchant.ToString());
				MaxEnchantCurrent.text = GameData.UITextRepository.Instance.GetText(10041, curMaxEnchant.ToString());
			}
		}

		SoundEffectManager.Instance.PlayClip("sfx_ui_equip_limit_break_2", true);
		Show();
	}

	ItemIconUI CreateItemIcon(GameObject parent)
	{
		var go = NGUITools.AddChild(parent, ItemIconPrefab);
		var icon = go.GetComponent<ItemIconUI>();
		icon.AddTooltipHandler();
		return icon;
	}

	#endregion 
	// Called from button inspector
	public void OnClickSendLimitBreakEnchant()
	{
		// The popup is hidden before the message goes out, so any listener reacts with the popup
		// already closed.
		Hide();
		MessagingSystem.Instance.TriggerMessage(new SendLimitBreakEnchantMessage());
	}
}
