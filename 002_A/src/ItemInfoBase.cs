/*
 * Fills an item detail panel from one of several sources: an owned equipment piece, an owned
 * common item, a catalogue item id with an enchant count, or a common-object table row, while
 * InitEmpty clears it. Each entry point runs the same sequence of basic info, enchant gauge, stat
 * lines, set-part icons, set-effect lines, description and collection button, and passes nulls to
 * the helper steps whose widgets should be hidden. mItemId and mItemIndex remember the shown item
 * so OnClickCollection can open the collection popup for it. prevEnchantCount keeps the last drawn
 * enchant count so a later UpdateEnchantInfo can animate the gauge over the levels gained. The
 * option and set steps are virtual so subclasses can change how stats and set progress are shown.
 */
using System;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;
using System.Linq;
using UnityEngine;

public class ItemInfoBase : ItemBasicInfo
{
	/// <summary>
	/// Every entry point clears this label except InitCommonObject, which may append a count line
	/// to it.
	/// </summary>
	[SerializeField] UILabel ItemPossessCount;

	[SerializeField] UILabel ItemEnchantCount;

	[SerializeField] UILabel ItemEnchantPercent;
	[SerializeField] UISlider ItemEnchantExpGauge;

	[SerializeField] protected List<UILabel> ItemAdditionalProperties;

	[SerializeField] protected List<UISprite> SetItemPartsIconBack;
	[SerializeField] protected List<UISprite> SetItemPartsIcon;

	[SerializeField] protected UILabel ItemSetName;
	[SerializeField] protected List<UILabel> ItemSetEffectCounts;
	[SerializeField] protected UILabel[] ItemSetEffects;

	[SerializeField] UILabel ItemDescription;

	[SerializeField] GameObject BtnCollection;

	/// <summary>
	/// mItemId feeds OnClickCollection. InitCommonObject resets mItemIndex to 0 and leaves mItemId
	/// as it was.
	/// </summary>
	int mItemIndex = 0;
	int mItemId = 0;

	/// <summary>
	/// Updated on every enchantable InitEnchantInfo call, even without animation. Opening an owned
	/// item and then calling UpdateEnchantInfo therefore animates only the newly gained levels.
	/// </summary>
	int prevEnchantCount;

	/// <summary>
	/// Looks the index up in the equipment inventory first and falls back to the common-item
	/// inventory. If neither holds it, the panel is left unchanged. heroIndexForSetCheck picks the
	/// hero whose equipped gear marks set parts and counts toward set effects.
	/// </summary>
	public void InitOwned(int itemIndex, int heroIndexForSetCheck = 0)
	{
		PlayerEquipItem equipItem = null;
		if( GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem( itemIndex, out equipItem ) ) {
			InitEquipItemInfoOwned( equipItem, heroIndexForSetCheck );
		} else {
			CommonItemObject commonItem  = null;
			if (GamePlayer.Instance.InvenCommonItemComponent.TryGetInvenItem(itemIndex, out commonItem)) {
				InitCommonItemInfoOwned( itemIndex , commonItem );
			}
		}
	}

	/// <summary>
	/// Unlike the catalogue path, this passes the item's own lock state, enchant count and new flag
	/// to the panel. It also passes the hero id, or -1 when no hero is found, so stat lines can be
	/// decorated for that hero. The gauge is drawn without animation. The collection button shows
	/// only for enchantable items.
	/// </summary>
	public void InitEquipItemInfoOwned( PlayerEquipItem equipItem , int heroIndexForSetCheck = 0 )
	{
		ItemData itemData = null;
		ItemDataRepository.Instance.TryGetValue(equipItem.ItemId, out itemData);

		PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(heroIndexForSetCheck);
		
		InitBasicInfo(itemData, equipItem.IsLocked, equipItem.EnchantCount, GamePlayer.Instance.IsEquipNew(equipItem.ItemIndex));

		InitEnchantInfo(equipItem , itemData.IsEnchantable, false);

		InitOptionList(itemData, equipItem.EnchantCount , playerHero?.HeroId ?? -1 );
		InitSetItemList(itemData, playerHero);
		InitSetOptionList(itemData, playerHero);

		ItemDescription.gameObject.SetActive(true);
		ItemDescription.text = itemData.Description;

		if(BtnCollection != null)
			BtnCollection.SetActive(itemData.IsEnchantable);

		mItemId = equipItem.ItemId;
		mItemIndex = equipItem.ItemIndex;

		if( ItemPossessCount != null )
		{
			ItemPossessCount.text = string.Empty;
		}
	}

