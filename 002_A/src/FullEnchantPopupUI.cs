/*
 * Shows a popup for one owned equipment item. Init looks the item up by its inventory index and
 * fills a lazily created icon, the localized name and a description built from the item's hidden
 * stat. It then shows the panel and plays its configured sound. Opening also plays a click sound,
 * and the back button hides the panel.
 */
using VALMEBEX.GameLogic.Data;
using UnityEngine;

public class FullEnchantPopupUI : PanelBase
{
	protected override void OnEnable()
	{
		base.OnEnable();
		SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);
	}

	protected override void OnBackButtonPressed()
	{
		this.OnClickClose();
	}

	public void Init(int itemIndex)
	{
		// The icon is created once and reused on later Init calls, so reopening the popup does not
		// stack more icons under ItemIconPosition.
		if (this.BaseItem == null)
		{
			this.BaseItem = this.CreateItemIcon(this.ItemIconPosition);
		}
		PlayerEquipItem playerEquipItem;
		if (GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(itemIndex, out playerEquipItem))
		{
			VALMEBEX.GameLogic.Data.ItemData itemData;
			if (ItemDataRepository.Instance.TryGetValue(playerEquipItem.ItemId, out itemData))
			{
				this.BaseItem.name = "item_" + 6 + "_" + itemData.ItemId.ToString() + "_0";
				this.BaseItem.InitEquipItem(playerEquipItem);
				this.ItemName.text = itemData.LocalEquipName;
                this.PopupDesc.text = GameDataUtility.GetItemStatString(itemData.HiddenStat, false);
			}
		}
        // Show and the sound run even when the item or its data is not found, and in that case the
        // labels keep whatever they held before.
        this.Show();
        SoundEffectManager.Instance.PlayClip(this.SoundName, true);
	}

    private ItemIconUI CreateItemIcon(GameObject parent)
    {
        GameObject item = NGUITools.AddChild(parent, this.ItemIconPrefab);
        ItemIconUI component = item.GetComponent<ItemIconUI>();
        component.AddTooltipHandler();
        return component;
    }

	public void OnClickClose()
	{
		base.Hide();
	}

	[SerializeField]
	private UILabel ItemName;

	[SerializeField]
	private GameObject ItemIconPosition;

	[SerializeField]
	private GameObject ItemIconPrefab;

    [SerializeField]
    private UILabel PopupDesc;

	private ItemIconUI BaseItem;

    [SerializeField]
    private string SoundName = string.Empty;
}
