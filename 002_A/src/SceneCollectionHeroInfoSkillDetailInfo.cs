/*
 * Collection variant of the skill detail popup that lets the player preview skill effects at
 * levels 1 to 10. The previewed level applies only to the skill whose id was last passed to
 * SetSkillDetailItem. Other items are rebuilt at level 1 each time the level changes.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using UnityEngine;

public class SceneCollectionHeroInfoSkillDetailInfo : HeroInfoPopupSkillDetailCommon
{
	[SerializeField]
	private UILabel CurrentLevel;

	private int currentSkillId;

	private int currentSkillLevel = 1;

	public override void Init(int heroId)
	{
		this.currentSkillLevel = 1;
		base.Init(heroId);
		this.SetSkillLevelText();
	}

	protected override void SetSkillItems()
	{
		base.SetSkillItems();
		HeroData heroData = HeroDataRepository.Instance.Find(this.mHeroId);
		if (heroData != null)
		{
			int num = 0;
			IDictionary<SkillSlots, HeroSkillActionData> skillActionSpawnData = heroData.SkillTable;
			using (IEnumerator<KeyValuePair<SkillSlots, HeroSkillActionData>> enumerator = skillActionSpawnData.GetEnumerator() as IEnumerator<KeyValuePair<SkillSlots, HeroSkillActionData>>)
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<SkillSlots, HeroSkillActionData> current = enumerator.Current;
					if (!SkillSlotUtility.IsNormalAttackSlot(current.Key))
					{
						// Example: at level 4, the item whose skill id matches currentSkillId is
						// built at level 4 and every other item that is not a normal attack at
						// level 1.
						this.SkillDetailItems[num].Init(this, this.mHeroId, num, current.Value.SkillId, (this.currentSkillId != current.Value.SkillId) ? 1 : this.currentSkillLevel);
						num++;
					}
				}
			}
			this.skillItemGrid.Reposition();
		}
		// Reselects the same slot so the detail text is rebuilt for the new level.
		this.OnSkillSelectedDirect(this.selectedSkillSlot);
		this.SetSkillLevelText();
	}

	protected override void SetSkillDetailItem(HeroInfoPopupSkillDetailCommon handler, int heroId, int slot, int skillId, int skillLevel)
	{
		base.SetSkillDetailItem(handler, heroId, slot, skillId, skillLevel);
		this.currentSkillId = skillId;
		this.CurrentLevelDescription.text = GameDataUtility.GetSkillEffectString(heroId, skillId, skillLevel);
	}

	public override void OnSkillSelected(int param)
	{
		// Choosing another skill restarts the preview at level 1.
		this.currentSkillLevel = 1;
		this.SetSkillLevelText();
		base.OnSkillSelected(param);
	}

	protected override int GetCurrentSelectedSkillLevel(int slot)
	{
		return this.currentSkillLevel;
	}

	public override void OnClickSkillLevelUp()
	{
		this.currentSkillLevel++;
		// Capped at 10: pressing up at 10 briefly gives 11, which is set back to 10.
		if (this.currentSkillLevel >= 10)
		{
			this.currentSkillLevel = 10;
		}
		this.SetSkillItems();
	}

	public void OnClickSkillLevelDown()
	{
		this.currentSkillLevel--;
		if (this.currentSkillLevel <= 1)
		{
			this.currentSkillLevel = 1;
		}
		this.SetSkillItems();
	}

	private void SetSkillLevelText()
	{
		// Text 31035 receives the current level and the maximum of 10.
		this.CurrentLevel.text = GameData.UITextRepository.Instance.GetText(31035, new string[]
		{
			this.currentSkillLevel.ToString(),
			10.ToString()
		});
	}
}