	/// <summary>
	/// Common items have no enchant, stats or set, so each of those steps receives nulls and hides
	/// its widgets. Only the basic info and the description from the common-object table, keyed by
	/// (Kind, ObjectId), are shown.
	/// </summary>
	public void InitCommonItemInfoOwned( int itemIndex, CommonItemObject commonItem)
	{
		var commonData = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(new KeyValuePair<int, int>(commonItem.Kind, commonItem.ObjectId));

		InitBasicInfo(itemIndex, commonItem, false);
		InitEnchantInfo(null, false);
		InitOptionList(null, 0, 0);
		InitSetItemList(null, null);
		InitSetOptionList(null, null);

		ItemDescription.gameObject.SetActive(true);
		ItemDescription.text = commonData.Description;
		
		if(BtnCollection != null)
			BtnCollection.SetActive(false);

		mItemIndex = itemIndex;
		if( ItemPossessCount != null )
		{
			ItemPossessCount.text = string.Empty;
		}
	}

	/// <summary>
	/// Shows an item by id rather than by an owned instance, so nothing is locked or new and no
	/// hero is considered.
	/// </summary>
	public void Init(int itemId, int enchantCount, bool showOwnedHistory = false)
	{
		ItemData itemData = null;
		ItemDataRepository.Instance.TryGetValue(itemId, out itemData);

		if(BtnCollection != null)
			BtnCollection.SetActive(true);	

		mItemId = itemId;	

		InitEquipItem(itemData, enchantCount, showOwnedHistory);
	}
	
	/// <summary>
	/// Catalogue display: passes hero id -1 to InitOptionList and a null hero to both set steps. As
	/// a result, no set part is marked and every set effect uses the not-applied color.
	/// </summary>
	public void InitEquipItem(ItemData itemData, int enchantCount, bool showOwnedHistory = false)
	{
		InitBasicInfo(itemData, false , enchantCount , false );	
		
		if( showOwnedHistory ) {
			GameDataUtility.SetItemIconEquipmentOwnedState( itemIcon, itemData.ItemId );	
		}

		InitEnchantInfo(null, false);

		InitOptionList(itemData, enchantCount , -1 );
		InitSetItemList(itemData, null);
		InitSetOptionList(itemData, null);

		if (ItemDescription)
		{
			ItemDescription.gameObject.SetActive(true);
			ItemDescription.text = itemData.Description;
		}

		if(BtnCollection != null)
			BtnCollection.SetActive(true);	

		mItemId = itemData.ItemId;

		if( ItemPossessCount != null )
		{
			ItemPossessCount.text = string.Empty;
		}
	}

