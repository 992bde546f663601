/*
 * Builds HeroSetting objects for battle from four sources: server hero data with equipment, runes
 * and skin, the local player's battle hero, a fixed caster for a skill preset, and an enemy set
 * row. Skills and items go into tables keyed by slot, and a null result from ItemSetting.Create
 * leaves that slot unset. Rune stats come either from a supplied slot map or from the hero's nine
 * rune indices resolved through the player's rune inventory, and each rune's stat type is looked
 * up in RuneRepository.
 */
using System.Collections.Generic;
using Assets.GameClient.Script.Data;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;

internal static class HeroSettingFactory
{
	public static HeroSetting ToHeroSetting(GameData.HeroData info, Dictionary<int, A.RuneSlotInfo> runeDataMap = null)
	{
		HeroSetting heroSetting = new HeroSetting
		{
			HeroIndex = info.Idx,
			HeroId = info.HeroId,
			Grade = info.Grade,
			Level = info.Level,
			Condition = (VALMEBEX.GameLogic.Character.HeroCondition)info.ConditionStep
		};
		// Skill1 to Skill3 levels map to Active01, Active02 and Ultimate in that order, and the
		// indexer overwrites any value already held.
		heroSetting.SkillLevelTable[VALMEBEX.GameLogic.Character.SkillSlots.Active01] = info.Skill1_Level;
		heroSetting.SkillLevelTable[VALMEBEX.GameLogic.Character.SkillSlots.Active02] = info.Skill2_Level;
		heroSetting.SkillLevelTable[VALMEBEX.GameLogic.Character.SkillSlots.Ultimate] = info.Skill3_Level;
		// The five equipment columns map in order to Weapon, Helmet, Armor, Shoes and Accessory.
		ItemSetting itemSetting = ItemSetting.Create(info.EquipmentIdx1, info.EquipmentId1, info.EquipmentEnchant1);
		if (itemSetting != null)
		{
			heroSetting.ItemTable[ItemSlot.Weapon] = itemSetting;
		}
		itemSetting = ItemSetting.Create(info.EquipmentIdx2, info.EquipmentId2, info.EquipmentEnchant2);
		if (itemSetting != null)
		{
			heroSetting.ItemTable[ItemSlot.Helmet] = itemSetting;
		}
		itemSetting = ItemSetting.Create(info.EquipmentIdx3, info.EquipmentId3, info.EquipmentEnchant3);
		if (itemSetting != null)
		{
			heroSetting.ItemTable[ItemSlot.Armor] = itemSetting;
		}
		itemSetting = ItemSetting.Create(info.EquipmentIdx4, info.EquipmentId4, info.EquipmentEnchant4);
		if (itemSetting != null)
		{
			heroSetting.ItemTable[ItemSlot.Shoes] = itemSetting;
		}
		itemSetting = ItemSetting.Create(info.EquipmentIdx5, info.EquipmentId5, info.EquipmentEnchant5);
		if (itemSetting != null)
		{
			heroSetting.ItemTable[ItemSlot.Accessory] = itemSetting;
		}
		// With a map, its keys are used directly as rune slot numbers; without one, the rune
		// indices stored on the hero are looked up instead.
		if (runeDataMap != null)
		{
			foreach (KeyValuePair<int, A.RuneSlotInfo> runeData in runeDataMap)
			{
				int key = runeData.Key;
				A.RuneSlotInfo value = runeData.Value;
				// The rune's stat type comes from its CSV row and its grade from the rune, as in the
				// inventory branch below; a rune missing from the CSV is skipped.
				RuneCsv valueCsv = RuneRepository.Instance.Find(value.RuneId);
				if (valueCsv == null)
				{
					continue;
				}
				Battle.RuneStat value2 = new Battle.RuneStat(info.HeroId, key, (VALMEBEX.GameLogic.Items.ItemStatType)valueCsv.Stat, value.RuneStatValue, (RuneGrade)value.RuneGrade);
				heroSetting.RuneTable.Add((VALMEBEX.GameLogic.Items.RuneSlot)key, value2);
			}
		}
		else
		{
			List<int> list = new List<int>();
			list.Add(info.RuneIdx1);
			list.Add(info.RuneIdx2);
			list.Add(info.RuneIdx3);
			list.Add(info.RuneIdx4);
			list.Add(info.RuneIdx5);
			list.Add(info.RuneIdx6);
			list.Add(info.RuneIdx7);
			list.Add(info.RuneIdx8);
			list.Add(info.RuneIdx9);
			for (int i = 0; i < list.Count; i++)
			{
				// A rune index of 0 marks an empty slot, and indices that the inventory or the
				// repository cannot resolve are skipped as well.
				if (list[i] == 0)
				{
					continue;
				}
				A.RuneSlotInfo runeInfo = GamePlayer.Instance.RuneInventoryComponent.GetRuneInfo(list[i]);
				if (runeInfo == null)
				{
					continue;
				}
				RuneCsv runeCsv = RuneRepository.Instance.Find(runeInfo.RuneId);
				if (runeCsv != null)
				{
					Battle.RuneStat value3 = new Battle.RuneStat(info.HeroId, list[i], (VALMEBEX.GameLogic.Items.ItemStatType)runeCsv.Stat, runeInfo.RuneStatValue, (RuneGrade)runeInfo.RuneGrade);
					// The slot comes from the column position, not from the rune index: if
					// RuneIdx3 holds 57 and resolves, i is 2, so the stat goes into slot 3 while
					// 57 is passed to RuneStat.
					heroSetting.RuneTable.Add((VALMEBEX.GameLogic.Items.RuneSlot)(i + 1), value3);
				}
			}
		}
		// A skin id of 0 means no skin, and Skin keeps whatever HeroSetting set it to.
		if (info.SkinId != 0)
		{
			SkinSetting skinSetting = new SkinSetting(info.SkinIdx, info.SkinId, info.SkinOptionEnchant1, info.SkinOptionEnchant2, info.SkinOptionEnchant3);
			heroSetting.Skin = skinSetting;
		}
		return heroSetting;
	}

