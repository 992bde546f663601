/*
 * Shows a detail popup for either an equipment item or a common object, drawn above the panel that
 * opened it. Init takes the equipment path when kind is 6 and otherwise looks the object up in the
 * common-object table by kind and id. Both paths create the ItemInfoBase child view on first use
 * and reuse it afterwards; Show then plays the open sound and activates the popup. mItemId keeps
 * the last equipment id for the collection button and is set to 0 when a common-object row is
 * found.
 */
using UnityEngine;
using System;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;

public class ItemInfoPopupGeneral : PanelBase
{
	[SerializeField] UIPanel Panel;
	[SerializeField] GameObject ItemInfoBasePosition;
	[SerializeField] GameObject ItemInfoBasePrefab;

	ItemInfoBase itemInfoBase;
	int mItemId;

	public void Init(int kind, int objectId, int amount, int parentPanelDepth)
	{
		if (Panel)
			Panel.depth = parentPanelDepth + 30;
		if(kind == 6) { // equip
			InitEquip(objectId, amount);
		}
		else {
			InitCommonObject(kind, objectId, amount);
		}
		Show();
	}

	public void InitEquip(int itemId, int enchantCount)
	{
		CheckItemInfoBase();

		var data = ItemDataRepository.Instance.Find(itemId);
		// An unknown id leaves mItemId and the view showing whatever they held before, yet Init
		// still calls Show.
		if(data != null) {
			mItemId = itemId;
			itemInfoBase.InitEquipItem(data, enchantCount);
		}
	}

	public void InitCommonObject(int kind, int objectId, int amount)
	{
		CheckItemInfoBase();

		var table = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(kind, objectId);
		if(table != null) {
			mItemId = 0;
			itemInfoBase.InitCommonObject(table, amount);
		}
	}

	void CheckItemInfoBase()
	{
		if(itemInfoBase == null) {
			var go = NGUITools.AddChild(ItemInfoBasePosition, ItemInfoBasePrefab);
			itemInfoBase = go.GetComponent<ItemInfoBase>();
		}
	}

	public void OnClickCollection()
	{
		SceneManager.Instance.ShowPopup<SceneCollectionEquipInfo>(PopupType.CollectionEquipment, (popup) => {
			// After a common object was shown, mItemId is 0, so the collection popup receives 0.
			popup.Init(mItemId);
		});
	}

	public override void Show()
	{
		SoundEffectManager.Instance.PlayClip("sfx_click_openpopup", true);

		if(!isActiveAndEnabled)
			gameObject.SetActive(true);
	}

	public override void Hide()
	{
		SoundEffectManager.Instance.PlayClip("sfx_click_closepopup", true);

		if(isActiveAndEnabled)
			gameObject.SetActive(false);
	}

	protected override void Instance_BackKeyPressed(object sender, EventArgs e)
	{
		if(gameObject.activeSelf) {
			// The back key does nothing while a tutorial or a story is in progress, so it cannot
			// interrupt them.
			if(TutorialManager.Instance.GetCurrentTutorialId() > 0 || StoryManager.Instance.GetCurrentStoryId() > 0)
				return;

			OnBackButtonPressed();
		}
	}
}