	/// <summary>
	/// InitEmpty runs first, which hides every equipment-only section and leaves ItemPossessCount
	/// empty before a line may be appended to it.
	/// </summary>
	public void InitCommonObject(CommonObjectTableCSV csvData, int amount)
	{
		InitEmpty();

		itemIcon.gameObject.SetActive(true);
		NGUIService.SetCommonIcon(itemIcon.transform , new CommonItemObject(csvData.Kind, csvData.ObjectId, amount));

		InitBasicInfo(csvData, amount, false);
		
		ItemDescription.gameObject.SetActive(true);
		ItemDescription.text = csvData.Description;

		if( ItemPossessCount != null ) {
			// For these five kinds only, a text line with the player's usable amount of this
			// Kind/ObjectId is appended. Any other kind leaves the label empty.
			var consumeType = (ObjectKind)csvData.Kind;
			if( consumeType == ObjectKind.KIND_HERO_XP || 
				consumeType == ObjectKind.KIND_ELEVATION_MATERIAL ||
				consumeType == ObjectKind.KIND_HERO_SKILL_UPGRADE_MATERIAL ||
				consumeType == ObjectKind.KIND_HERO_MAX_LEVEL_UP ||
				consumeType == ObjectKind.KIND_HERO_CONDITION_UP ) {
				ItemPossessCount.text += GameData.UITextRepository.Instance.GetText(12052, new string[]{ GamePlayer.Instance.InvenCommonItemComponent.GetUsableItemAmount( csvData.Kind, csvData.ObjectId ).ToString()});
			}
		}
		
		if(BtnCollection != null)
			BtnCollection.SetActive(false);	

		mItemIndex = 0;
	}

	/// <summary>
	/// Hides every section. The null checks let the optional widgets be left unassigned on a panel.
	/// </summary>
	public void InitEmpty()
	{
		InitBasicEmpty();
		InitEnchantInfo(null, false);

		InitOptionList(null, 0, 0);
		InitSetItemList(null, null);
		InitSetOptionList(null, null);

		if (ItemDescription != null)
		{
			ItemDescription.gameObject.SetActive(false);
		}

		if( ItemPossessCount != null )
		{
			ItemPossessCount.text = string.Empty;
		}

		if(BtnCollection != null)
			BtnCollection.SetActive(false);	
	}

