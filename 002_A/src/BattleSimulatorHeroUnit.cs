/*
 * Shows one hero's battle-simulator settings in editable UI fields and writes each edit back into
 * the shared HeroSetting object. Init must run first: it stores the team, hero index, setting and
 * owning SceneBattleSimulator, then fills the labels and inputs. Afterwards the UI callbacks parse
 * the edited text, clamp or look it up where needed, change heroSetting in place and call
 * mainHandler.OnChangeParameters so the simulator reacts. Item and enchant callbacks find their
 * slot from the name of the input that fired, UIInput.current.
 */
using UnityEngine;
using VALMEBEX.Core.NMath;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using VALMEBEX.GameLogic.Character;

public class BattleSimulatorHeroUnit : MonoBehaviour
{
	const int MaxSkillLevel = 10;
	const int MaxSkillSlot = 3;
	const int MaxEquipSlot = 5;

	SceneBattleSimulator mainHandler;
	HeroSetting heroSetting;

	[SerializeField] UIPanel panel;
	[SerializeField] UILabel title;
	[SerializeField] UILabel heroName;
	[SerializeField] UILabel heroLevel;
	[SerializeField] UIInput heroGrade;
	[SerializeField] UIInput heroCondition;
	[SerializeField] UIInput[] heroSkill;
	[SerializeField] UIInput[] heroEquip;
	[SerializeField] UILabel[] heroEquipName;
	[SerializeField] UIInput[] heroEquipEnchant;

	/// <summary>
	/// Stays -1 until Init runs; together with index, it tells the owning scene which hero's select
	/// popup to open.
	/// </summary>
	int team = -1;
	int index = -1;

	public void Init(int team, int heroIndex, HeroSetting setting, SceneBattleSimulator handler)
	{
		this.mainHandler = handler;
		this.team = team;
		this.index = heroIndex;
		this.heroSetting = setting;

		name = "Hero_" + heroIndex;

		title.text = heroIndex.ToString();

		// A HeroId of -1 marks an empty hero slot. If a real id is missing from the repository,
		// the name label is left as it was.
		if (setting.HeroId == -1)
		{
			heroName.text = "없음";
		}
		else
		{
			HeroClientCSV heroCSV = HeroClientCSVRepository.Instance.Find(setting.HeroId);

			if (heroCSV != null)
			{
				heroName.text = string.Format("{0} : {1}", setting.HeroId, heroCSV.localname);
			}
		}

		heroLevel.text = setting.Level.ToString();

		heroGrade.value = setting.Grade.ToString();
		heroCondition.value = ((int)setting.Condition).ToString();

		int skill1Level = setting.GetSkillLevel(SkillSlots.Active01);
		int skill2Level = setting.GetSkillLevel(SkillSlots.Active02);
		int skill3Level = setting.GetSkillLevel(SkillSlots.Ultimate);

		heroSkill[0].value = skill1Level.ToString();
		heroSkill[1].value = skill2Level.ToString();
		heroSkill[2].value = skill3Level.ToString();

		// Item Setting
		foreach (var itemSetting in setting.ItemTable)
		{
			// Only slots present in ItemTable are written, so equip fields for absent slots keep
			// whatever text they already had.
			SetItemSlot(itemSetting.Key, itemSetting.Value);
		}
	}

	void SetItemSlot(ItemSlot slot, ItemSetting setting)
	{
		// The enum value is shifted down by one to index the parallel equip arrays, so a slot
		// whose value is 1 uses entry 0.
		int i = (int)slot - 1;

		UIInput itemIdInput = heroEquip[i];
		UILabel itemNameLabel = heroEquipName[i];
		UIInput enchantInput = heroEquipEnchant[i];

		ItemData itemData;
		if (ItemDataRepository.Instance.TryGetValue(setting.ItemId, out itemData))
		{
			itemIdInput.value = setting.ItemId.ToString();
			itemNameLabel.text = itemData.LocalEquipName;
		}
		else
		{
			// An unknown id shows "0" in the input, even though the stored setting is not changed
			// here.
			itemIdInput.value = "0";
			itemNameLabel.text = "No Item";
		}

		enchantInput.value = setting.EnchantCount.ToString();
	}

	public void OnClickedHeroSelect()
	{
		RestorePanelDepth();

		mainHandler.ShowHeroSelectPopup(team, index);
	}

	/// <summary>
	/// A depth of 1000 lifts this panel above its siblings. The select handlers reset it to 0 once
	/// a choice is made.
	/// </summary>
	public void IncreasePanelDepth()
	{
		panel.depth = 1000;
	}

	public void RestorePanelDepth()
	{
		panel.depth = 0;
	}

	public void OnInputHeroLevel()
	{
		int level = int.Parse(UIInput.current.value);

		// The typed level is capped at the maximum for the hero's current grade; it has no lower
		// bound.
		int maxLevel = HeroGradeUpCsvRepository.Instance.FindHeroMaxLevel(heroSetting.Grade);

		if (level > maxLevel)
		{
			level = maxLevel;
		}

		UIInput.current.value = level.ToString();
		heroSetting.Level = level;

		mainHandler.OnChangeParameters();
	}

