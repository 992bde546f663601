/*
 * Base panel for a hero's skill detail view. It keeps three skill slot items under skillItemGrid
 * and maps a slot number to the hero's n-th active skill. Init records the hero, resets the
 * selection when the hero changes, builds the slot items through the virtual SetSkillItems and
 * shows the panel. Selecting a slot fills SkillDetail through the virtual SetSkillDetailItem and
 * marks that slot item as selected. Subclasses override the level lookup, the detail filling and
 * the level-up click, which here return 0, forward unchanged and do nothing.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;
using System.Collections.Generic;
using UnityEngine;

public class HeroInfoPopupSkillDetailCommon : PanelBase
{
    [SerializeField]
    protected UIGrid skillItemGrid;

    [SerializeField]
    protected HeroInfoPopupSkillDetailItemUI SkillDetail;

    [SerializeField]
    protected UILabel CurrentLevelDescription;

    [SerializeField]
    protected GameObject SkillDetailItemPrefab;

    protected int mHeroId;

    /// <summary>
    /// Index among the active skills, -1 until the first Init.
    /// </summary>
    protected int selectedSkillSlot = -1;

    /// <summary>
    /// 스킬 슬롯의 UI.
    /// 스킬 3개가 항상 있어야 함으로 3으로 TOP을 제한해 둔다.
    /// </summary>
    protected List<HeroInfoPopupSkillDetailItemUI> SkillDetailItems = new List<HeroInfoPopupSkillDetailItemUI>();

    public virtual void Init(int heroId)
    {
        if (mHeroId != heroId)
        {
            // Switching heroes selects the first skill again; reopening for the same hero keeps
            // the previous selection.
            selectedSkillSlot = 0;
        }

        if (selectedSkillSlot < 0)
        {
            selectedSkillSlot = 0;
        }

        mHeroId = heroId;

        SetSkillItems();

        Show();
    }

    /// <summary>
    /// 스킬 아이템 슬롯은 3개가 되어야 한다.
    /// </summary>
    private void BuildSkillItems()
    {
        if (SkillDetailItems.Count < 3)
        {
            // Only the missing items are created, so repeated calls never go past three; with one
            // item present, two are added.
            int aniDetatUICount = 3 - SkillDetailItems.Count;
            for (int i = 0; i < aniDetatUICount; ++i)
            {
                HeroInfoPopupSkillDetailItemUI skillDetailItem = NGUIService.AddChild<HeroInfoPopupSkillDetailItemUI>(this.skillItemGrid.gameObject, this.SkillDetailItemPrefab);
                if (skillDetailItem != null)
                {
                    skillDetailItem.name = "HeroInfoSkillDetailItem_" + i;

                    // The very first item created starts with its UIToggle on, matching the
                    // default selection of slot 0.
                    if (SkillDetailItems.Count <= 0)
                    {
                        UIToggle toggle = skillDetailItem.GetComponent<UIToggle>();
                        if (toggle != null)
                        {
                            toggle.startsActive = true;
                        }
                    }

                    SkillDetailItems.Add(skillDetailItem);
                }
            }
        }
    }

    protected virtual void SetSkillItems()
    {
        BuildSkillItems();
    }

    /// <summary>
    /// <param name="param">선택된 스킬 슬롯</param>
    /// </summary>
    public virtual void OnSkillSelected(int param)
    {
        OnSkillSelectedDirect(param);
    }

    public void OnSkillSelectedDirect(int slot)
    {
        PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHeroFromId(mHeroId);

        HeroData heroData = HeroDataRepository.Instance.Find(mHeroId);
        IDictionary<VALMEBEX.GameLogic.Character.SkillSlots, HeroSkillActionData> heroSkillDict = heroData.SkillTable;

        // skillSlot counts only active skills in the table's enumeration order, so slot 1 is the
        // second active skill even if a passive one sits between them.
        int skillSlot = 0;
        foreach (var entry in heroSkillDict)
        {
            if (entry.Key.IsActiveSkill() == false)
                continue;

            if (skillSlot == slot)
            {
                // Only the matching active skill updates the detail view and the stored selection;
                // a slot past the last active skill changes neither.
                SetSkillDetailItem(this, mHeroId, skillSlot, entry.Value.SkillId, GetCurrentSelectedSkillLevel(slot));

                selectedSkillSlot = skillSlot;
                break;
            }

            ++skillSlot;
        }

        // Highlights follow the requested slot whether or not a matching skill was found.
        for (int i = 0; i < SkillDetailItems.Count; ++i)
        {
            SkillDetailItems[i].SetSelected(i == slot);
        }
    }

    protected virtual int GetCurrentSelectedSkillLevel(int slot)
    {
        // The base level is 0; the info subclass returns the hero's stored level.
        return 0;
    }

    protected virtual void SetSkillDetailItem(HeroInfoPopupSkillDetailCommon handler, int heroId, int slot, int skillId, int skillLevel)
    {
        SkillDetail.Init(handler, heroId, slot, skillId, skillLevel);
    }

    public virtual void OnClickSkillLevelUp()
    {
    }
}
