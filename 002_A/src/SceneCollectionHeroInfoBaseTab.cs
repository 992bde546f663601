/*
 * Fills the collection page's basic info tab from several data repositories. It shows the hero's
 * role, acquisition text and characteristics, the damage type of its normal attack, and the icon,
 * name and damage type of each skill that is not a normal attack. Init hides the tab when hero,
 * client or default-skin data is missing. The skill info button opens a detail popup for the same
 * hero.
 */
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Skills;
using System.Collections.Generic;
using UnityEngine;

public class SceneCollectionHeroInfoBaseTab : MonoBehaviour
{
	[SerializeField]
	private UILabel Role;

	[SerializeField]
	private UILabel AttackType;

	[SerializeField]
	private Color[] AttackTypeColor;

	[SerializeField]
	private UILabel Characteristics;

	[SerializeField]
	private UILabel HowToGet;

	[SerializeField]
	private UITexture[] SkillIcons;

	[SerializeField]
	private UILabel[] SkillNames;

	[SerializeField]
	private UILabel[] SkillDamageTypes;

	private int mHeroId;

	public void Init(bool show, int heroId)
	{
		base.gameObject.SetActive(show);
		// When hidden or given hero 0, the method returns before loading, so the labels keep
		// whatever they showed last.
		if (!show || heroId == 0)
		{
			return;
		}
		HeroData heroData = HeroDataRepository.Instance.Find(heroId);
		HeroClientCSV heroClientData = HeroClientCSVRepository.Instance.Find(heroId);
		SkinClientCSV skinCSVFromHeroId = SkinClientRepository.Instance.FindDefaultByHeroId(heroId);
		// All three records are needed. If any is missing, the tab hides and mHeroId keeps its
		// previous value.
		if (heroData == null || heroClientData == null || skinCSVFromHeroId == null)
		{
			base.gameObject.SetActive(false);
			return;
		}
		this.mHeroId = heroId;
		this.SetDescription(heroData, heroClientData);
		this.SetSkillInfo(heroData, skinCSVFromHeroId);
	}

	private void SetDescription(HeroData heroData, HeroClientCSV csv)
	{
		HeroSkillActionData activeSkillSpawnData = HeroDataRepository.Instance.GetActiveSkillSpawnData(heroData, SkillSlots.NormalAttack);
		// Without normal attack data or its skill record the method returns here, so the role,
		// acquisition and characteristics labels are not updated either.
		if (activeSkillSpawnData == null)
		{
			return;
		}
		SkillData skillData;
		if (!SkillDataRepository.Instance.TryGetValue(activeSkillSpawnData.SkillId, out skillData))
		{
			return;
		}
		// The first damage effect of the normal attack sets the label. Physical uses colour 0 and
		// anything else uses colour 1. The break leaves only the inner loop, so a damage effect in
		// a later event type overwrites the label.
		foreach (KeyValuePair<SkillEventTypes, SkillAbilityData> current in skillData.EffectTable)
		{
			foreach (LogicEffectData current2 in current.Value.EffectData)
			{
				if (current2 is DamageEffectData)
				{
					DamageEffectData damageEffectData = current2 as DamageEffectData;
					this.AttackType.text = string.Format("({0} {1})", GameData.UITextRepository.Instance.GetText(17001), GameData.UITextRepository.Instance.GetText((damageEffectData.DamageType != DamageTypes.Physical) ? 17005 : 17004));
					this.AttackType.color = ((damageEffectData.DamageType != DamageTypes.Physical) ? this.AttackTypeColor[1] : this.AttackTypeColor[0]);
					break;
				}
			}
		}
		this.Role.text = csv.role;
		// Called after the attack type text is set, so the follower component repositions against
		// the new label.
		this.AttackType.GetComponent<UIWidgetFollower>().UpdatePosition();
		this.HowToGet.text = csv.CollectionHeroGet;
		this.Characteristics.text = csv.characteristics;
	}

