/*
 * Defines the message that asks the chase scene to show one enemy's details, and the panel that
 * shows those details: hero level, name, thumbnail and active skill slots. Init looks up the
 * stage's enemy id at the given slot and checks that its set row names the expected hero. The
 * panel hides itself when either check fails.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using Assets.GameClient.Script.Base;

public class SpecterChaseEnemyInfoShowMessage : BaseMessage
{
	public int StageId;
	public int SlotIndex;
	public int HeroId;

	public SpecterChaseEnemyInfoShowMessage(int stageId, int slotIndex, int heroId)
	{
		StageId = stageId;
		SlotIndex = slotIndex;
		HeroId = heroId;
	}
}

public class SceneSpecterEnemyInfo : PanelBase
{
	[SerializeField] private UILabel HeroLevel;
	[SerializeField] private UILabel HeroName;
	[SerializeField] private HeroThumb Thumb;
	[SerializeField] private List<HeroInfoPopupSkillDetailItemUI> SkillInfoList;

	/// <summary>
	/// slotIndex indexes the stage's enemy id list. An index past the end of that list, or a row
	/// whose hero_id differs from heroId, hides the panel and returns.
	/// </summary>
	public void Init(int stageId, int slotIndex, int heroId)
	{
		var heroIds = new List<int>();
		heroIds.AddRange(GamePlayer.Instance.SpecterChaseComponent.GetStageEnemyIdList(stageId));
		var id = 0;

		if (slotIndex < heroIds.Count)
		{
			id = heroIds[slotIndex];
		}
		else
		{
			gameObject.SetActive(false);
			return;
		}
		
		var table = SpecterChaseEnemySetRepository.Instance.Find(id);

		// With no set row the panel stays visible and keeps its previous contents.
		if (table != null)
		{
			if (table.hero_id != heroId)
			{
				gameObject.SetActive(false);
				return;
			}
			
			// The row's skill levels feed the skill slots by position, so the first active skill
			// takes skill_lvl_1.
			var skillLevels = new int[]
			{
				table.skill_lvl_1,
				table.skill_lvl_2,
				table.skill_lvl_3,
			};

		    var heroClient = HeroClientCSVRepository.Instance.Find(heroId);
			HeroLevel.text = table.hero_lvl.ToString();
			HeroName.text = heroClient.localname;
			
		    var heroSetting = SpecterChaseEnemySetRepository.Instance.GetForHeroSetting(id);
            Thumb.SetHero(heroSetting, HeroThumb.HeroThumbType.Brief, TeamSide.None, false);

			var heroData = HeroDataRepository.Instance.Find(heroId);

			if (heroData != null)
			{
				var index = 0;

				// Skills that are not active are skipped without using a slot, so slots fill in
				// SkillTable enumeration order. The slots left unused are hidden afterwards.
				foreach (var iter in heroData.SkillTable)
				{
					if (iter.Key.IsActiveSkill() == false)
					{
						continue;
					}

					SkillInfoList[index].gameObject.SetActive(true);
					SkillInfoList[index].Init(null, heroId, index, iter.Value.SkillId, skillLevels[index]);
					index++;
				}

				for (var i = index; i < SkillInfoList.Count; i++)
				{
					SkillInfoList[i].gameObject.SetActive(false);
				}
			}
		}
	}
}
