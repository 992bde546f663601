using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;

internal static partial class HeroSettingFactory
{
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
		heroSetting.IsBoss = boss != 0;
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
