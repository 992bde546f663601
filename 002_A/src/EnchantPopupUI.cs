/*
 * Drives a full-screen equipment enchant popup: one base item is shown on the left, and up to five
 * other equipment items can be chosen from a filtered inventory list on the right as enchant
 * materials. Each selection or deselection goes through OnItemSelected, which updates the
 * selected-material slots and then calls SetChangedParametersOnMaterialSelect. That call
 * recomputes material XP, the gauge and count label, the cost and buttons, and the stat preview
 * from the shared SelectedMaterialIndex list. Confirming an enchant sends the base index and five
 * material indexes to the server. Server results come back as messages, and those re-run Init to
 * rebuild the view from the updated inventory.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnchantPopupUI : ItemListComponent
{
	//Left Side UIs
	[SerializeField]
	private UILabel EnchantInfo1;

	[SerializeField]
	private UILabel EnchantInfo2;

	[SerializeField]
	private UILabel BaseItemName;

	[SerializeField]
	private UILabel BaseItemProperty;

	[SerializeField]
	private GameObject BaseItemIconPosition;

	[SerializeField]
	private GameObject[] BaseItemGradeStars;

	[SerializeField]
	private UILabel Cost;

	[SerializeField]
	private GameObject BtnEnchant;

	[SerializeField]
	private GameObject BtnEnchantDisabled;

	[SerializeField]
	private GameObject BtnElevate;

	[SerializeField]
	private GameObject BtnLimitBreak;

	[SerializeField]
	private GameObject BtnLimitBreaDisabled;

	[SerializeField]
	private GameObject BtnMaxEnchant;


	//Right Side UIs
	[SerializeField]
	private GameObject[] SelectedMaterialPositions;

	[SerializeField]
	private List<GameObject> SelectedMaterialBonus;

	[SerializeField]
	private UILabel EnchantCount;

	[SerializeField]
	private UILabel EnchantPercent;

	[SerializeField]
	private UISlider EnchantGauge;

	[SerializeField]
	private EnchantItemStatChange PropertyChange;

	[SerializeField]
	private EnchantItemStatChange HiddenStat;

    [SerializeField]
	private GameObject MaterialUnitPrefab;

	[SerializeField]
	private GameObject BaseItemIconPrefab;

    [SerializeField]
	private GameObject SelectedMaterialIconPrefab;

	/// <summary>
	/// Cache of material unit components. OnClickSelectedMaterial scans it to clear selection
	/// marks.
	/// </summary>
	private List<EnchantMaterialUnitUI> materialList = new List<EnchantMaterialUnitUI>();
	/// <summary>
	/// Five icon slots for the chosen materials, created once in Init. Slot n mirrors
	/// SelectedMaterialIndex[n], and SelectedMaterialBonus[n] marks whether that material shares
	/// the base item's slot.
	/// </summary>
	private List<ItemIconUI> SelectedMaterialIconUIs = new List<ItemIconUI>();
	/// <summary>
	/// Inventory item indexes of the chosen materials, in selection order and at most five. XP,
	/// limit-break count, cost and the enchant request are all derived from this list.
	/// </summary>
	private List<int> SelectedMaterialIndex = new List<int>();

	[SerializeField]
	private GameObject EventUIPos;

	[SerializeField]
	private GameObject EventUIPref;

	private EventBalloonUI EventUI;

	// Additional Effect
	private string LimitBreakEffectPrefab = "Textures/Effects/FX_Prefad/EF_LimitBreak_Number_Pre";
	[SerializeField]
	private GameObject LimitBreakEffectRoot;

	private GameObject _LimitBreakEffect;
	/// <summary>
	/// Created on first access by loading the prefab at LimitBreakEffectPrefab and adding it under
	/// LimitBreakEffectRoot. It stays null if the prefab fails to load, and later reads then retry
	/// the load.
	/// </summary>
	private GameObject LimitBreakEffect
	{
		get {
			if (_LimitBreakEffect == null)
			{
				GameObject prefab = ResourceWrapper.Load<GameObject>(LimitBreakEffectPrefab);
				if (prefab != null)
				{
					_LimitBreakEffect = NGUITools.AddChild(LimitBreakEffectRoot , prefab);
				}
			}

			return _LimitBreakEffect;
		}
	}

    // 정렬
	private SortingToggle Sorting;
	[SerializeField]
	private int ToggleGroupNumber = 25;
	[SerializeField]
	private UISprite[] SortingToggles;
	private Vector3 SortingSprOffset = new Vector3(38f, 0f, 0f);

	private int mItemIndex;
	
	/// <summary>
	/// Enchant count currently printed in the count label. The label-loop callbacks step it while
	/// the gauge animates.
	/// </summary>
	private int currentEstimatedEnchantCount;
	/// <summary>
	/// Estimated enchant count from the last SetCurrentGauge call. It is the target the label
	/// settles on when the gauge animation ends.
	/// </summary>
	private int previousEnchantCount;
	/// <summary>
	/// Base item's EnchantCountMax without limit-break steps. The label-loop callbacks use it.
	/// </summary>
	private int currentMaxEnchantCount;
	private int prevMaxEnchantCount = -1;

	/// <summary>
	/// Total cost computed by the last SetEnchantButton call, reported alongside the enchant
	/// request in SendEnchant.
	/// </summary>
	private int mEnchantCost;
	private ItemIconUI BaseItemIcon;

	/// <summary>
	/// GradeDesc flips every sorting indicator sprite vertically. Any other order shows them
	/// unflipped.
	/// </summary>
	void SetSortingIndicator()
	{
		for( int i = 0; i < SortingToggles.Length; i++ )
		{
			UISprite spr = SortingToggles[i];
			spr.flip = (Sorting == SortingToggle.GradeDesc) ? UIBasicSprite.Flip.Vertically : UIBasicSprite.Flip.Nothing;
		}
	}

	/// <summary>
	/// Steps to the next SortingToggle value and wraps from Max back to GradeDesc, then rebuilds
	/// the list in the new order.
	/// </summary>
	public void OnToggleSorting()
	{
		Sorting += 1;
		if( Sorting == SortingToggle.Max )
			Sorting = SortingToggle.GradeDesc;

		SetSortingIndicator();
		RefreshEquipList(currentTab);
	}

	/// <summary>
	/// Restores the saved order from the client string "EnchantSorting". An empty or non-numeric
	/// value falls back to GradeDesc. A numeric value is cast straight to SortingToggle.
	/// </summary>
	void InitSorting()
	{
		string str = GamePlayer.Instance.GetClientStringData("EnchantSorting");
		if( string.IsNullOrEmpty(str) )
			Sorting = SortingToggle.GradeDesc;
		else
		{
			int sort;
			if( int.TryParse(str, out sort) )
				Sorting = (SortingToggle)sort;
			else
				Sorting = SortingToggle.GradeDesc;
		}
	}

	/// <summary>
	/// Persists the order as its integer value, which InitSorting reads back. It runs on Hide and
	/// whenever the enchant button is clicked.
	/// </summary>
	void SaveSorting()
	{
		GamePlayer.Instance.SetClientStringData("EnchantSorting", ((int)Sorting).ToString(), true);
	}

	void Awake()
	{
		panelType = PanelType.FullScreen;

		// These listeners are attached for the component's lifetime and detached in OnDestroy, so
		// server results are handled even while the popup is inactive.
		MessagingSystem.Instance.AttachListener(typeof(CheckFullEnchantMessage), HandleCheckFullEnchantMessage);
		MessagingSystem.Instance.AttachListener(typeof(SendLimitBreakEnchantMessage), HandleSendLimitBreakEnchantMessage);
		MessagingSystem.Instance.AttachListener(typeof(EquipmentElevationCompleteMessage), HandleEquipmentElevationCompleteMessage);
	}

	void OnDestroy()
	{
		// Detaching only when the messaging system still exists keeps teardown from touching it
		// after it is gone.
		if( MessagingSystem.IsAlive )
		{
			MessagingSystem.Instance.DetachListener(typeof(CheckFullEnchantMessage), HandleCheckFullEnchantMessage);
			MessagingSystem.Instance.DetachListener(typeof(SendLimitBreakEnchantMessage), HandleSendLimitBreakEnchantMessage);
			MessagingSystem.Instance.DetachListener(typeof(EquipmentElevationCompleteMessage), HandleEquipmentElevationCompleteMessage);
		}
	}

	/// <summary>
	/// After an enchant result, rebuilds the view from the updated inventory and then shows the
	/// fully-enchanted popup when the count has reached 25.
	/// </summary>
	bool HandleCheckFullEnchantMessage(BaseMessage msg)
	{
		CheckFullEnchantMessage message = msg as CheckFullEnchantMessage;
		if (message != null)
		{
			OnEnchantSuccess();
			CheckFullEnchant();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Routes a limit-break confirmation into the normal enchant flow, so it gets the same cost
	/// check and confirmation popup.
	/// </summary>
	bool HandleSendLimitBreakEnchantMessage(BaseMessage msg)
	{
		SendLimitBreakEnchantMessage message = msg as SendLimitBreakEnchantMessage;
		if (message != null)
		{
			OnClickEnchant();
		}
		return true;
	}

	/// <summary>
	/// After elevation completes, the base item's data has changed, so the whole popup is
	/// re-initialised.
	/// </summary>
	bool HandleEquipmentElevationCompleteMessage(BaseMessage msg)
	{
		EquipmentElevationCompleteMessage message = msg as EquipmentElevationCompleteMessage;
		if (message != null)
		{
			OnEnchantSuccess();
		}
		return true;
	}

	/// <summary>
	/// The event balloon is created once and then refreshed on every enable, so it follows
	/// whichever event is current each time the popup opens.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
		SoundEffectManager.Instance.PlayClip("sfx_click_openpopup");
		InitEventUI();
		SetEventUI();
	}

	/// <summary>
	/// Resets the popup for the item at itemIndex. It clears the chosen materials, lazily builds
	/// the base icon and the five material slots, then fills the left side from the inventory. With
	/// autoSelectTab, the tab starts at EquipAll and switches to the base item's own slot category
	/// when its data is found. The order matters: SetCurrentGauge with zero XP sets the baseline
	/// for currentEstimatedEnchantCount before any material is added.
	/// </summary>
	public void Init(int itemIndex, bool autoSelectTab)
	{
		mItemIndex = itemIndex;

		// 재료 초기화
		SelectedMaterialIndex.Clear();
		EnchantInfo1.text = GameData.UITextRepository.Instance.GetText(10031);
		EnchantInfo2.text = GameData.UITextRepository.Instance.GetText(10032);

		if (BaseItemIcon == null)
		{
			// 강화 장비 아이템 생성
			GameObject EnchantIconObject = NGUITools.AddChild(BaseItemIconPosition, BaseItemIconPrefab);
			BaseItemIcon = EnchantIconObject.GetComponent<ItemIconUI>();
            // 프리팹에 Collider가 포함되어 있어 이벤트 처리를 받고 있었음.
			BaseItemIcon.AddTooltipHandler();
		}

		// Material slot icons are created once, with their colliders off and hidden. Later calls
		// only hide them, because the selection was just cleared.
		if (SelectedMaterialIconUIs.Count <= 0)
		{
			for (int i = 0; i < 5; i++)
			{
				GameObject EnchantMaterialObject = NGUITools.AddChild(SelectedMaterialPositions[i], SelectedMaterialIconPrefab);
				ItemIconUI EnchantMaterialObjectUI = EnchantMaterialObject.GetComponent<ItemIconUI>();

				SelectedMaterialIconUIs.Add(EnchantMaterialObjectUI);
				EnchantMaterialObject.GetComponent<Collider>().enabled = false;
                EnchantMaterialObject.SetActive(false);
			}
		}
        else
        {
            SelectedMaterialIconUIs.ForEach(delegate (ItemIconUI iconUI)
            {
                iconUI.gameObject.SetActive(false);
            });
        }

		SelectedMaterialBonus.ForEach(delegate (GameObject obj)
		{
			obj.SetActive(false);
		});

		if (autoSelectTab)
			currentTab = InventoryTabCategory.EquipAll;

		PlayerEquipItem equipItem;
		if (GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(itemIndex, out equipItem))
		{
			ItemData itemData = null;
			if (ItemDataRepository.Instance.TryGetValue(equipItem.ItemId, out itemData))
			{
				SetBaseItemInfo(equipItem, itemData);
				SetCurrentGauge(equipItem, 0);
				// No materials are selected yet, so the limit-break count passed here is 0.
				SetEnchantButton(equipItem.EnchantCount, equipItem.EnchantCountMax, (int)itemData.Grade, 0);

				if (autoSelectTab)
					currentTab = ItemSlotToInventoryTabCategory(itemData.ItemSlot);
			}
		}

		InitSorting();
		SetSortingIndicator();

		// Runs after sorting is restored, so the list the base class builds uses the saved order.
		base.Init(currentTab, false, true);
		SetPropertyChange();
	}

	/// <summary>
	/// Deactivates the grid and scroll view while the list is rebuilt, then reactivates them and
	/// resets layout and scroll position.
	/// </summary>
	public override void OnTab()
	{
		base.OnTab();
        
        ItemListGrid.gameObject.SetActive(false);
        ItemListScrollView.gameObject.SetActive(false);
        
		RefreshEquipList(currentTab);

        ItemListGrid.gameObject.SetActive(true);
        ItemListScrollView.gameObject.SetActive(true);

		ItemListGrid.Reposition();
		ItemListScrollView.ResetPosition();
	}

	/// <summary>
	/// Left empty, so the base class's selection handling has no effect here. Material selection is
	/// handled in OnItemSelected.
	/// </summary>
	protected override void SetSelected(bool isSelected, int equipIdx)
	{
	}

	/// <summary>
	/// Fills the cached icon list with the equipment of the tab's category in the chosen sort
	/// order, creating icons when there are too few. An icon is hidden and unregistered from the
	/// scroll view when it is the base item, is locked, has no item data, or has no entry left in
	/// the list. Any exception while rebuilding is caught and reported with confirm popup 10004.
	/// </summary>
	protected override void RefreshEquipList(InventoryTabCategory category)
	{
		try {
		PlayerEquipItem itemhere = GamePlayer.Instance.InvenEquipComponent.Find(mItemIndex);
		ItemSlot itemSlotCategory = (ItemSlot)category;
		// The tab value is cast to ItemSlot. Any value above 5 leaves the list as it is.
		if ((int)itemSlotCategory > 5)
		{
			return;
		}

		Dictionary<int, PlayerEquipItem> sortedEquips = GamePlayer.Instance.InvenEquipComponent.GetEquips(itemSlotCategory, false,
			true);
		List<PlayerEquipItem> equipList = new List<PlayerEquipItem>(
				SortingService.CreateListSortedForEnchant(sortedEquips.Values.ToList(), Sorting == SortingToggle.GradeDesc));

		if (currentItemIconList.Count < sortedEquips.Count)
		{
			int diff = sortedEquips.Count - currentItemIconList.Count;
			CreateInventoryItemIcons(diff);
		}

		int index = 0;

		// Icons are paired with sorted items by position. Entries that are skipped still consume
		// an icon, so hidden icons can sit between visible ones.
		foreach (ItemIconUI cachedComp in currentItemIconList.Keys.ToList())
		{
                UIScrollViewItem cachedScrollItem = cachedComp.GetComponent<UIScrollViewItem>();

			if (index < equipList.Count)
			{
				cachedComp.gameObject.SetActive(true);
                cachedScrollItem.enabled = true;

				PlayerEquipItem equipItem = equipList[index];

				cachedComp.name = "EquipList_" + equipItem.ItemIndex;
				currentItemIconList[cachedComp] = equipItem.ItemIndex;
				ItemData item = null;

				if (equipItem.ItemIndex != mItemIndex && equipItem.IsLocked == false && ItemDataRepository.Instance.TryGetValue(equipItem.ItemId, out item))
				{
					bool isNew = GamePlayer.Instance.IsEquipNew(equipItem.ItemIndex);

                    EnchantMaterialUnitUI enchantMaterialUnitUI = (EnchantMaterialUnitUI)cachedComp;
                    // The second argument is true when the candidate shares the base item's slot,
                    // which is the same-slot case that earns the 1.5x XP in
                    // CalculateTotalMaterialXP.
                    enchantMaterialUnitUI.Init(equipItem, equipItem.Slot == itemhere.Slot, false);
					enchantMaterialUnitUI.SetSelected(SelectedMaterialIndex.Contains(equipItem.ItemIndex));

					// Because && binds tighter than ||, a candidate is disabled only when the base
					// is at its enchant max and either the base is not Legendary or the candidate
					// has a different ItemId without the LimitBreak flag.
					enchantMaterialUnitUI.SetDisable(
                        itemhere.EnchantCount >= itemhere.EnchantCountMax 
                        && (equipItem.ItemId != itemhere.ItemId
                        && item.LimitBreak == false || itemhere.Grade != ItemGrade.Legendary)
                    );
				}
				else
				{
                    ItemListScrollView.UnregisterItem(cachedScrollItem);
                    cachedScrollItem.enabled = false;
					cachedComp.gameObject.SetActive(false);
				}
			}
			else
			{
                ItemListScrollView.UnregisterItem(cachedScrollItem);
                cachedScrollItem.enabled = false;
				cachedComp.gameObject.SetActive(false);
			}

			index++;
		}

		ItemListGrid.Reposition();
		StartCoroutine(NGUIService.ResetClipping(ItemListScrollView));
		}
		catch {
			SceneManager.Instance.ShowConfirmPopup(10004, string.Empty, string.Empty);
		}
	}

	private void SetBaseItemInfo(PlayerEquipItem item, ItemData itemData)
	{
		BaseItemName.text = itemData.LocalEquipName;
		BaseItemProperty.text = GameDataUtility.GetBasicStatText(itemData, item.EnchantCount);

		// The icon is named from the item id and current enchant count, so it is renamed after
		// every enchant.
		BaseItemIcon.name = "item_" + 6.ToString() + "_" + itemData.ItemId.ToString() + "_" + item.EnchantCount.ToString();
		BaseItemIcon.InitEquipItem(item);

		// Stars 1 to 6 are shown up to the grade's integer value. For example, grade value 4
		// lights the first four stars and hides the last two. BaseItemGradeStars needs at least
		// six entries.
		for (int index = 1; index <= 6; index++)
		{
			BaseItemGradeStars[index - 1].SetActive(index <= (int)item.Grade);
		}
	}

	/// <summary>
	/// Updates the gauge, percent text and count label for the base item plus additionalXP. Below
	/// Legendary, or at max with no limit break, a full item is pinned to 1.0. Otherwise
	/// GetEnchantGaugeValue returns the fill and the estimated count. With zero XP and no
	/// forceUpdate, the label shows the real count and the animation baseline is reset. Otherwise
	/// the bar loops once per level of difference. For example, a label at 3 and an estimate of 5
	/// gives loopCount 2, played forward.
	/// </summary>
	private void SetCurrentGauge(PlayerEquipItem item, int additionalXP, bool forceUpdate = false)
	{
		int estimatedEnchantCount = item.EnchantCount;
		int limitBreakCount = GetLimitBreakCount();
		float estimatedEnchantGaugeValue = 0;

		if (item.Grade < ItemGrade.Legendary)
		{
			estimatedEnchantGaugeValue =
				item.EnchantCount == item.EnchantCountMax ? 1.0f : item.GetEnchantGaugeValue(additionalXP, 0, out estimatedEnchantCount);
		}
		else
		{
			estimatedEnchantGaugeValue =
				item.EnchantCount == item.EnchantCountMax && limitBreakCount == 0 ? 1.0f : item.GetEnchantGaugeValue(additionalXP, limitBreakCount, out estimatedEnchantCount);
		}

		// Reaching the max plus any limit-break steps replaces the percentage with text 10302.
		if (estimatedEnchantCount == item.EnchantCountMax + limitBreakCount)
		{
			EnchantPercent.text = GameData.UITextRepository.Instance.GetText(10302);
		}
		else
		{
			// "P1" formats the fraction as a percentage with one decimal place.
			EnchantPercent.text = estimatedEnchantGaugeValue.ToString("P1");
		}

		EnchantGauge.barAnimation = (additionalXP != 0 || forceUpdate);
		EnchantGauge.loopAnimation = (additionalXP != 0 || forceUpdate);

		if (additionalXP == 0 && forceUpdate == false)
		{
			EnchantCount.text = string.Format(GameData.UITextRepository.Instance.GetText(12048), item.EnchantCount.ToString(), (item.EnchantCountMax + limitBreakCount).ToString());
			currentEstimatedEnchantCount = estimatedEnchantCount;
		}
        else
        {
			// The loop count is measured from the label's current value, while the direction is
			// measured from the previous estimate.
			var loop = Mathf.Abs(estimatedEnchantCount - currentEstimatedEnchantCount);

			EnchantGauge.loopCount = loop;
			EnchantGauge.loopBackward = (estimatedEnchantCount - previousEnchantCount) < 0;
			
			if(EnchantGauge.loopCount <= 0)
			{
				currentEstimatedEnchantCount = previousEnchantCount;
			}

			// Going backward from a full gauge drops the label one step.
			if (previousEnchantCount == item.EnchantCountMax && (estimatedEnchantCount - previousEnchantCount) < 0)
			{
				currentEstimatedEnchantCount--;
			}

			EnchantCount.text = string.Format(GameData.UITextRepository.Instance.GetText(12048), currentEstimatedEnchantCount.ToString(), (item.EnchantCountMax + limitBreakCount).ToString());
        }

		float oldValue = EnchantGauge.value;
		// The slider always receives the value raised by 0.001. A bar whose value did not change
		// is forced to update, so the animation still plays.
		EnchantGauge.value = estimatedEnchantGaugeValue + 0.001f;

		if (oldValue == EnchantGauge.value && EnchantGauge.barAnimation)
		{
			EnchantGauge.ForceUpdate();
		}

		// These two values feed the next call and the label-loop callbacks.
		previousEnchantCount = estimatedEnchantCount;
		currentMaxEnchantCount = item.EnchantCountMax;
	}

	/// <summary>
	/// Toggles itemIndex as a material. If it is already chosen, it is removed, the later slots
	/// shift down one place, and the last slot is cleared. Otherwise it is added to the first free
	/// slot, provided fewer than five are chosen and the already-chosen materials do not already
	/// reach the cap. Both paths recompute gauge, buttons and preview, then set the matching list
	/// icon's selection mark.
	/// </summary>
	public void OnItemSelected(int itemIndex)
	{
		PlayerEquipItem equipItem = GamePlayer.Instance.InvenEquipComponent.Find(mItemIndex);
		if (equipItem == null)
		{
			return;
		}

		PlayerEquipItem equipMaterialItem = GamePlayer.Instance.InvenEquipComponent.Find(itemIndex);
		if (equipMaterialItem == null)
		{
			return;
		}

		int selectedMaterialCount = SelectedMaterialIndex.Count;
		if (selectedMaterialCount > 0)
		{
			for (int i = 0; i < selectedMaterialCount; i++)
			{
				int index = SelectedMaterialIndex[i];
				if (index == itemIndex)
				{
					// The last used slot is hidden, and the loop below redraws slots i onward from
					// the shortened list, so every slot stays aligned with SelectedMaterialIndex.
					SelectedMaterialIconUIs[selectedMaterialCount - 1].gameObject.SetActive(false);
					SelectedMaterialIndex.Remove(index);

					for (int j = i; j < selectedMaterialCount - 1; j++)
					{
						PlayerEquipItem item = GamePlayer.Instance.InvenEquipComponent.Find(SelectedMaterialIndex[j]);
						SelectedMaterialIconUIs[j].InitEquipItem(item);
                        SelectedMaterialIconUIs[j].UseInteraction(false);
						SelectedMaterialBonus[j].SetActive(equipItem.Slot == item.Slot);
                    }

					SelectedMaterialBonus[selectedMaterialCount - 1].SetActive(false);

					SetChangedParametersOnMaterialSelect();

					// FirstOrDefault returns a default pair when no icon shows this item.
					// Comparing against default skips that case.
					var currentIconUIPair = currentItemIconList.FirstOrDefault(item => item.Value == itemIndex);
					if (!currentIconUIPair.Equals(default(KeyValuePair<ItemIconUI, int>)))
					{
						currentIconUIPair.Key.SetSelected(false);
					}

					return;
				}
			}
		}

		if (selectedMaterialCount < 5)
		{
			// The candidate is included only while counting limit-break steps. The XP estimate
			// below then uses just the materials already chosen, testing whether the cap is
			// already reached without the new one.
			SelectedMaterialIndex.Add(itemIndex);
			int limitbreakCount = GetLimitBreakCount();
			SelectedMaterialIndex.Remove(itemIndex);

			int estimatedEnchantCount = 0;
			equipItem.GetEnchantGaugeValue(CalculateTotalMaterialXP(), limitbreakCount, out estimatedEnchantCount);
			// Legendary items compare against the max raised by limit-break steps. Lower grades
			// compare against the plain max. At the cap, the candidate is refused with a confirm
			// popup.
			if ((equipItem.Grade == ItemGrade.Legendary && estimatedEnchantCount == (equipItem.EnchantCountMax + limitbreakCount)) ||
			    (equipItem.Grade < ItemGrade.Legendary && estimatedEnchantCount == equipItem.EnchantCountMax))
			{
				SelectedMaterialIndex.Remove(itemIndex);

				SceneManager.Instance.ShowConfirmPopup("장비 강화", "이미 강화 최대치에 도달했으므로\n재료를 추가할 수 없습니다.");
				return;
			}

			SelectedMaterialIndex.Add(itemIndex);
			int selectedIndex = SelectedMaterialIndex.Count - 1;
			SelectedMaterialIconUIs[selectedIndex].gameObject.SetActive(true);
            SelectedMaterialIconUIs[selectedIndex].InitEquipItem(equipMaterialItem);
            SelectedMaterialIconUIs[selectedIndex].UseInteraction(false);
			SelectedMaterialBonus[selectedIndex].SetActive(equipItem.Slot == equipMaterialItem.Slot);

			SetChangedParametersOnMaterialSelect();

			var currentIconUIPair = currentItemIconList.FirstOrDefault(item => item.Value == itemIndex);
			if (!currentIconUIPair.Equals(default(KeyValuePair<ItemIconUI, int>)))
			{
				currentIconUIPair.Key.SetSelected(true);
			}
		}
	}

	/// <summary>
	/// Sums the XP of all chosen materials. Each material gives its EnchantFeedXP times (1 + 0.05 ×
	/// its enchant count), with a further ×1.5 when it shares the base item's slot. The total is
	/// then raised by the research-lab percentage, truncated. For example, feed XP 100 at +4 in the
	/// same slot gives 100 × 1.5 × 1.2 = 180. A 0.1 bonus adds 18, for 198.
	/// </summary>
	private int CalculateTotalMaterialXP()
	{
		int xp = 0;

		foreach (int itemIndex in SelectedMaterialIndex)
		{
			PlayerEquipItem equipItem;
			if (GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(itemIndex, out equipItem))
			{
                ItemData item = null;
				if (ItemDataRepository.Instance.TryGetValue(equipItem.ItemId, out item))
				{
					float enchantCountBonus = 1f + 0.05f * equipItem.EnchantCount;

					//-- 재료가 같은 부위일 경우 50%추가 지급
					PlayerEquipItem itemhere = GamePlayer.Instance.InvenEquipComponent.Find(mItemIndex);
					ItemData itemDataHere = null;
					if (ItemDataRepository.Instance.TryGetValue(itemhere.ItemId, out itemDataHere) && itemDataHere.ItemSlot == item.ItemSlot)
						xp += (int)System.Math.Round(item.EnchantFeedXP * 1.5f * enchantCountBonus);
					else
						xp += (int)System.Math.Round(item.EnchantFeedXP * enchantCountBonus);
				}
			}
		}
		float percent = GamePlayer.Instance.ResearchLabComponent.GetAdditionalEnchantExp();
		if (percent > 0)
		{
			xp += (int)(xp * percent);
		}
		return xp;
	}

	/// <summary>
	/// Common refresh after the selection changes. forceUpdate makes the gauge animate even when
	/// the XP total is zero, for example after the last material is removed.
	/// </summary>
	private void SetChangedParametersOnMaterialSelect()
	{
		PlayerEquipItem item;
		if (GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(mItemIndex, out item))
		{
			ItemData itemData = null;
			if (ItemDataRepository.Instance.TryGetValue(item.ItemId, out itemData))
			{
				SetCurrentGauge(item, CalculateTotalMaterialXP(), true);
				SetEnchantButton(item.EnchantCount, item.EnchantCountMax, (int)itemData.Grade, GetLimitBreakCount());
				SetPropertyChange();
			}
		}
	}

	/// <summary>
	/// Cost is the table amount for the current count and grade times the number of chosen
	/// materials. For example, an amount of 500 with three materials costs 1500. With no materials
	/// the cost is 0, which always counts as not enough. A missing table row also leaves cost 0.
	/// </summary>
	private void SetEnchantButton(int enchantCount, int maxEnchantCount, int itemGrade, int limitBreakCount)
	{
		bool bLimitBreak = limitBreakCount > 0;
		int cost = 0;
		bool hasEnoughCost = false;

		var key = new KeyValuePair<int, int>(enchantCount, itemGrade);
		EnchantCostTable enchantCostTable = Assets.GameClient.Script.Data.DataRepository.EnchantCostRepository.Instance.Find(key);
		if (enchantCostTable != null)
		{
			cost = enchantCostTable.Amount * SelectedMaterialIndex.Count;
			hasEnoughCost = (cost != 0 && GamePlayer.Instance.CheckMyCurrency(enchantCostTable.CurrencyType, cost));
		}

		mEnchantCost = cost;

		Cost.text = GameDataUtility.GetResourceColorTag(hasEnoughCost) + cost.ToString() + "[-]";

		// A Legendary item can keep enchanting while its count is below 25. Other grades stop at
		// their own max, where the elevate button replaces the cost label when no limit break is
		// pending.
		bool bEnableEnchant = itemGrade == (int)ItemGrade.Legendary ? enchantCount < 25 : enchantCount < maxEnchantCount;
		bool bEnableElevation = enchantCount == maxEnchantCount && itemGrade < (int)ItemGrade.Legendary && bLimitBreak == false;

		// With a pending limit break, the limit-break buttons replace the enchant buttons.
		// BtnMaxEnchant appears only when neither enchanting nor elevation applies.
		BtnEnchant.gameObject.SetActive(bEnableEnchant && hasEnoughCost && bLimitBreak == false);
		BtnEnchantDisabled.gameObject.SetActive(bEnableEnchant == true && hasEnoughCost == false && bLimitBreak == false);

		Cost.transform.parent.gameObject.SetActive(!bEnableElevation);
		BtnElevate.gameObject.SetActive(bEnableElevation);

		BtnLimitBreak.gameObject.SetActive(bLimitBreak && hasEnoughCost);
		BtnLimitBreaDisabled.gameObject.SetActive(bLimitBreak && hasEnoughCost == false);

		BtnMaxEnchant.SetActive(bEnableElevation == false && bEnableEnchant == false);
		
		SetLimitBreakEffect(bLimitBreak, limitBreakCount);

		// Every refresh where the cost cannot be paid, including the zero-material case, requests
		// the not-enough-gold placement.
		if (!hasEnoughCost)
			TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughGoldExpose);
	}

	/// <summary>
	/// Switches the effect off first, so a later coroutine can switch it back on with the new
	/// count. When the prefab could not be loaded, nothing happens.
	/// </summary>
	private void SetLimitBreakEffect(bool bLimitBreak, int limitBreakCount)
	{
		if (LimitBreakEffect)
		{
			LimitBreakEffect.SetActive(false);

			if (bLimitBreak)
			{
				StartCoroutine(PlayLimitBreak(limitBreakCount));
			}
		}
	}

	/// <summary>
	/// Re-enables the effect only after the end of the frame in which it was deactivated, then
	/// writes "+count" into its Label_Dummy/Label_Number child.
	/// </summary>
	private IEnumerator PlayLimitBreak(int count)
	{

		yield return new WaitForEndOfFrame();

		LimitBreakEffect.SetActive(true);
		LimitBreakEffect.transform.FindChild("Label_Dummy/Label_Number").GetComponent<UILabel>().text = string.Format("+{0}", count);
	}
	

	/// <summary>
	/// Shows the stat-change preview only when the chosen materials would raise the enchant count.
	/// The hidden-stat preview appears only when the estimate lands exactly on 25. Both compare the
	/// item's current count with the estimate from the current material XP and limit-break count.
	/// </summary>
	private void SetPropertyChange()
	{
		PlayerEquipItem equipItem = GamePlayer.Instance.InvenEquipComponent.Find(mItemIndex);

		if (equipItem != null)
		{
			int estimatedEnchantCount = equipItem.EnchantCount;
			float estimatedEnchantGaugeValue = equipItem.GetEnchantGaugeValue(CalculateTotalMaterialXP(), GetLimitBreakCount(), out estimatedEnchantCount);

            PropertyChange.gameObject.SetActive(equipItem.EnchantCount < estimatedEnchantCount);
            HiddenStat.gameObject.SetActive(estimatedEnchantCount == 25);

			if (equipItem.EnchantCount < estimatedEnchantCount)
            {
                ItemData itemData = null;
                if (ItemDataRepository.Instance.TryGetValue(equipItem.ItemId, out itemData))
                {
                    PropertyChange.SetStat(equipItem, itemData, equipItem.EnchantCount, estimatedEnchantCount, false);
                }

				if (estimatedEnchantCount == 25)
				{
					// itemData is null here if the lookup above failed, and it is passed through
					// unchanged.
					HiddenStat.SetStat(equipItem, itemData, equipItem.EnchantCount, estimatedEnchantCount, true);
				}
			}
		}
	}

    /// <summary>
    /// Called when the gauge animation finishes. It snaps the label to the final estimate against
    /// the max raised by limit-break steps.
    /// </summary>
    public void OnEstimatedEnchantGaugeAnimationEnd()
    {
		currentEstimatedEnchantCount = previousEnchantCount;
        int maxEnchantCount = currentMaxEnchantCount + GetLimitBreakCount();
		EnchantCount.text = string.Format(GameData.UITextRepository.Instance.GetText(12048), currentEstimatedEnchantCount.ToString(), (maxEnchantCount).ToString());
    }

    /// <summary>
    /// Called once per forward gauge loop. It raises the label by one but caps it at the base max,
    /// not the raised max.
    /// </summary>
    public void OnEstimatedEnchantCountLabelLoopUp()
    {
        currentEstimatedEnchantCount++;
        if( currentEstimatedEnchantCount > currentMaxEnchantCount )
            currentEstimatedEnchantCount = (int)currentMaxEnchantCount;

        int maxEnchantCount = currentMaxEnchantCount + GetLimitBreakCount();
        EnchantCount.text = string.Format(GameData.UITextRepository.Instance.GetText(12048), currentEstimatedEnchantCount.ToString(), (maxEnchantCount).ToString());
    }

    /// <summary>
    /// Called once per backward gauge loop. It lowers the label by one but never below 0.
    /// </summary>
    public void OnEstimatedEnchantCountLabelLoopDown()
    {
		currentEstimatedEnchantCount--;

		if(currentEstimatedEnchantCount < 0)
		{
			currentEstimatedEnchantCount = 0;
		}

		int maxEnchantCount = currentMaxEnchantCount + GetLimitBreakCount();
		EnchantCount.text = string.Format(GameData.UITextRepository.Instance.GetText(12048), currentEstimatedEnchantCount.ToString(), (maxEnchantCount).ToString());
    }

	/// <summary>
	/// Reads the slot number from the touched object's name after the "SelectedMaterial" prefix, so
	/// "SelectedMaterial3" maps to list index 2. Touching an empty slot does nothing. Otherwise the
	/// item is deselected through OnItemSelected, which removes it because it is already chosen.
	/// </summary>
	public void OnClickSelectedMaterial()
	{
		string sourceIndex = UICamera.currentTouch.current.name.Substring("SelectedMaterial".Length);
		int index = System.Convert.ToInt32(sourceIndex) - 1;

		if (SelectedMaterialIndex.Count > index)
		{
			foreach (EnchantMaterialUnitUI unit in materialList)
			{
				if (unit.ItemIndex == SelectedMaterialIndex[index])
				{
					unit.SetSelected(false);
				}
			}

			OnItemSelected(SelectedMaterialIndex[index]);
		}
	}

	// 강화 클릭시 팝업 체크용
	public void OnClickEnchant()
	{
		SaveSorting();

		PlayerEquipItem item=null;
		if (GamePlayer.Instance.InvenEquipComponent. TryGetPlayerEquipItem(mItemIndex, out item))
		{
			if (item.Grade < ItemGrade.Legendary && item.EnchantCount == item.EnchantCountMax)
			{
				SceneManager.Instance.ShowPopup<ElevationPopupUI>(PopupType.ItemElevation,
					(popup) => popup.Init(item.ItemIndex));
				return;
			}

			ItemData itemData = null;
		if (ItemDataRepository.Instance.TryGetValue(item.ItemId, out itemData))
        {
            // isAllCommon stays true unless a material has a grade value of 4 or more and is not
            // flagged as an enchant material. It picks between confirm texts 10110 and 10116.
            bool isAllCommon = true;
			foreach (int itemIndex in SelectedMaterialIndex)
			{
				PlayerEquipItem equipItem = GamePlayer.Instance.InvenEquipComponent.Find(itemIndex);
				if ((int)equipItem.Grade >= 4 && equipItem.IsEnchantMaterial == false)
				{
					isAllCommon = false;
					break;
				}
			}

			var key = new KeyValuePair<int, int>(item.EnchantCount, (int)itemData.Grade);
			EnchantCostTable enchantCostTable = Assets.GameClient.Script.Data.DataRepository.EnchantCostRepository.Instance.Find(key);

			if (enchantCostTable != null)
			{
				int totalCost = enchantCostTable.Amount * SelectedMaterialIndex.Count;
				bool hasEnoughCost = GamePlayer.Instance.CheckMyCurrency(enchantCostTable.CurrencyType, totalCost);
				if( hasEnoughCost)
				{
                    SoundEffectManager.Instance.PlayClip("sfx_ui_select");
                    if (isAllCommon)
                    {
                        SceneManager.Instance.ShowOkCancelPopup(10110, new EventDelegate(SendEnchant));    
                    }
                    else
                    {
					    SceneManager.Instance.ShowOkCancelPopup(10116, new EventDelegate(SendEnchant));
                    }
				}
                else
                {
                    // 골드 등이 부족하다는 메시지 출력
                    SoundEffectManager.Instance.PlayClip("sfx_ui_cannot_execute");
                    SceneManager.Instance.ShowConfirmPopup(10111, string.Empty, string.Empty);
                }
			}
		}
		}
	}

	/// <summary>
	/// The server call always takes five material indexes. Unused slots are sent as 0. The
	/// net-loading overlay stays up until the result message arrives and re-runs Init.
	/// </summary>
	private void SendEnchant()
	{
		int[] materials = new int[5];

		for (int index = 0; index < 5; index++)
		{
			materials[index] = SelectedMaterialIndex.Count > index ? SelectedMaterialIndex[index] : 0;
		}

		TapjoyManager.PrepareTrackTapjoyCustomEventEnchant(mItemIndex, materials, mEnchantCost);

        SoundEffectManager.Instance.PlayClip("sfx_ui_button_ok");
		SendManager.SendEquipmentEnchant(mItemIndex, materials[0], materials[1], materials[2],
			materials[3], materials[4]);

		SceneManager.Instance.ShowNetLoading(true);
	}

	//Orange 재련일 경우 일시적으로 상한선을 늘림( +25 -> 올리고 싶음)
	//상향 단계 최대 5단계
	private int GetLimitBreakCount()
	{
		int limitBreakCount = 0;
		PlayerEquipItem equipItem;
		GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(mItemIndex, out equipItem);
		if (equipItem == null)
		{
			return 0;
		}

		foreach (int itemIndex in SelectedMaterialIndex)
		{
			PlayerEquipItem item;
			if (GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(itemIndex, out item))
			{
				ItemData itemData = null;
				if (ItemDataRepository.Instance.TryGetValue(item.ItemId, out itemData))
				{
					if (equipItem.Grade == ItemGrade.Legendary && (itemData.LimitBreak == true || itemData.ItemId == equipItem.ItemId) )
					{
						if (equipItem.EnchantCountMax + limitBreakCount + 1 <= 25)
							limitBreakCount += 1;
					}
				}
			}
		}

		return limitBreakCount;
	}

	/// <summary>
	/// Rebuilds the popup for the same base item without changing tabs, then resets the list layout
	/// and scroll position.
	/// </summary>
	private void OnEnchantSuccess()
	{
		Init(mItemIndex, false);
		ItemListGrid.Reposition();
		ItemListScrollView.ResetPosition();
	}

	/// <summary>
	/// The current max and the raised max are captured before the popup is shown, so the popup's
	/// Init callback receives the values from the moment of the click.
	/// </summary>
	public void OnClickLimitBreak()
	{
		PlayerEquipItem item;
		GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(mItemIndex, out item);

		if (item != null)
		{
			int curMaxEnchantCount = item.EnchantCountMax;
			int limitbreakCount = GetLimitBreakCount();



            // 장비 Enchant UI와의 Ray-casting 문제로 탭 시 동시에 반응하는 문제로 인해
            // UI층을 분리함 LimitBreakPopup
			SceneManager.Instance.ShowPopup<LimitBreakPopupUI>(PopupType.LimitBreak,
				(popup) =>
			{
				if (popup != null)
				{
					// 하나의 팝업 인스턴스를 공유형식으로 사용하기에
					// 초기화 변수는 호출시 바로 넣어줘야 인스턴스간 혼동이 발생하지 않는다.
					popup.Init(mItemIndex, curMaxEnchantCount, curMaxEnchantCount + limitbreakCount);
				}
			});

        }
    }

	/// <summary>
	/// A count of exactly 25 opens the fully-enchanted popup for the base item.
	/// </summary>
	public void CheckFullEnchant()
	{
		PlayerEquipItem item;
		GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(mItemIndex, out item);

		if (item != null)
		{
			if (item.EnchantCount == 25)
			{
				SceneManager.Instance.ShowPopup<FullEnchantPopupUI>(PopupType.FullyEnchanted, (popup) =>
				{
					if (popup != null)
					{
						popup.Init(mItemIndex);
					}
				});
			}
		}
	}

	/// <summary>
	/// Creates the balloon once under EventUIPos, initially hidden. Without a position, no balloon
	/// is created.
	/// </summary>
	private void InitEventUI()
	{
		if( EventUIPos == null ) return;
		if( EventUI != null ) return;

		GameObject temp = NGUITools.AddChild(EventUIPos, EventUIPref);
		EventUI = temp.GetComponent<EventBalloonUI>();
		EventUI.gameObject.SetActive(false);
	}

	/// <summary>
	/// The balloon is initialised from the current "ENCHANT_RATE_UP" event when one exists, and
	/// hidden otherwise.
	/// </summary>
	private void SetEventUI()
	{
		EventTask eventTask;
		if( GamePlayer.Instance.EventComponent.TryGetCurrentEvent("ENCHANT_RATE_UP", out eventTask) )
			EventUI.Init(eventTask);
		else
			EventUI.gameObject.SetActive(false);
	}

	/// <summary>
	/// Saves the sort order whenever the popup is hidden, so InitSorting restores it next time.
	/// </summary>
	public override void Hide()
	{
		base.Hide();

		SaveSorting();
	}
}
