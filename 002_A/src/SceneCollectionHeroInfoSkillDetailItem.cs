/*
 * Skill detail row whose level buttons step a preview level, clamped to 1 through 10, and then
 * refresh the row and its tooltip.
 */
using UnityEngine;

public class SceneCollectionHeroInfoSkillDetailItem : HeroInfoPopupSkillDetailItemUI
{
	private SceneCollectionHeroInfoSkillDetailItem()
	{
		this.skillLevelTextPrefixId = 0;
	}

	public void OnClickSkillLevelUp()
	{
		this.mSkillLevel++;
		this.OnLevelChange();
	}

	public void OnClickSkillLevelDown()
	{
		this.mSkillLevel--;
		this.OnLevelChange();
	}

	private void OnLevelChange()
	{
		this.mSkillLevel = Mathf.Clamp(this.mSkillLevel, 1, 10);
		this.RefreshUI();
		this.MakeTooltipText();
	}
}
