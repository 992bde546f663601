/*
 * Popup that elevates one equipped item into the item named by its ElevationId. Init looks up the
 * item, rejects items that cannot be elevated, fills in the base item, the four material slots and
 * the result item, and then enables the confirm button only when both the currency and the
 * materials suffice. A click runs the same checks again, asks for confirmation, and SendElevation
 * sends the request. When an EquipmentElevationCompleteMessage arrives, the listener attached in
 * Awake calls OnElevationSuccess. Init must run before a click, because the index, costs and item
 * ids it stores are read later.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using System.Collections.Generic;
using UnityEngine;

public class ElevationPopupUI : PanelBase
{
	[SerializeField]
	private UILabel BaseItemName;

	[SerializeField]
	private UILabel BaseItemProperty;

	[SerializeField]
	private GameObject BaseItemIconPosition;

	[SerializeField]
	private UIGrid BaseItemStarGrid;

	[SerializeField]
	private UILabel ResultItemName;

	[SerializeField]
	private UILabel ResultItemProperty;

	[SerializeField]
	private GameObject ResultItemIconPosition;

	[SerializeField]
	private UIGrid ResultItemStarGrid;

	[SerializeField]
	private UIGrid BaseMaterialGrid;

	[SerializeField]
	private GameObject BaseMaterialItemIconPrefab;

	[SerializeField]
	private UILabel ElevationCost;

	[SerializeField]
	private UIButton ConfirmElevationButton;

	[SerializeField]
	private GameObject ElevationButtonLabel;

	[SerializeField]
	private GameObject ElevationButtonLabelDisabled;

	[SerializeField]
	private GameObject ItemIconPrefab;

	private ItemIconUI BaseMaterial;

	/// <summary>
	/// BeforeItem and NewItem are created on the first Init and reused by later Init calls.
	/// </summary>
	private ItemIconUI BeforeItem;

	private ItemIconUI NewItem;

	/// <summary>
	/// Stays -1 until Init accepts an item; SendElevation only sends while this is above 0.
	/// </summary>
	private int BaseEquipmentIndex = -1;

	/// <summary>
	/// Recomputed by SetMaterialInfo on each Init; it gates both the button state and
	/// OnClickElevationButton.
	/// </summary>
	private bool enoughMaterials;

	private int elevationCost;

	private int baseItemId;

	/// <summary>
	/// Set by SetResultItemInfo and reset to 0 once OnElevationSuccess has run, so a second
	/// completion message before the next Init skips the chat announcement.
	/// </summary>
	private int resultItemId;

	/// <summary>
	/// Built in Init as "baseId_resultId", for example "1001_1002", and embedded in the tracking
	/// event sent by SendElevation.
	/// </summary>
	private string tapjoyCustomEventTrackString = string.Empty;

	private void Awake()
	{
		MessagingSystem.Instance.AttachListener(typeof(EquipmentElevationCompleteMessage), new MessageHandlerDelegate(this.HandleEquipmentElevationCompleteMessage));
	}

	private void OnDestroy()
	{
		// The detach only runs while the MessagingSystem singleton reports that it is alive.
		if (SingletonAsComponent<MessagingSystem>.IsAlive)
		{
			MessagingSystem.Instance.DetachListener(typeof(EquipmentElevationCompleteMessage), new MessageHandlerDelegate(this.HandleEquipmentElevationCompleteMessage));
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);
	}

	/// <summary>
	/// Any message of the attached type is treated as success; its contents are not read.
	/// </summary>
	private bool HandleEquipmentElevationCompleteMessage(BaseMessage msg)
	{
		this.OnElevationSuccess();
		return true;
	}

	public void Init(int itemIndex)
	{
		if (this.BeforeItem == null)
		{
			this.BeforeItem = this.CreateItemIcon(this.BaseItemIconPosition);
		}
		if (this.NewItem == null)
		{
			this.NewItem = this.CreateItemIcon(this.ResultItemIconPosition);
		}
		PlayerEquipItem playerEquipItem;
		// The item index is resolved against the player's equipment inventory; if the index or its
		// item data is not found, the code falls through to the generic error popup at the end.
		if (GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(itemIndex, out playerEquipItem))
		{
			ItemData itemData;
			// An item that cannot be elevated closes the popup before any part of it is filled in.
			if (!playerEquipItem.CanElevate)
			{
				SceneManager.Instance.ShowConfirmPopup(10010, string.Empty, string.Empty, null, null, CurrencyType.CURRENCY_NONE, 0, null);
				base.gameObject.SetActive(false);
				return;
			}
			if (VALMEBEX.GameLogic.Data.ItemDataRepository.Instance.TryGetValue(playerEquipItem.ItemId, out itemData))
			{
				this.BaseEquipmentIndex = itemIndex;
				this.baseItemId = playerEquipItem.ItemId;
				// Show runs before the fields are filled, so filling them happens on a visible
				// panel.
				base.Show();
				this.SetBaseItemInfo(playerEquipItem, itemData);
				this.SetMaterialInfo(itemData);
				this.SetResultItemInfo(itemData.ElevationId);
				this.elevationCost = itemData.ElevationCostAmount;
				// Affordability is checked in the item's own ElevationCurrencyType, and the result
				// colors the cost text.
				bool flag = GamePlayer.Instance.CheckMyCurrency((CurrencyType)itemData.ElevationCurrencyType, this.elevationCost);
				// The color tag from GetResourceColorTag is closed by NGUI's "[-]" so that only
				// the number is tinted.
				this.ElevationCost.text = GameDataUtility.GetResourceColorTag(flag) + this.elevationCost.ToString() + "[-]";
				// The button state and the two labels use the same condition, so exactly one label
				// is shown.
				this.ConfirmElevationButton.isEnabled = (flag && this.enoughMaterials);
				this.tapjoyCustomEventTrackString = string.Format("{0}_{1}", this.baseItemId, itemData.ElevationId);
				this.ElevationButtonLabel.SetActive(flag && this.enoughMaterials);
				this.ElevationButtonLabelDisabled.SetActive(!flag || !this.enoughMaterials);
				// Each shortage requests its own placement, so a player short of both currency and
				// materials triggers two requests.
				if (!flag)
				{
					TapjoyManager.Instance.RequestPlacement(new TapjoyManager.PlacementEnum[]
					{
						TapjoyManager.PlacementEnum.NotEnoughGoldExpose
					});
				}
				if (!this.enoughMaterials)
				{
					TapjoyManager.Instance.RequestPlacement(new TapjoyManager.PlacementEnum[]
					{
						TapjoyManager.PlacementEnum.NotEnoughMaterial
					});
				}
				return;
			}
		}
		SceneManager.Instance.ShowConfirmPopup(10001, "Unknown Error occured", string.Empty, null, null, CurrencyType.CURRENCY_NONE, 0, null);
		base.gameObject.SetActive(false);
	}

	private ItemIconUI CreateItemIcon(GameObject parent)
	{
		GameObject gameObject = NGUITools.AddChild(parent, this.ItemIconPrefab);
		ItemIconUI component = gameObject.GetComponent<ItemIconUI>();
		component.AddTooltipHandler();
		return component;
	}

	private ItemIconUI CreateMaterialItemIcon(GameObject parent)
	{
		GameObject gameObject = NGUITools.AddChild(parent, this.BaseMaterialItemIconPrefab);
		ItemIconUI component = gameObject.GetComponent<ItemIconUI>();
		component.AddTooltipHandler();
		return component;
	}

	private void SetBaseItemInfo(PlayerEquipItem item, ItemData itemData)
	{
		this.BaseItemName.text = GameDataUtility.GetItemGradeColorTag(itemData.Grade) + itemData.LocalEquipName;
		this.BaseItemProperty.text = GameDataUtility.GetBasicStatText(itemData, 0);
		// Example: item id 1001 gives the name "item_6_1001_0"; SetResultItemInfo uses the same
		// pattern for NewItem.
		this.BeforeItem.name = "item_" + 6 + "_" + itemData.ItemId + "_0";
		this.BeforeItem.InitEquipItem(item);
		if (this.BaseItemStarGrid != null)
		{
			// Children whose index is below the grade are shown, so grade 3 shows stars 0 to 2 and
			// hides the rest.
			for (int i = 0; i < this.BaseItemStarGrid.transform.childCount; i++)
			{
				Transform child = this.BaseItemStarGrid.transform.GetChild(i);
				if (child != null)
				{
					child.gameObject.SetActive(i < (int)itemData.Grade);
				}
			}
			this.BaseItemStarGrid.Reposition();
		}
	}

	private void SetMaterialInfo(ItemData itemData)
	{
		// Old material icons are destroyed first so that repeated Init calls do not stack them.
		NGUIService.DestroyAllChildUI(this.BaseMaterialGrid.transform);
		this.enoughMaterials = true;
		// Exactly four slots are read from ElevationMaterialItemId and ElevationMaterialCount; a
		// slot without a table row is skipped and leaves enoughMaterials unchanged.
		for (int i = 0; i < 4; i++)
		{
			KeyValuePair<int, int> key = new KeyValuePair<int, int>(7, itemData.ElevationMaterialItemId[i]);
			CommonObjectTableCSV commonObjectTableCSV = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(key);
			if (commonObjectTableCSV != null)
			{
				int usableItemAmount = GamePlayer.Instance.InvenCommonItemComponent.GetUsableItemAmount(7, itemData.ElevationMaterialItemId[i]);
				ItemIconUI itemIconUI = this.CreateMaterialItemIcon(this.BaseMaterialGrid.gameObject);
				itemIconUI.Init(commonObjectTableCSV.Grade, commonObjectTableCSV.IconName, commonObjectTableCSV.Name, usableItemAmount, false, 0, false, string.Empty, true);
				itemIconUI.AddTooltipHandler(commonObjectTableCSV.Kind, commonObjectTableCSV.ObjectId, usableItemAmount);
				string text = GameData.UITextRepository.Instance.GetText(10026, new string[]
				{
					itemData.ElevationMaterialCount[i].ToString()
				});
				// Example: 5 needed and 3 owned puts the requirement text on label_not_enough,
				// hides label_require and clears enoughMaterials; one short slot is enough to
				// block elevation.
				if (usableItemAmount >= itemData.ElevationMaterialCount[i])
				{
					itemIconUI.transform.FindChild("label_require").GetComponent<UILabel>().text = text;
					itemIconUI.transform.FindChild("label_not_enough").gameObject.SetActive(false);
				}
				else
				{
					itemIconUI.transform.FindChild("label_not_enough").GetComponent<UILabel>().text = text;
					itemIconUI.transform.FindChild("label_require").gameObject.SetActive(false);
					this.enoughMaterials = false;
				}
			}
		}
		this.BaseMaterialGrid.Reposition();
	}

	private void SetResultItemInfo(int resultItemId)
	{
		ItemData itemData;
		// If the result id is not found, the result fields and resultItemId keep their values from
		// before.
		if (VALMEBEX.GameLogic.Data.ItemDataRepository.Instance.TryGetValue(resultItemId, out itemData))
		{
			this.ResultItemName.text = GameDataUtility.GetItemGradeColorTag(itemData.Grade) + itemData.LocalEquipName;
			// The preview stat is the result item's default stat at enchant count 0.
			Battle.ItemOption itemStat = new Battle.ItemOption(itemData.DefaultStatType, EnchantStatPerCount.CalcValue(itemData, 0));
			this.ResultItemProperty.text = GameDataUtility.GetItemStatString(itemStat, false);
			this.NewItem.name = "item_" + 6 + "_" + itemData.ItemId + "_0";
			this.NewItem.Init((int)itemData.Grade, itemData.IconName, itemData.LocalEquipName, string.Empty, false, 0, false, string.Empty, true);
			this.NewItem.DisplayEquipOriginGachaEffect(itemData);
			this.NewItem.SetClass(itemData.SpecialOptionHeroType);
			if (this.ResultItemStarGrid != null)
			{
				for (int i = 0; i < this.ResultItemStarGrid.transform.childCount; i++)
				{
					Transform child = this.ResultItemStarGrid.transform.GetChild(i);
					if (child != null)
					{
						child.gameObject.SetActive(i < (int)itemData.Grade);
					}
				}
				this.ResultItemStarGrid.Reposition();
			}
			this.resultItemId = itemData.ItemId;
		}
	}

	/// <summary>
	/// Materials are checked before gold, and either failure plays the error sound and shows its
	/// own popup instead of the confirmation.
	/// </summary>
	public void OnClickElevationButton()
	{
		if (!this.enoughMaterials)
		{
			SoundEffectManager.Instance.PlayClip("sfx_ui_cannot_execute", true);
			SceneManager.Instance.ShowConfirmPopup(10102, string.Empty, string.Empty, null, null, CurrencyType.CURRENCY_NONE, 0, null);
			return;
		}
		// Here the check compares CurrentGold with elevationCost.
		if (GamePlayer.Instance.CurrentGold < this.elevationCost)
		{
			SoundEffectManager.Instance.PlayClip("sfx_ui_cannot_execute", true);
			SceneManager.Instance.ShowConfirmPopup(10101, string.Empty, string.Empty, null, null, CurrencyType.CURRENCY_NONE, 0, null);
			return;
		}
		SoundEffectManager.Instance.PlayClip("sfx_click", true);
		// SendElevation is passed as the callback of the OK/cancel popup.
		SceneManager.Instance.ShowOkCancelPopup(10100, new EventDelegate(new EventDelegate.Callback(this.SendElevation)), null, null, CurrencyType.CURRENCY_NONE, 0, null, false, false);
	}

	private void SendElevation()
	{
		if (this.BaseEquipmentIndex > 0)
		{
			// The event text joins a fixed prefix, the "baseId_resultId" string and the common
			// info with semicolons.
			string customEventInfo = string.Format("승급;{0};{1}", this.tapjoyCustomEventTrackString, TapjoyManager.GetCommonInfoString(false));
			TapjoyManager.TrackItemEvent(TapjoyManager.CustomEventItemCategory.Equipment, GamePlayer.Instance.PlayerRank.ToString(), customEventInfo);
			SoundEffectManager.Instance.PlayClip("sfx_ui_button_ok", true);
			SendManager.SendEquipmentElevation(this.BaseEquipmentIndex);
			// The network loading indicator is shown after the request is sent and is not hidden
			// in this class.
			SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
		}
	}

	/// <summary>
	/// Hides the popup and plays the cutscene for the stored base and result ids.
	/// </summary>
	public void OnElevationSuccess()
	{
		base.Hide();
		SceneManager.Instance.ShowElevationCutscene(this.baseItemId, this.resultItemId);
		if (this.resultItemId != 0)
		{
			ItemData itemData = VALMEBEX.GameLogic.Data.ItemDataRepository.Instance.Find(this.resultItemId);
			// Only grades at or above Rare (5, the grade GamePlayer announces on other gains) are announced in chat.
			if (itemData != null && itemData.Grade >= VALMEBEX.GameLogic.Items.ItemGrade.Rare)
			{
				IrcChatManager.Instance.SendItemGetByElevation(this.resultItemId);
			}
			this.resultItemId = 0;
		}
	}

	public void OnClickClose()
	{
		base.Hide();
	}
}
