/*
 * Fills a panel with an item's icon, grade stars, grade-colored name, basic stat text and
 * recommended hero type line. Each public entry point first makes sure the icon exists, then runs
 * the same grade, name, property and recommendation steps. Equipment data fills all of these,
 * while a common object or the empty state clears the stat and recommendation labels.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using UnityEngine;

public class ItemBasicInfo : MonoBehaviour
{
	/// <summary>
	/// Hides the icon and clears the labels. The name is given grade 1 because InitName indexes
	/// GradeColor with grade minus one.
	/// </summary>
	public void InitBasicEmpty()
	{
		this.CheckItemIconUI();
		this.itemIcon.gameObject.SetActive(false);
		this.InitGrade(0);
		this.InitName(string.Empty, 1);
		this.InitBasicProperty(null, 0);
		this.InitRecommendProperty(null);
	}

	/// <summary>
	/// itemData must not be null, because its fields are read before any check. enchantCount feeds
	/// both the icon and the basic stat text.
	/// </summary>
	public void InitBasicInfo(VALMEBEX.GameLogic.Data.ItemData itemData, bool isLocked = false, int enchantCount = 0, bool isNew = false)
	{
		this.CheckItemIconUI();
		this.itemIcon.gameObject.SetActive(true);
		this.itemIcon.Init((int)itemData.Grade, itemData.IconName, itemData.LocalEquipName, string.Empty, isLocked, enchantCount, isNew, "ItemUI", true);
		this.itemIcon.SetClass(itemData.SpecialOptionHeroType);
		this.itemIcon.DisplayEquipOriginGachaEffect(itemData);
		this.InitGrade((int)itemData.Grade);
		this.InitName(itemData.LocalEquipName, (int)itemData.Grade);
		this.InitBasicProperty(itemData, enchantCount);
		this.InitRecommendProperty(itemData);
	}

	public void InitBasicInfo(int itemIndex, CommonItemObject commonItem, bool isNew = false)
	{
		// The table row is found from the item's kind and object id, and the item's amount is
		// passed on as the icon's count.
		CommonObjectTableCSV commonObjectTableCSV = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(new KeyValuePair<int, int>(commonItem.Kind, commonItem.ObjectId));
		this.InitBasicInfo(commonObjectTableCSV, commonItem.Amount, isNew);
	}

	public void InitBasicInfo(CommonObjectTableCSV objectCSV, int amount = 0, bool isNew = false)
	{
		this.CheckItemIconUI();
		this.itemIcon.gameObject.SetActive(true);
		this.itemIcon.Init(objectCSV.Grade, objectCSV.IconName, objectCSV.Name, amount, false, 0, isNew, "ItemUI", true);
		this.InitGrade(objectCSV.Grade);
		this.InitName(objectCSV.Name, objectCSV.Grade);
		this.InitBasicProperty(null, 0);
		this.InitRecommendProperty(null);
	}

	private void CheckItemIconUI()
	{
		// The icon is instantiated once under ItemIconPosition and then reused; its lock and new
		// markers are switched on only at creation.
		if (this.itemIcon == null)
		{
			GameObject gameObject = NGUITools.AddChild(this.ItemIconPosition, this.ItemIconPrefab);
			this.itemIcon = gameObject.GetComponent<ItemIconUI>();
			this.itemIcon.ShowLock = true;
			this.itemIcon.ShowNew = true;
		}
	}

	private void InitGrade(int grade)
	{
		// Stars needs at least six entries. Stars 1 through grade are turned on, so grade 3 shows
		// the first three and hides the rest, and grade 0 hides all six.
		for (int i = 1; i <= 6; i++)
		{
			this.Stars[i - 1].SetActive(i <= grade);
		}
	}

	private void InitName(string name, int grade)
	{
		if (this.ItemName == null)
		{
			return;
		}
		this.ItemName.text = name;
		// Grade must be at least 1 here, because grade 1 reads the first GradeColor entry.
		this.ItemName.color = GlobalConstants.GradeColor[grade - 1];
	}

	private void InitBasicProperty(VALMEBEX.GameLogic.Data.ItemData itemData, int enchantCount)
	{
		if (itemData != null)
		{
			this.ItemBasicProperty.text = GameDataUtility.GetBasicStatText(itemData, enchantCount);
		}
		else
		{
			this.ItemBasicProperty.text = string.Empty;
		}
	}

	private void InitRecommendProperty(VALMEBEX.GameLogic.Data.ItemData itemData)
	{
		if (this.ItemRecommendProperty != null)
		{
			this.ItemRecommendProperty.text = string.Empty;
			if (itemData != null && itemData.SpecialOptionHeroType != HeroTypes.None)
			{
				// The color tag prefix and the closing [-] wrap the hero type name and its suffix,
				// so only this text is tinted.
				this.ItemRecommendProperty.text = GameDataUtility.GetItemHeroTypeColorTag(itemData.SpecialOptionHeroType) + GameDataUtility.GetHeroTypeString(itemData.SpecialOptionHeroType) + " 추천[-]";
			}
		}
	}

	[SerializeField]
	private GameObject ItemIconPosition;

	[SerializeField]
	private GameObject ItemIconPrefab;

	[SerializeField]
	private GameObject[] Stars;

	[SerializeField]
	private UILabel ItemName;

	[SerializeField]
	private UILabel ItemBasicProperty;

	[SerializeField]
	private UILabel ItemRecommendProperty;

	protected ItemIconUI itemIcon;
}