	public static HeroSetting GetPlayerHeroSetting(int heroIndex)
	{
		Battle.Hero2 battleHero = GamePlayer.Instance.HeroesComponent.GetBattleHero(heroIndex);
		// Returns null when the player has no battle hero at this index.
		if (battleHero == null)
		{
			return null;
		}
		return new HeroSetting(battleHero);
	}

	public static HeroSetting CreatePresetCasterSetting(SkillPreset preset, int casterSkinId)
	{
		// The caster gets level 1 in all three skills, a weapon with item id 999, and the given
		// skin with index 0 and no option enchants.
		HeroSetting heroSetting = new HeroSetting(preset.CasterHeroId);
		heroSetting.SkillLevelTable.Add(VALMEBEX.GameLogic.Character.SkillSlots.Active01, 1);
		heroSetting.SkillLevelTable.Add(VALMEBEX.GameLogic.Character.SkillSlots.Active02, 1);
		heroSetting.SkillLevelTable.Add(VALMEBEX.GameLogic.Character.SkillSlots.Ultimate, 1);
		heroSetting.ItemTable.Add(ItemSlot.Weapon, new ItemSetting
		{
			ItemId = 999
		});
		heroSetting.Skin = new SkinSetting(0, casterSkinId, 0, 0, 0);
		return heroSetting;
	}

	/// <summary>
	/// The order of these arrays matches the enemy row arrays, so skillLevels[0] goes to Active01
	/// and itemIds[0] goes to Weapon.
	/// </summary>
	static readonly VALMEBEX.GameLogic.Character.SkillSlots[] enemySkillSlots = { VALMEBEX.GameLogic.Character.SkillSlots.Active01, VALMEBEX.GameLogic.Character.SkillSlots.Active02, VALMEBEX.GameLogic.Character.SkillSlots.Ultimate };
	static readonly ItemSlot[] enemyItemSlots = { ItemSlot.Weapon, ItemSlot.Helmet, ItemSlot.Armor, ItemSlot.Shoes, ItemSlot.Accessory };

	/// <summary>
	/// An enemy hero from an enemy set row (the PvE and specter chase sets share the columns): its three
	/// skill levels and five items go to the slots ToHeroSetting uses; an item id of 0 leaves its slot empty.
	/// </summary>
	public static HeroSetting ToEnemySetting(int heroId, int level, int grade, int condition, float scale, int boss, int[] skillLevels, int[] itemIds, int[] enchantCounts)
	{
		HeroSetting heroSetting = new HeroSetting(heroId);
		heroSetting.Level = level;
		heroSetting.Grade = grade;
		heroSetting.Condition = (VALMEBEX.GameLogic.Character.HeroCondition)condition;
		heroSetting.ScaleModifier = scale;
		// Any nonzero boss value marks the hero as a boss.
		heroSetting.IsBoss = boss != 0;
		// skillLevels needs at least three entries, and itemIds and enchantCounts at least five
		// each, or indexing throws; any extra entries are ignored.
		for (int i = 0; i < enemySkillSlots.Length; i++)
		{
			heroSetting.SkillLevelTable[enemySkillSlots[i]] = skillLevels[i];
		}
		for (int i = 0; i < enemyItemSlots.Length; i++)
		{
			ItemSetting itemSetting = ItemSetting.Create(0, itemIds[i], enchantCounts[i]);
			if (itemSetting != null)
			{
				heroSetting.ItemTable[enemyItemSlots[i]] = itemSetting;
			}
		}
		return heroSetting;
	}
}