	/// <summary>
	/// When isEnchantable is true, equipItem supplies the gauge fill, the count-of-max text and the
	/// percent. At the maximum count, a fixed text replaces the percent. With the P1 format, a fill
	/// of 0.456 prints as 45.6% in the current culture.
	/// </summary>
	private void InitEnchantInfo(PlayerEquipItem equipItem, bool isEnchantable, bool gaugeAnimation = false)
	{
		if( isEnchantable ) {
			ItemEnchantCount.gameObject.SetActive(true);
			ItemEnchantPercent.gameObject.SetActive(true);
			ItemEnchantExpGauge.gameObject.SetActive(true);

			int currExp = 0;
			float enchantValue = equipItem.GetEnchantGaugeValue( 0, 0, out currExp);
			
			ItemEnchantCount.text = string.Format(GameData.UITextRepository.Instance.GetText(12048), equipItem.EnchantCount.ToString(), equipItem.EnchantCountMax.ToString());
			ItemEnchantPercent.text = (equipItem.EnchantCount == equipItem.EnchantCountMax) ? GameData.UITextRepository.Instance.GetText(10302) : enchantValue.ToString("P1");

			ItemEnchantExpGauge.barAnimation = gaugeAnimation;
			// With animation on, the gauge loops once per level gained since prevEnchantCount.
			// Going from 3 to 5 sets loopCount to 2, and no gain plays without looping.
			if (gaugeAnimation) {
				int deltaEnchant = equipItem.EnchantCount - prevEnchantCount;
				if (deltaEnchant > 0) {
					ItemEnchantExpGauge.loopAnimation = true;
					ItemEnchantExpGauge.loopCount = deltaEnchant;
				} else {
					ItemEnchantExpGauge.loopAnimation = false;
				}
			}
			ItemEnchantExpGauge.value = enchantValue;

			prevEnchantCount = equipItem.EnchantCount;
		} else {
			// This branch null-checks each widget, so panels without an enchant section can still
			// call it.
			if ( ItemEnchantCount != null ) ItemEnchantCount.gameObject.SetActive(false);
			if ( ItemEnchantPercent != null ) ItemEnchantPercent.gameObject.SetActive(false);
			if ( ItemEnchantExpGauge != null ) ItemEnchantExpGauge.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Redraws the gauge and then rebuilds the icon from the item's current enchant count, lock and
	/// new state, without reinitialising the rest of the panel.
	/// </summary>
	public void UpdateEnchantInfo( PlayerEquipItem equipItem, bool isEnchantable, bool gaugeAnimation)
	{
		InitEnchantInfo(equipItem, isEnchantable, gaugeAnimation);

		ItemData itemData = ItemDataRepository.Instance.Find(equipItem.ItemId);
		itemIcon.gameObject.SetActive(true);
		itemIcon.Init((int)itemData.Grade, itemData.IconName, itemData.LocalEquipName, string.Empty, equipItem.IsLocked, equipItem.EnchantCount , GamePlayer.Instance.IsEquipNew( equipItem.ItemIndex ) );
		itemIcon.SetClass(itemData.SpecialOptionHeroType);
	}

	/// <summary>
	/// Writes the stat strings into the labels in order, as white text. Strings beyond the label
	/// count are dropped and unused labels are hidden; for example, 3 strings and 5 labels fill
	/// labels 0-2 and hide 3-4. The flag passed to the stat builder becomes true once enchantCount
	/// reaches 25.
	/// </summary>
	protected virtual void InitOptionList(ItemData itemData, int enchantCount , int heroId )
	{
		if (itemData == null)
		{
			ItemAdditionalProperties.ForEach(label => label.gameObject.SetActive(false));
			return;
		}

		var statStrings = GameDataUtility.GetDecoratedItemStatStrings(itemData , heroId, (enchantCount >= 25) );
		int i = 0;
		foreach (var statString in statStrings) {
			if (i >= ItemAdditionalProperties.Count)
				break;

			var uiLabel = ItemAdditionalProperties[i];
			uiLabel.gameObject.SetActive(true);
			uiLabel.text= statString;
			uiLabel.color = GlobalConstants.FmWhite;
			++i;
		}

		while (i < ItemAdditionalProperties.Count)
			ItemAdditionalProperties[i++].gameObject.SetActive(false);
	}

	/// <summary>
	/// Does nothing when there is no set-name label. When the item has a set, the name and every
	/// background show. Part icon i then shows only if member i exists and CanMarkSetItem accepts
	/// it for the given hero.
	/// </summary>
	protected virtual void InitSetItemList(ItemData itemData, PlayerHero playerHero)
	{
		if (ItemSetName == null)
			return;

		if (itemData == null)
		{
			ItemSetName.gameObject.SetActive(false);
			SetItemPartsIconBack.ForEach(obj => obj.gameObject.SetActive(false));
			SetItemPartsIcon.ForEach(obj => obj.gameObject.SetActive(false));
			return;
		}

		ItemSetData setData = ItemSetRepository.Instance.Find(itemData.SetId);
		if (setData == null)
		{
			ItemSetName.gameObject.SetActive(false);
			SetItemPartsIconBack.ForEach(obj => obj.gameObject.SetActive(false));
		}
		else
		{
			ItemSetName.gameObject.SetActive(true);
			ItemSetName.text = setData.SetName;
			SetItemPartsIconBack.ForEach(obj => obj.gameObject.SetActive(true));

			// Member ids of 0 are empty slots. SetElementIds is indexed by icon slot below, and
			// icon slots past its last member stay hidden.
			var SetElementIds = setData.SetMembers.Where(x => x != 0).ToList(); // 0 not included

			// Example: members {101, 0, 103} become [101, 103], so icon slot 1 represents item
			// 103.
			for (var i = 0; i < SetItemPartsIcon.Count; i++)
			{
				var partIcon = SetItemPartsIcon[i];
				bool enabled = i < SetElementIds.Count && CanMarkSetItem(playerHero, SetElementIds[i]);
				partIcon.gameObject.SetActive(enabled);

				if (enabled)
				{
					ItemData SetPartItem = null;
					if (ItemDataRepository.Instance.TryGetValue(SetElementIds[i], out SetPartItem))
					{
						NGUIService.SetUISprite("ItemUI", SetPartItem.IconName, partIcon);

						// Each part icon needs a child named Grade. Its sprite gets the grade
						// frame of that part's item.
						var gradeTransform = partIcon.gameObject.transform.FindChild("Grade");
						var gradeSprite = gradeTransform.GetComponent<UISprite>();
						if (gradeSprite != null)
						{
							string gradeName = ItemIconUI.GetItemGradeSpriteName((int)SetPartItem.Grade);
							NGUIService.SetUISprite("NewGameUI", gradeName, gradeSprite);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A part is marked only when a hero is given and that hero has this item id equipped.
	/// </summary>
	protected virtual bool CanMarkSetItem(PlayerHero playerHero, int itemId)
	{
		return playerHero != null &&
			GamePlayer.Instance.IsHeroEquippedItem(playerHero.HeroIndex, itemId);
	}
	
	/// <summary>
	/// Active option i needs i + 2 pieces: option 0 at 2 pieces, option 1 at 3. Skipped inactive
	/// options still raise the threshold of later ones, but they use no label, so labels fill
	/// densely. Each line is colored by whether the hero's equipped count reaches its threshold.
	/// With a null hero the count is 0, so every line uses the not-applied color.
	/// </summary>
	protected virtual void InitSetOptionList(ItemData itemData, PlayerHero playerHero)
	{
		if (itemData == null)
		{
			ItemSetEffectCounts.ForEach(label => label.gameObject.SetActive(false));
			return;
		}

		ItemSetData setData = ItemSetRepository.Instance.Find(itemData.SetId);
		if (setData == null)
		{
			ItemSetEffectCounts.ForEach(label => label.gameObject.SetActive(false));
		}
		else
		{
			int appliedSetItemCount = GetAppliedSetItemCount(playerHero, setData);

			int appliedStatsCount = 0;
			for (int i = 0; i < setData.ItemOptions.Count; ++i)
			{
				if (!setData.ItemOptions[i].IsActive)
					continue;

				// Options beyond the label count are still counted but not drawn. The hiding loop
				// below then starts past the end and does nothing.
				if (ItemSetEffectCounts != null && appliedStatsCount < ItemSetEffectCounts.Count)
				{
					int setEffectMinimumItemCount = i + 2;
					bool statApplied = setEffectMinimumItemCount <= appliedSetItemCount;

					ItemSetEffectCounts[appliedStatsCount].gameObject.SetActive(true);
					ItemSetEffectCounts[appliedStatsCount].text =
						GameDataUtility.GetSetTextColorTag(statApplied) + GameData.UITextRepository.Instance.GetText(12049, new string[] { setEffectMinimumItemCount.ToString() });
					ItemSetEffects[appliedStatsCount].text =
						GameDataUtility.GetSetTextColorTag(statApplied) + GameDataUtility.GetItemStatString(setData.ItemOptions[i]);
				}
				appliedStatsCount++;
			}

			for (int j = appliedStatsCount; j < ItemSetEffectCounts.Count; j++)
			{
				ItemSetEffectCounts[j].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Passes the hero's equipped item ids to the set's GetSetElementCount. A null hero gives 0.
	/// </summary>
	protected virtual int GetAppliedSetItemCount(PlayerHero playerHero, ItemSetData setData)
	{
		return playerHero == null ? 0 :
			setData.GetSetElementCount( GamePlayer.Instance.InvenEquipComponent.GetEquipItemIdsByHeroIndex( playerHero.HeroIndex ));
	}


	#region IEvent

	/// <summary>
	/// Initialises the popup with mItemId once it is created, so it shows the item recorded by the
	/// most recent entry point that set it.
	/// </summary>
	public void OnClickCollection()
	{
		var scene = SceneManager.Instance;
		scene.ShowPopup<SceneCollectionEquipInfo>(PopupType.CollectionEquipment, (popup) =>
		{
			popup.Init(mItemId);
		});
	}
	#endregion
}