	private void SetSkillInfo(HeroData heroData, SkinClientCSV skinCSV)
	{
		for (int i = 0; i < this.SkillIcons.Length; i++)
		{
			// Icons are loaded by position from the default skin's texture folder with a
			// three-digit suffix: index 0 loads icon_skill_001 and index 2 loads icon_skill_003.
			string path = "Textures/HeroUI/" + skinCSV.textureDir + "/icon_skill_" + (i + 1).ToString("D3");
			if (this.SkillIcons[i] != null)
			{
				this.SkillIcons[i].mainTexture = (ResourceWrapper.Load(path) as Texture);
			}
		}
		int num = 0;
		IDictionary<SkillSlots, HeroSkillActionData> skillActionSpawnData = heroData.SkillTable;
		using (IEnumerator<KeyValuePair<SkillSlots, HeroSkillActionData>> enumerator = skillActionSpawnData.GetEnumerator() as IEnumerator<KeyValuePair<SkillSlots, HeroSkillActionData>>)
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<SkillSlots, HeroSkillActionData> current = enumerator.Current;
				// Skills that are not normal attacks fill SkillNames and SkillDamageTypes in the
				// table's enumeration order. SkillDamageTypes needs at least as many entries as
				// SkillNames.
				if (!SkillSlotUtility.IsNormalAttackSlot(current.Key))
				{
					SkillInfoCSV skillInfoCsv = SkillInfoRepository.Instance.Find(current.Value.SkillId);
					if (skillInfoCsv != null)
					{
						this.SkillNames[num].text = skillInfoCsv.LocalName;
						this.SetSkillDamageType(current.Value.SkillId, this.SkillDamageTypes[num]);
					}
					// The slot index advances even when a skill has no info record, which leaves
					// that slot's label unchanged. The loop stops once every name slot is used.
					num++;
					if (num >= this.SkillNames.Length)
					{
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Sums Physical and Magic damage amounts at skill level 1. Both give colour 2, Physical only gives
	/// colour 0, Magic only gives colour 1, and no damage gives string 31033 with colour 2.
	/// AttackTypeColor therefore needs at least three entries.
	/// </summary>
	private void SetSkillDamageType(int skillId, UILabel label)
	{
		float num = 0f;
		float num2 = 0f;
		SkillData leveledSkillData = SkillDataRepository.Instance.Find(skillId);
		using (IEnumerator<SkillAbilityData> enumerator = leveledSkillData.EffectTable.Values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				SkillAbilityData current = enumerator.Current;
				using (IEnumerator<LogicEffectData> enumerator2 = current.EffectData.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						LogicEffectData current2 = enumerator2.Current;
						if (current2 is DamageEffectData)
						{
							DamageEffectData commonDamageEffectData = current2 as DamageEffectData;
							if (commonDamageEffectData.DamageType == DamageTypes.Physical)
							{
								num += Battle.SkillTypeCatalog.GetByLevel(commonDamageEffectData.AmountByLevel, 1);
							}
							else if (commonDamageEffectData.DamageType == DamageTypes.Magic)
							{
								num2 += Battle.SkillTypeCatalog.GetByLevel(commonDamageEffectData.AmountByLevel, 1);
							}
						}
					}
				}
			}
		}
		string text = string.Empty;
		Color value = Color.white;
		if (num > 0f && num2 > 0f)
		{
			text = string.Format("{0}, {1}", GameData.UITextRepository.Instance.GetText(17004), GameData.UITextRepository.Instance.GetText(17005));
			value = this.AttackTypeColor[2];
		}
		else if (num > 0f)
		{
			text = GameData.UITextRepository.Instance.GetText(17004);
			value = this.AttackTypeColor[0];
		}
		else if (num2 > 0f)
		{
			text = GameData.UITextRepository.Instance.GetText(17005);
			value = this.AttackTypeColor[1];
		}
		else
		{
			text = GameData.UITextRepository.Instance.GetText(31033);
			value = this.AttackTypeColor[2];
		}
		label.text = text;
		label.color = value;
	}

	public void OnClickSkillInfo()
	{
		// The popup receives the hero id saved by the last successful Init.
		SceneManager.Instance.ShowPopup<SceneCollectionHeroInfoSkillDetailInfo>(PopupType.CollectionHeroSkillInfo, delegate(SceneCollectionHeroInfoSkillDetailInfo popup)
		{
			popup.Init(this.mHeroId);
		}, false);
	}
}
