/*
 * Fills a hero stat panel from a Battle.HeroStats: a row of grade icons and one labelled unit per
 * stat. Init shows current values only. InitForMaxLevelUp also gives each unit its max-level value
 * and recolors every value. Attack and defence values are rounded to whole numbers with "F0".
 * Critical and evade chances are shown as percentages with one decimal with "P1", so 0.125 shows
 * as 12.5 %, with spacing set by the current culture. Both entry points rebuild the grade row
 * first.
 */
using UnityEngine;

public class HeroStatUI : MonoBehaviour
{
	[SerializeField]
	private GameObject gradeSprite;

	[SerializeField]
	private UIGrid gradeGrid;

	[SerializeField]
	private HeroStatUnit levelHeroStatUnit;

	[SerializeField]
	private HeroStatUnit maxHPHeroStatUnit;

	[SerializeField]
	private HeroStatUnit physicalAttackHeroStatUnit;

	[SerializeField]
	private HeroStatUnit armorHeroStatUnit;

	[SerializeField]
	private HeroStatUnit magicPowerHeroStatUnit;

	[SerializeField]
	private HeroStatUnit magicResistHeroStatUnit;

	[SerializeField]
	private HeroStatUnit criticalHeroStatUnit;

	[SerializeField]
	private HeroStatUnit evadeHeroStatUnit;

	public void Init(Battle.HeroStats heroStat)
	{
		InitGrade(heroStat.Grade);
		// The third argument is empty here, so each unit gets no comparison value.
		levelHeroStatUnit.Init("Level", heroStat.Level.ToString(), string.Empty);
		maxHPHeroStatUnit.Init("HP", heroStat.MaxHitPoint.ToString(), string.Empty);
		physicalAttackHeroStatUnit.Init("물리공격", heroStat.PhysicalAttack.ToString("F0"), string.Empty);
		armorHeroStatUnit.Init("물리방어", heroStat.Armor.ToString("F0"), string.Empty);
		magicPowerHeroStatUnit.Init("마법공격", heroStat.MagicAttack.ToString("F0"), string.Empty);
		magicResistHeroStatUnit.Init("마법방어", heroStat.MagicResist.ToString("F0"), string.Empty);
		criticalHeroStatUnit.Init("치명타", heroStat.CriticalChance.ToString("P1"), string.Empty);
		evadeHeroStatUnit.Init("회피율", heroStat.EvadeChance.ToString("P1"), string.Empty);
	}

	public void InitForMaxLevelUp(Battle.HeroStats heroStat, Battle.HeroStats maxStat)
	{
		InitGrade(heroStat.Grade);
		// One color is built once and applied to every value label below.
		Color color = new Color32(255, 127, 0, 255);
		// The third argument is the matching value at maximum level, shown next to the current
		// one.
		levelHeroStatUnit.Init("Level", heroStat.Level.ToString(), maxStat.Level.ToString());
		levelHeroStatUnit.SetValueColor(color);
		maxHPHeroStatUnit.Init("HP", heroStat.MaxHitPoint.ToString(), maxStat.MaxHitPoint.ToString());
		maxHPHeroStatUnit.SetValueColor(color);
		physicalAttackHeroStatUnit.Init("물리공격", heroStat.PhysicalAttack.ToString("F0"), maxStat.PhysicalAttack.ToString("F0"));
		physicalAttackHeroStatUnit.SetValueColor(color);
		armorHeroStatUnit.Init("물리방어", heroStat.Armor.ToString("F0"), maxStat.Armor.ToString("F0"));
		armorHeroStatUnit.SetValueColor(color);
		magicPowerHeroStatUnit.Init("마법공격", heroStat.MagicAttack.ToString("F0"), maxStat.MagicAttack.ToString("F0"));
		magicPowerHeroStatUnit.SetValueColor(color);
		magicResistHeroStatUnit.Init("마법방어", heroStat.MagicResist.ToString("F0"), maxStat.MagicResist.ToString("F0"));
		magicResistHeroStatUnit.SetValueColor(color);
		criticalHeroStatUnit.Init("치명타", heroStat.CriticalChance.ToString("P1"), maxStat.CriticalChance.ToString("P1"));
		criticalHeroStatUnit.SetValueColor(color);
		evadeHeroStatUnit.Init("회피율", heroStat.EvadeChance.ToString("P1"), maxStat.EvadeChance.ToString("P1"));
		evadeHeroStatUnit.SetValueColor(color);
	}

	private void InitGrade(int grade)
	{
		// Old grade icons are destroyed first so repeated calls don't stack icons; a grade of 0 or
		// less leaves the row empty.
		NGUIService.DestroyAllChildUI(((Component)gradeGrid).transform);
		for (int i = 0; i < grade; i++)
		{
			GameObject obj = NGUITools.AddChild(((Component)gradeGrid).gameObject, gradeSprite);
			UISprite component = obj.GetComponent<UISprite>();
			if ((bool)component)
			{
				// Depth 2 draws each icon above widgets with a lower depth in the same panel.
				component.depth = 2;
			}
		}
		// Lays out the new children once all of them are added.
		gradeGrid.Reposition();
	}
}
