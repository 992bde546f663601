/*
 * Extends the skill detail panel with level-up data for an owned hero: current and next-level
 * effect text, the upgrade material and gold cost, the hero grade the next level requires, and a
 * disable overlay on the level-up button. Init caches the player's hero and listens to its
 * PropertyChanged event; when it fires, the slot items are rebuilt and the selected item gets
 * OnLevelUp. SetSkillItems fills each slot with the cached hero's skill levels and then reselects
 * the current slot, which runs the overridden SetSkillDetailItem and so SetSkillLevelUpInfo.
 * Clicking level-up sends a request for the selected slot and turns on the loading indicator.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroInfoPopupSkillDetailInfoUI : HeroInfoPopupSkillDetailCommon
{
    [SerializeField]
    private GameObject ToNextLevelIcon;

    [SerializeField]
    private UILabel NextLevelDescription;

    [SerializeField]
    private UISprite SkillUpgradeItemIcon;

    [SerializeField]
    private UILabel SkillUpgradeItemName;

    [SerializeField]
    private UILabel SkillUpgradeItemCurrentAmount;

    [SerializeField]
    private UILabel SkillUpgradeItemRequiredAmount;

    [SerializeField]
    private UISprite goldIcon;

    [SerializeField]
    private UILabel SkillLevelUpCost;

    [SerializeField]
    private GameObject ButtonDisable;

    [SerializeField]
    private GameObject MaxLevelObjects;

    [SerializeField]
    private GameObject SkillUpgradeObjects;

    [SerializeField]
    private GameObject RequiredHeroGradeFrame;

    [SerializeField]
    private GameObject[] RequiredHeroGradeStars;

    [SerializeField]
    private UIGrid RequiredHeroGradeStarGrid;

    [SerializeField]
    private UILabel RequiredHeroGradeEnoughLabel;

    [SerializeField]
    private UILabel RequiredHeroGradeNotEnoughLabel;

    /// <summary>
    /// Hero whose PropertyChanged is subscribed; its skill levels and HeroIndex feed the slots and
    /// the level-up request.
    /// </summary>
    private PlayerHero playerHeroCache;

    protected override void OnDisable()
    {
        if (playerHeroCache != null)
        {
            // Unsubscribing here stops a disabled panel from rebuilding when the hero changes.
            playerHeroCache.PropertyChanged -= playerHeroCache_PropertyChanged;
        }

        base.OnDisable();
    }

    private void playerHeroCache_PropertyChanged(object sender, EventArgs e)
    {
        // All slots are rebuilt with the new levels before the selected slot item is notified.
        SetSkillItems();
        SkillDetailItems[selectedSkillSlot].OnLevelUp();
    }

    public override void Init(int heroId)
    {
        PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHeroFromId(heroId);
        if (playerHero != null)
        {
            if (playerHeroCache != null)
            {
                playerHeroCache.PropertyChanged -= playerHeroCache_PropertyChanged;
            }
            playerHeroCache = playerHero;
            // The handler is moved to the current hero so only one stays attached.
            playerHeroCache.PropertyChanged += playerHeroCache_PropertyChanged;
        }

        // base.Init runs after the cache is set, because its SetSkillItems call reads
        // playerHeroCache.
        base.Init(heroId);
    }
    
    protected override void SetSkillItems()
    {
        // Makes sure three slot items exist before they are indexed by slot below.
        base.SetSkillItems();

        HeroData heroData = HeroDataRepository.Instance.Find(mHeroId);
        if (heroData != null && playerHeroCache != null)
        {
            int slot = 0;
            IDictionary<VALMEBEX.GameLogic.Character.SkillSlots, HeroSkillActionData> heroSkillDic = heroData.SkillTable;
            foreach (var entry in heroSkillDic)
            {
                if (entry.Key.IsActiveSkill() == false)
                    continue;

                // The skill level comes from SkillLevels at the same active-skill slot index.
                SkillDetailItems[slot].Init(this, mHeroId, slot, entry.Value.SkillId, playerHeroCache.SkillLevels[slot]);

                ++slot;
            }
            skillItemGrid.Reposition();
        }
        
        // Reselecting refreshes the detail view and the cost section for the levels just read; it
        // runs even when hero data or the cache is missing.
        OnSkillSelectedDirect(selectedSkillSlot);
    }

    protected override void SetSkillDetailItem(HeroInfoPopupSkillDetailCommon handler, int heroId, int slot, int skillId, int skillLevel)
    {
        // this is passed as handler whatever the caller supplied.
        base.SetSkillDetailItem(this, heroId, slot, skillId, skillLevel);

        SetSkillLevelUpInfo(heroId, skillId, skillLevel);
    }

    private void SetSkillLevelUpInfo(int heroId, int skillId, int skillLevel)
    {
        bool hasEnoughItem = false;
        bool hasEnoughCurrency = false;
        bool hasEnoughGrade = false;

        // Level 10 or more shows the maximum-level layout, and levels 1 to 9 show current and next
        // effect; level 0 changes no visibility and keeps the texts from the previous call.
        if (skillLevel >= 10)
        {
            ToNextLevelIcon.SetActive(false);
            NextLevelDescription.gameObject.SetActive(false);
            MaxLevelObjects.SetActive(true);
            SkillUpgradeObjects.SetActive(false);
            RequiredHeroGradeFrame.SetActive(false);

            CurrentLevelDescription.text = GameDataUtility.GetSkillEffectString(heroId, skillId, skillLevel);
        }
        else if (skillLevel > 0)
        {
            ToNextLevelIcon.SetActive(true);
            NextLevelDescription.gameObject.SetActive(true);
            MaxLevelObjects.SetActive(false);
            SkillUpgradeObjects.SetActive(true);
            RequiredHeroGradeFrame.SetActive(true);

            CurrentLevelDescription.text = GameDataUtility.GetBaseLevelSkillEffectString(heroId, skillId, skillLevel);
            NextLevelDescription.text = GameDataUtility.GetNextLevelSkillEffectString(heroId, skillId, skillLevel);
        }

        // Costs come from the row for the next level, so level 3 reads row 4; with no row, item
        // and gold both stay insufficient and the button stays disabled.
        HeroSkillUpgradeCSV skillUpgradeCSV = A.HeroSkillUpgradeRepository.Instance.Find(skillLevel + 1);
        if (skillUpgradeCSV != null)
        {
            CommonObjectTableCSV commonObjectData = GamePlayer.Instance.GetCommonObjectTable(Assets.GameClient.Script.Base.ObjectKind.KIND_HERO_SKILL_UPGRADE_MATERIAL, skillUpgradeCSV.ItemId);
            if (commonObjectData != null)
            {
                NGUIService.SetUISprite("ItemUI", commonObjectData.IconName, this.SkillUpgradeItemIcon, false);

                // As in the grade-up panel, the amount is read once truncated for the label and
                // once for the comparison.
                int itemCount = (int)GamePlayer.Instance.InvenCommonItemComponent.GetUsableItemAmount(8, skillUpgradeCSV.ItemId);
                hasEnoughItem = GamePlayer.Instance.InvenCommonItemComponent.GetUsableItemAmount(8, skillUpgradeCSV.ItemId) >= skillUpgradeCSV.ItemCount;
                SkillUpgradeItemName.text = commonObjectData.Name;
                SkillUpgradeItemCurrentAmount.text = itemCount.ToString();
                SkillUpgradeItemCurrentAmount.color = (hasEnoughItem == true) ? Color.white : Color.red;
                SkillUpgradeItemRequiredAmount.text = GameData.UITextRepository.Instance.GetText(17041, new string[] { skillUpgradeCSV.ItemCount.ToString() });
            }

            hasEnoughCurrency = GamePlayer.Instance.CheckMyCurrency(Assets.GameClient.Script.Base.CurrencyType.CURRENCY_GOLD, skillUpgradeCSV.CostGold);
            SkillLevelUpCost.text = skillUpgradeCSV.CostGold.ToString();
            SkillLevelUpCost.color = (hasEnoughCurrency == true) ? Color.white : Color.red;
        }

        PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHeroFromId(mHeroId);
        if (playerHero != null)
        {
            int requirementHeroGrade = 1;

            // Finds the lowest grade whose skill level limit is above the current level, starting
            // at grade 1 and stopping one past the hero's grade. With limits of 3 for grade 1 and
            // 6 for grade 2, level 4 needs grade 2; a grade-1 hero at level 3 stops at 2 and lacks
            // the grade.
            while (true)
            {
                int maxSkillLevel = HeroGradeUpCsvRepository.Instance.FindHeroSkillLevelLimit(requirementHeroGrade);
                if (skillLevel < maxSkillLevel)
                {
                    break;
                }
                ++requirementHeroGrade;

                if (requirementHeroGrade > playerHero.Grade)
                {
                    break;
                }
            }

            // The first requirementHeroGrade stars are shown, and a requirement above the array
            // length shows them all.
            for (int i = 0; i < RequiredHeroGradeStars.Length; ++i)
            {
                RequiredHeroGradeStars[i].SetActive(i < requirementHeroGrade);
            }
            RequiredHeroGradeStarGrid.Reposition();

            hasEnoughGrade = playerHero.Grade >= requirementHeroGrade;

            // Both labels get the same text; only which one is active shows whether the hero's
            // grade is enough.
            RequiredHeroGradeEnoughLabel.text = GameData.UITextRepository.Instance.GetText(17044, new string[] { requirementHeroGrade.ToString() });
            RequiredHeroGradeNotEnoughLabel.text = GameData.UITextRepository.Instance.GetText(17044, new string[] { requirementHeroGrade.ToString() });
            RequiredHeroGradeEnoughLabel.gameObject.SetActive(hasEnoughGrade);
            RequiredHeroGradeNotEnoughLabel.gameObject.SetActive(!hasEnoughGrade);
        }

        // The overlay is removed only when material, gold and grade all suffice; a hero not found
        // leaves the grade check false.
        if (hasEnoughItem == true && hasEnoughCurrency == true && hasEnoughGrade == true)
        {
            ButtonDisable.SetActive(false);
        }
        else
        {
            ButtonDisable.SetActive(true);
        }

        if (!hasEnoughCurrency)
        {
            TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughGoldExpose);
        }
    }

    protected override int GetCurrentSelectedSkillLevel(int slot)
    {
        // Reads the cached hero directly, so it relies on Init having found an owned hero.
        return playerHeroCache.SkillLevels[slot];
    }

    public override void OnClickSkillLevelUp()
    {
        if (playerHeroCache != null)
        {
            // The request uses a one-based slot, so selected slot 0 is sent as 1.
            SendManager.SendHeroSkillUp(playerHeroCache.HeroIndex, (selectedSkillSlot + 1));
            SceneManager.Instance.ShowNetLoading(true);
        }
    }
}