	public void OnSelectGrade()
	{
		int grade = int.Parse(heroGrade.value);

		HeroClientCSV csv = HeroClientCSVRepository.Instance.Find(heroSetting.HeroId);

		if (csv == null)
		{
			return;
		}

		// The grade is bounded below by the hero's default grade and above by 6. For example, 8
		// with default_grade 3 becomes 6. If the hero is not in the repository, nothing is stored.
		grade = MathHelper.Clamp(grade, csv.default_grade, 6);

		heroSetting.Grade = grade;

		mainHandler.OnChangeParameters();

		RestorePanelDepth();
	}

	public void OnSelectCondition()
	{
		int value = int.Parse(heroCondition.value);
		// The condition value is kept within 1 to 5 and then cast to HeroCondition. For example, 0
		// becomes 1.
		value = MathHelper.Clamp(value, 1, 5);
		heroSetting.Condition = (HeroCondition)value;

		mainHandler.OnChangeParameters();

		RestorePanelDepth();
	}

	/// <summary>
	/// Maps input order 0, 1, 2 to the two active skills and the ultimate; any other index falls
	/// back to NormalAttack.
	/// </summary>
	SkillSlots SkillIndexToSkillSlot(int slot)
	{
		if (slot == 0)
		{
			return SkillSlots.Active01;
		}
		else if (slot == 1)
		{
			return SkillSlots.Active02;
		}
		else if (slot == 2)
		{
			return SkillSlots.Ultimate;
		}
		else
		{
			return SkillSlots.NormalAttack;
		}
	}

	public void OnSelectSkill()
	{
		for (int i = 0; i < MaxSkillSlot; ++i)
		{
			int lv;
			// Unlike the other handlers, text that cannot be parsed becomes level 1 instead of
			// throwing.
			if (!int.TryParse(heroSkill[i].value, out lv))
			{
				lv = 1;
			}

			heroSetting.SkillLevelTable[SkillIndexToSkillSlot(i)] = lv;
		}

		mainHandler.OnChangeParameters();

		RestorePanelDepth();
	}

	public void OnCompleteItemId()
	{
		mainHandler.OnChangeParameters();
	}

	public void OnChangeItemId()
	{
		ItemSlot slot = GetSlotFromUIInput();

		int slotIndex = (int)slot - 1;

		// Empty text or an unrecognised input name gives ItemSlot.None. In that case nothing is
		// stored, but the change callback still fires.
		if (slot != ItemSlot.None)
		{
			if (!heroSetting.ItemTable.ContainsKey(slot))
			{
				heroSetting.ItemTable[slot] = new ItemSetting();
			}

			int itemId = int.Parse(UIInput.current.value);
			ItemData itemData = null;

			if (ItemDataRepository.Instance.TryGetValue(itemId, out itemData))
			{
				heroSetting.ItemTable[slot].ItemId = itemId;
				heroEquipName[slotIndex].text = itemData.LocalEquipName;
			}
			else
			{
				// An id with no item data is stored as -1, so the slot stays in the table but
				// counts as empty.
				heroSetting.ItemTable[slot].ItemId = -1;
				heroEquipName[slotIndex].text = "No Item";
			}
		}

		mainHandler.OnChangeParameters();
	}

	ItemSlot GetSlotFromUIInput()
	{
		// The slot comes from a substring of the firing input's GameObject name, so these inputs
		// must be named with Item1 to Item5.
		if (UIInput.current.value.Length > 0)
		{
			if (UIInput.current.name.Contains("Item1"))
			{
				return ItemSlot.Weapon;
			}
			else if (UIInput.current.name.Contains("Item2"))
			{
				return ItemSlot.Helmet;
			}
			else if (UIInput.current.name.Contains("Item3"))
			{
				return ItemSlot.Armor;
			}
			else if (UIInput.current.name.Contains("Item4"))
			{
				return ItemSlot.Shoes;
			}
			else if (UIInput.current.name.Contains("Item5"))
			{
				return ItemSlot.Accessory;
			}
		}

		return ItemSlot.None;
	}

	ItemSlot GetSlotFromEnchantComboBox()
	{
		if (UIInput.current.value.Length > 0)
		{
			if (UIInput.current.name.Contains("Enchant1"))
			{
				return ItemSlot.Weapon;
			}
			else if (UIInput.current.name.Contains("Enchant2"))
			{
				return ItemSlot.Helmet;
			}
			else if (UIInput.current.name.Contains("Enchant3"))
			{
				return ItemSlot.Armor;
			}
			else if (UIInput.current.name.Contains("Enchant4"))
			{
				return ItemSlot.Shoes;
			}
			else if (UIInput.current.name.Contains("Enchant5"))
			{
				return ItemSlot.Accessory;
			}
		}

		return ItemSlot.None;
	}

	public void OnChanageItemEnchant()
	{
		ItemSlot slot = GetSlotFromEnchantComboBox();

		if (slot != ItemSlot.None)
		{
			if (!heroSetting.ItemTable.ContainsKey(slot))
			{
				heroSetting.ItemTable[slot] = new ItemSetting();
			}

			// A missing slot entry is created first, so an enchant can be set before any item id.
			heroSetting.ItemTable[slot].EnchantCount = int.Parse(UIInput.current.value);
		}

		mainHandler.OnChangeParameters();
	}
}
