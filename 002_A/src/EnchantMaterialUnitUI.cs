/*
 * List cell for one equipment item during enchant material selection, built on ItemIconUI. Init
 * fills the icon, name, stat text, hero and set option, stars and exclusivity labels from the
 * player's item and its item data. Clicking sends OnItemSelected with the stored item index to the
 * EnchantPopupUI. SetDisable only toggles a cover object.
 */
using VALMEBEX.GameLogic.Data;
using UnityEngine;

public class EnchantMaterialUnitUI : ItemIconUI
{
	[SerializeField]
	private GameObject[] GradeStar;

	[SerializeField]
	private GameObject BonusExpIcon;

	[SerializeField]
	private UILabel ItemProperty;

	[SerializeField]
	private UILabel HeroOption;

	[SerializeField]
	private UILabel SetOption;

	[SerializeField]
	private UILabel EnchantExclusive;

	[SerializeField]
	private UILabel LimitBreakExclusive;

	[SerializeField]
	private GameObject DisableCover;

	/// <summary>
	/// Captured at the start of Init and used as the key when the cell reports a click.
	/// </summary>
	private int mItemIndex;

	/// <summary>
	/// Mirrors the base selection state each time SetSelected is called.
	/// </summary>
	private bool mSelected;

	public int ItemIndex
	{
		get
		{
			return this.mItemIndex;
		}
	}

	public void Init(PlayerEquipItem equipItem, bool bBonusExp, bool isSelected = false)
	{
		try
		{
			this.mItemIndex = equipItem.ItemIndex;
			ItemData itemData;
			if (VALMEBEX.GameLogic.Data.ItemDataRepository.Instance.TryGetValue(equipItem.ItemId, out itemData))
			{
				base.Init((int)itemData.Grade, itemData.IconName, itemData.LocalEquipName, string.Empty, equipItem.IsLocked, equipItem.EnchantCount, false, string.Empty, true);
				this.ItemName.gameObject.SetActive(true);
				this.ItemName.text = itemData.LocalEquipName;
				// GradeColor is indexed by grade minus one, so grade 1 uses the first color.
				this.ItemName.color = GlobalConstants.GradeColor[(int)itemData.Grade - 1];
				this.ItemProperty.text = GameDataUtility.GetBasicStatText(itemData, equipItem.EnchantCount);
				// An item tied to one hero shows that hero's name, or fallback text 10022 when the
				// hero row is missing; an item with a hero type option shows the type name; any
				// other item shows an empty line.
				if (itemData.IsForAHero())
				{
					HeroClientCSV heroClientCSV = HeroClientCSVRepository.Instance.Find(itemData.SpecialOptionHeroId);
					this.HeroOption.text = GameData.UITextRepository.Instance.GetText(10021, new string[]
					{
						(heroClientCSV != null) ? heroClientCSV.localname : GameData.UITextRepository.Instance.GetText(10022)
					});
				}
				else if (itemData.HasHeroTypeOption())
				{
					this.HeroOption.text = GameData.UITextRepository.Instance.GetText(10021, new string[]
					{
						GameDataUtility.GetHeroTypeString(itemData.SpecialOptionHeroType)
					});
				}
				else
				{
					this.HeroOption.text = string.Empty;
				}
				// Items with SetId 0 hide the set label; others show the name of the set found by
				// SetId.
				this.SetOption.gameObject.SetActive(itemData.SetId != 0);
				if (itemData.SetId != 0)
				{
					ItemSetData itemSetData = VALMEBEX.GameLogic.Data.ItemSetRepository.Instance.Find(itemData.SetId);
					this.SetOption.text = itemSetData.SetName;
				}
			}
			// Six star objects are expected; the count shown comes from the player item's Grade,
			// not from the item data.
			for (int i = 0; i < 6; i++)
			{
				this.GradeStar[i].gameObject.SetActive(i < (int)equipItem.Grade);
			}
			this.SetSelected(isSelected);
			this.BonusExpIcon.SetActive(bBonusExp);
			// The first label shows for items whose origin is LimitBreak, and the second for items
			// with the LimitBreak flag; their texts are set whether or not they are visible.
			this.EnchantExclusive.gameObject.SetActive(itemData.Origin == ItemOrigin.LimitBreak);
			this.EnchantExclusive.text = GameData.UITextRepository.Instance.GetText(10033);
			this.LimitBreakExclusive.gameObject.SetActive(itemData.LimitBreak);
			this.LimitBreakExclusive.text = GameData.UITextRepository.Instance.GetText(10034);
		}
		catch
		{
			// Any exception during setup shows popup 10004, and the fields reached before the
			// failure keep the values they were given.
			SceneManager.Instance.ShowConfirmPopup(10004, string.Empty, string.Empty, null, null, Assets.GameClient.Script.Base.CurrencyType.CURRENCY_NONE, 0, null);
		}
	}

	public override void SetSelected(bool selected)
	{
		base.SetSelected(selected);
		this.mSelected = selected;
	}

	public void SetDisable(bool disable)
	{
		this.DisableCover.SetActive(disable);
	}

	public void OnClicked()
	{
		// The index is delivered by name to the EnchantPopupUI's OnItemSelected.
		SceneManager.SendMessage<EnchantPopupUI>("OnItemSelected", this.mItemIndex);
	}
}
