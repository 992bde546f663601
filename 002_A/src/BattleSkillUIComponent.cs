/*
 * Drives a skill preview HUD for the hero stored as GamePlayer's skill-preset caster. Initialize
 * sets Parent directly instead of calling base.Initialize, subscribes to left-team ultimate
 * events, fills the skill button icons and resets the info tween. ShowSkillName finds the skill in
 * the requested slot and adds up its level-1 physical and magic damage to tag the name with
 * colored AD/AP labels. It then fills in the description and the matching skill icon. Kill
 * notifications are turned off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Skills;

public class BattleSkillUIComponent : BattleUIComponent
{
    [SerializeField]
    private GameObject[] SkillButtons;
    [SerializeField]
    private UITweener SkillInfoGroup;
    [SerializeField]
    private UILabel SkillName;
    [SerializeField]
    private UILabel SkillDesc;
    [SerializeField]
    private UITexture SkillInfoIcon;
    [SerializeField]
    private UISprite ClassIcon;
    [SerializeField]
    private UILabel HeroName;

    /// <summary>
    /// These colors become NGUI color tags through GameDataUtility.GetColorTag, and each tagged
    /// span is closed with "[-]".
    /// </summary>
    [SerializeField]
    private Color SkillNameColor = Color.white;
    [SerializeField]
    private Color PhysicalTypeColor = Color.white;
    [SerializeField]
    private Color MagicTypeColor = Color.white;

	public override void Initialize(SceneBattle _parent, MatchSetting setting)
    {
        // Throws before Parent or any subscription is touched.
        if (setting == null)
        {
            throw new ArgumentNullException("setting");
        }

        this.Parent = _parent;
        foreach (HeroActor actor in this.Parent.ActorComponent.Actors)
        {
            if (actor.Team == TeamSide.Left)
            {
                // Only left-team actors are subscribed, and the handler just forwards to the base
                // implementation.
                actor.UltimateSkillUsed += (this.actor_UltimateSkillUsed);
            }
        }

        this.FillSkillIcons();
        // Rewinding the tween leaves the info group in its starting state until the first
        // ShowSkillName plays it.
        this.SkillInfoGroup.ResetToBeginning();
    }

    protected override void actor_UltimateSkillUsed(object sender, Battle.SkillEventArgs e)
    {
        base.actor_UltimateSkillUsed(sender, e);
    }

    /// <summary>
    /// Button 0 gets the hero thumbnail, using the costume skin when it is found and the default
    /// skin otherwise. Later buttons get numbered skill icons from the default skin. Nothing
    /// changes when the hero data or the default skin is missing.
    /// </summary>
    private void FillSkillIcons()
    {
        HeroData characterData = HeroDataRepository.Instance.Find(GamePlayer.Instance.SkillPresetCasterHeroId);
        SkinClientCSV characterInfo = SkinClientRepository.Instance.Find(VALMEBEX.GameLogic.Data.HeroSetting.GetDefaultSkinId(GamePlayer.Instance.SkillPresetCasterHeroId));
        SkinClientCSV costumeInfo = SkinClientRepository.Instance.Find(GamePlayer.Instance.SkillPresetCasterSkinId);

        if (characterData != null && characterInfo != null)
        {
            if (this.HeroName != null)
            {
                this.HeroName.text = characterInfo.localname + " 미리보기";
            }

            if (this.ClassIcon != null)
            {
                if (!NGUIService.SetHeroClassUISprite(this.ClassIcon, characterData.HeroType, false))
                {
                    this.ClassIcon.gameObject.SetActive(false);
                }
                else
                {
                    this.ClassIcon.gameObject.SetActive(true);
                }
            }
            
            // Falls back to characterInfo when the costume is not in the skin table.
            string path = "Textures/HeroUI/" + (costumeInfo ?? characterInfo).textureDir + "/thumb";
            
            this.SkillButtons[0].transform.FindChild("icon").GetComponent<UITexture>().mainTexture = ResourceWrapper.Load(path) as Texture;
            for (int i = 1; i < this.SkillButtons.Length; i++)
            {
                // Format D3 pads the index to three digits, so i = 2 gives icon_skill_002.
                string path_icon = "Textures/HeroUI/" + characterInfo.textureDir + "/icon_skill_"+i.ToString("D3");
                if (this.SkillButtons[i] != null)
                {
                    this.SkillButtons[i].transform.FindChild("icon").GetComponent<UITexture>().mainTexture = ResourceWrapper.Load(path_icon) as Texture;
                }
            }
        }
    }

    public void ShowSkillName(SkillSlots slot)
    {
        // Activating and rewinding on every call lets repeated selections replay the tween from
        // the start.
        this.SkillInfoGroup.gameObject.SetActive(true);
        this.SkillInfoGroup.ResetToBeginning();

        string skillName = String.Empty;
        string skillDesc = String.Empty;

        // For a passive slot nothing else runs, so the labels and icon keep their previous
        // contents.
        if (slot == SkillSlots.Passive)
        {
            skillName = String.Empty;
        }
        else
        {
            HeroData characterData = HeroDataRepository.Instance.Find(GamePlayer.Instance.SkillPresetCasterHeroId);

            if (characterData != null)
            {
                var actionData = characterData.SkillTable;
                if (actionData.ContainsKey(slot))
                {
                    var skillInfo = SkillInfoRepository.Instance.Find(actionData[slot].SkillId);
                    if (skillInfo != null)
                    {
                        skillName = skillInfo.LocalName;
                        skillDesc = skillInfo.Description;

                        if (this.SkillName != null)
                        {
                            float amountAD = 0.0f;
                            float amountAP = 0.0f;

                            // Reads the skill data under the same id as the skill info. It adds up
                            // each damage effect's level-1 amount by damage type and ignores other
                            // effect kinds.
                            SkillData skillLevelData = SkillDataRepository.Instance.Find(actionData[slot].SkillId);
                            foreach (SkillAbilityData actionEffectGroupData in skillLevelData.EffectTable.Values)
                            {
                                foreach (LogicEffectData logicEffectData in actionEffectGroupData.EffectData)
                                {
                                    if (logicEffectData is DamageEffectData)
                                    {
                                        DamageEffectData damageEffectData = logicEffectData as DamageEffectData;
                                        if (damageEffectData.DamageType == DamageTypes.Physical)
                                        {
                                            amountAD += Battle.SkillTypeCatalog.GetByLevel(damageEffectData.AmountByLevel, 1);
                                        }
                                        else if (damageEffectData.DamageType == DamageTypes.Magic)
                                        {
                                            amountAP += Battle.SkillTypeCatalog.GetByLevel(damageEffectData.AmountByLevel, 1);
                                        }
                                    }
                                }
                            }
                
                            string type = string.Empty;
                            string titleColor = GameDataUtility.GetColorTag(this.SkillNameColor);
                            string colorTagAD = GameDataUtility.GetColorTag(this.PhysicalTypeColor);
                            string colorTagAP = GameDataUtility.GetColorTag(this.MagicTypeColor);
                
                            // If both sums are positive, the type reads "(AD, AP)" with each word
                            // in its own color. If only one is positive, that word is shown alone
                            // in parentheses and its color. If neither is positive, type stays
                            // empty and only the colored name is shown.
                            if (amountAD > 0.0f && amountAP > 0.0f)
                            {
                                type = String.Format("({0}{1}{2}, {3}{4}{5})",
                                    colorTagAD, GameData.UITextRepository.Instance.GetText((int)TextKey.Type_AD), "[-]",
                                    colorTagAP, GameData.UITextRepository.Instance.GetText((int)TextKey.Type_AP), "[-]");
                            }
                            else if (amountAD > 0.0f)
                            {
                                type = String.Format("{0}({1}){2}", colorTagAD, GameData.UITextRepository.Instance.GetText((int)TextKey.Type_AD), "[-]");
                            }
                            else if (amountAP > 0.0f)
                            {
                                type = String.Format("{0}({1}){2}", colorTagAP, GameData.UITextRepository.Instance.GetText((int)TextKey.Type_AP), "[-]");
                            }
                
                            this.SkillName.text = String.Format("{0}{1}{2} {3}", titleColor, skillName, "[-]", type);
                            // The tween plays forward only when there is a name to show.
                            if( skillName.Length > 0)
                            {
                                this.SkillInfoGroup.PlayForward();
                            }
                        }

                        if (this.SkillDesc != null)
                        {
                            this.SkillDesc.text = skillDesc;
                        }

                        if (this.SkillInfoIcon != null)
                        {
                            // Maps the slot to the same icon numbering FillSkillIcons uses:
                            // Active01 to 1, Active02 to 2, Ultimate to 3. Any other slot stays 0
                            // and leaves the icon unchanged.
                            int skillIndex = 0;
                            switch (slot)
                            {
                                case SkillSlots.Active01:
                                    skillIndex = 1;
                                    break;
                                case SkillSlots.Active02:
                                    skillIndex = 2;
                                    break;
                                case SkillSlots.Ultimate:
                                    skillIndex = 3;
                                    break;
                            }

                            SkinClientCSV heroInfo = SkinClientRepository.Instance.Find(VALMEBEX.GameLogic.Data.HeroSetting.GetDefaultSkinId(GamePlayer.Instance.SkillPresetCasterHeroId));
                            if (heroInfo != null && skillIndex > 0)
                            {
                                string path = "Textures/HeroUI/" + heroInfo.textureDir + "/icon_skill_" + skillIndex.ToString("D3");
                                this.SkillInfoIcon.mainTexture = ResourceWrapper.Load(path) as Texture;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Left empty so this preview mode shows no kill notifications.
    /// </summary>
    public override void ProcessKillUI(IEnumerable<Battle.KillInfo> killSnapshots)
    {
    }
}
