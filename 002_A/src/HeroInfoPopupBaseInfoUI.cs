/*
 * Fills the base-info tab of a hero popup and handles its equipment buttons. InitBaseInfo caches
 * the hero, then writes the attack description, the condition sprite and skill-use rate, the five
 * equipment icons and the skill icons in that order. Every later button handler reads the cached
 * hero, so InitBaseInfo must run first. Equipment recommendation builds one item-index list per
 * priority (physical defence and magic resist) and sends it to the server, asking the player to
 * choose only when the two lists differ. The recommend and unequip-all handlers stop for heroes on
 * conquest, and they and OnClickEquip raise ButtonClicked before acting.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Assets.GameClient.Script.Base;

using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using VALMEBEX.GameLogic.Skills;


using UnityEngine;

public class HeroInfoPopupBaseInfoUI : MonoBehaviour
{
    /// <summary>
    /// Raised with null EventArgs. The conquest checks run first, so a blocked action raises
    /// nothing.
    /// </summary>
    public event EventHandler<EventArgs> ButtonClicked = null;
    
    private void OnButtonClicked()
    {
        // The delegate is copied to a local so a handler removed between the check and the call
        // can't leave it null.
        EventHandler<EventArgs> handler = this.ButtonClicked;
        if (handler != null)
        {
            handler(this, null);
        }
    }

    [SerializeField]
    private UILabel AttackInfo;

    [SerializeField]
    private UILabel AttackType;
    [SerializeField]
    private Color[] AttackTypeColor;

    [SerializeField]
    private UILabel Characteristics;

    [SerializeField]
    private UISprite CurrentCondition;

    [SerializeField]
    private UILabel SkillUseRate;
    /// <summary>
    /// One anchor per equipment slot, indexed 0 to 4. SetEquipmentInfo parents icon clones here,
    /// and OnClickEquip matches the clicked object's name against these anchors' names, so the
    /// names must differ.
    /// </summary>
    [SerializeField]
    private GameObject[] ItemIconPositions;

    /// <summary>
    /// Entry i shows the level from SkillLevels[i] and the icon file numbered i + 1.
    /// </summary>
    [SerializeField]
    private GameObject[] SkillIcons;
    /// <summary>
    /// Indexed by condition minus one, so it needs one entry per condition step starting at 1.
    /// </summary>
    [SerializeField]
    private Color[] SkillUseRateColorByCondition;
    /// <summary>
    /// Icon widgets keyed by slot index, created on first use and reused on later InitBaseInfo
    /// calls instead of being cloned again.
    /// </summary>
    private Dictionary<int, HeroInfoPopupItemIconUI> ItemIconUIs = new Dictionary<int, HeroInfoPopupItemIconUI>();
    [SerializeField]
    private GameObject ItemIconUIPrefab;
    [SerializeField]
    private GameObject ButtonUnequipAll;
    [SerializeField]
    private GameObject ButtonRecommend;

    /// <summary>
    /// Set by InitBaseInfo and read by every button handler and both send methods.
    /// </summary>
    private PlayerHero playerHeroCache = null;

    public void InitBaseInfo(PlayerHero playerHero)
    {
        this.playerHeroCache = playerHero;
        this.SetDescription(playerHero);
        this.SetConditionInfo(playerHero.ConditionStep);
        this.SetEquipmentInfo(playerHero);
        this.SetSkillInfo(playerHero);
    }

    /// <summary>
    /// If the hero has no normal attack action data or its skill is not in the repository, nothing is
    /// updated, so labels keep text from an earlier hero.
    /// </summary>
    private void SetDescription(PlayerHero playerHero)
    {
        HeroData heroData = HeroDataRepository.Instance.Find(playerHero.HeroId);
        HeroSkillActionData robotActionData = (heroData != null && heroData.SkillTable.ContainsKey(VALMEBEX.GameLogic.Character.SkillSlots.NormalAttack)) ? heroData.SkillTable[VALMEBEX.GameLogic.Character.SkillSlots.NormalAttack] : null;
        if (robotActionData == null)
        {
            return;
        }

        SkillData skillData;
        if (SkillDataRepository.Instance.TryGetValue(robotActionData.SkillId, out skillData) == false)
        {
            return;
        }

        HeroClientCSV heroClientCSV = HeroClientCSVRepository.Instance.Find(playerHero.HeroId);
        if (heroClientCSV != null)
        {
            Characteristics.text = heroClientCSV.characteristics;
            AttackInfo.text = heroClientCSV.role;
        }
        else
        {
            Characteristics.text = "???";
            AttackInfo.text = "???";
        }

        // break leaves only the inner loop, so every effect is still visited. The first damage
        // entry of the last effect that has one decides the label.
        foreach (var effect in skillData.EffectTable)
        {
            foreach (var logic in effect.Value.EffectData)
            {
                if (logic is VALMEBEX.GameLogic.Data.DamageEffectData)
                {
                    VALMEBEX.GameLogic.Data.DamageEffectData data = logic as VALMEBEX.GameLogic.Data.DamageEffectData;

                    AttackType.text = string.Format("({0} {1})", GameData.UITextRepository.Instance.GetText(17001), GameData.UITextRepository.Instance.GetText(data.DamageType == DamageTypes.Physical ? 17004 : 17005));
                    // Colour index 0 is for physical damage and 1 for all other types, so
                    // AttackTypeColor needs at least two entries.
                    AttackType.color = this.AttackTypeColor[data.DamageType == DamageTypes.Physical ? 0 : 1];

                    break;
                }
            }
        }

        // Runs even when no damage effect was found, so the attack type text from an earlier hero
        // stays.
        AttackType.GetComponent<UIWidgetFollower>().UpdatePosisionWithActiveSelf();
    }

    public void SetConditionInfo(int condition)
    {
        // The sprite is set for any condition. The rate label and its colour change only when the
        // condition table has an entry; otherwise they keep their earlier values.
        NGUIService.SetConditionUISprite(this.CurrentCondition, condition, true);

        ConditionEffectTableCSV csv = ConditionEffectRepository.Instance.Find(condition);
        if (csv != null)
        {
            // P0 shows a fraction as a whole percentage, so 0.25 becomes about 25%, with spacing
            // set by the current culture.
            this.SkillUseRate.text = csv.CoolAddrateMax.ToString("P0");
            // Condition 1 uses colour entry 0, and condition 3 uses entry 2.
            this.SkillUseRate.color = this.SkillUseRateColorByCondition[condition - 1];
        }
    }

    private void SetEquipmentInfo(PlayerHero playerHero)
    {
        // Exactly five slots, so ItemIconPositions needs at least five anchors.
        for (int i = 0; i < 5; ++i)
        {
            HeroInfoPopupItemIconUI ui = null;
            ItemIconUIs.TryGetValue(i, out ui);

            if (ui == null)
            {
                GameObject clone = NGUITools.AddChild(ItemIconPositions[i], this.ItemIconUIPrefab);
                if (clone != null)
                {
                    ui = clone.GetComponent<HeroInfoPopupItemIconUI>();
                    ItemIconUIs.Add(i, ui);
                }
            }
           
            // Init runs on every call, so a reused icon is refreshed for the new hero and slot.
            ui.Init(playerHero, i);
        }

        // Despite their names, these are the physical-defence and magic-resist recommendations.
        List<int> defenseBalanceList = BuildRecommendationList(playerHero, SortingService.RecommendationPriority.PhysicalDefence);
        List<int> attackBalanceList = BuildRecommendationList(playerHero, SortingService.RecommendationPriority.MagicResist);

        // The recommend button hides only when both priorities give the same list and that list
        // matches the equipped items in order. For example, equipped [12, 0, 7, 3, 5] against two
        // recommendations of [12, 0, 7, 3, 5] hides it.
        bool isRecommendEquip = defenseBalanceList.SequenceEqual(attackBalanceList) && defenseBalanceList.SequenceEqual(playerHero.ItemIndexList);

        if (this.ButtonUnequipAll)
        {
            // A zero entry marks an empty slot, so the button shows while any slot holds an item.
            this.ButtonUnequipAll.SetActive(playerHero.ItemIndexList.Any(item => item != 0));
        }
        
        if (this.ButtonRecommend)
        {
            this.ButtonRecommend.SetActive(!isRecommendEquip);
        }
    }

    private void SetSkillInfo(PlayerHero playerHero)
    {
        // Each entry of SkillIcons needs a matching SkillLevels entry.
        for (int i = 0; i < this.SkillIcons.Length; ++i)
        {
            UILabel lbl = this.SkillIcons[i].GetComponentInChildren<UILabel>();

            if (lbl != null)
            {
                lbl.text = "Lv. " + playerHero.SkillLevels[i];
            }

            UITexture texture = this.SkillIcons[i].GetComponentInChildren<UITexture>();
            SkinClientCSV skinClientData = SkinClientRepository.Instance.FindDefaultByHeroId(playerHero.HeroId);
            // A hero without a default skin ends the loop with an exception, so later icons are
            // left unset.
            if (skinClientData == null)
            {
                throw new NullReferenceException();
            }

            // For i = 0 and a texture directory D this gives Textures/HeroUI/D/icon_skill_001,
            // since D3 pads the number to three digits.
            string textureResource = "Textures/HeroUI/" + skinClientData.textureDir + "/icon_skill_" + (i + 1).ToString("D3");
            if (texture != null)
            {
                texture.mainTexture = ResourceWrapper.Load(textureResource) as Texture;
            }
        }
    }

    /// <summary>
    /// Target of the selection popup's physical-defence button.
    /// </summary>
    public void RecommendPhysical()
    {
        ProcessRecommendEquip(SortingService.RecommendationPriority.PhysicalDefence);
    }
    /// <summary>
    /// Target of the selection popup's magic-defence button.
    /// </summary>
    public void RecommendMagic()
    {
        ProcessRecommendEquip(SortingService.RecommendationPriority.MagicResist);
    }

    /// <summary>
    /// Builds the list for the given priority only and sends it without comparing against the other
    /// priority.
    /// </summary>
    public void ProcessRecommendEquip(SortingService.RecommendationPriority sortPriority)
    {
        if (this.playerHeroCache == null)
        {
            return;
        }

        List<int> recommendedItemList = BuildRecommendationList(this.playerHeroCache, sortPriority);

        this.SendRecommendEquip(recommendedItemList);
    }

    public void OnClickedRecommendedEquip()
    {
        if (this.playerHeroCache == null)
        {
            return;
        }

        // A hero on conquest only gets message 10320. No event is raised and nothing is sent.
        if (GamePlayer.Instance.ConquestComponent.IsHeroOnConquest(this.playerHeroCache.HeroIndex) == true)
        {
            SceneManager.Instance.ShowConfirmPopup(10320, string.Empty, string.Empty, null, null, CurrencyType.CURRENCY_NONE);
            return;
        }

        this.OnButtonClicked();
        // Both lists are rebuilt from the current inventory rather than reused from
        // SetEquipmentInfo, so they reflect changes made since the popup was filled.
        List<int> defenseBalanceList = BuildRecommendationList(playerHeroCache, SortingService.RecommendationPriority.PhysicalDefence);
        List<int> attackBalanceList = BuildRecommendationList(playerHeroCache, SortingService.RecommendationPriority.MagicResist);

        // 추천 물리 방어템과 마법 방어템 타입이 같으면 바로 장착한다.
        if (defenseBalanceList.SequenceEqual(attackBalanceList))
        {
            this.SendRecommendEquip(defenseBalanceList);
        }
        else
        {
            // The player's choice calls RecommendMagic or RecommendPhysical, which rebuild the
            // chosen list and send it.
            SceneManager.Instance.ShowOkCancelPopup(
                "추천 장착", "원하시는 방어 타입을 선택해 주세요.",
                new EventDelegate(RecommendMagic), "마법 방어 타입",
                new EventDelegate(RecommendPhysical), "물리 방어 타입");
        }
    }

    public void OnClickedUnequipAll()
    {
        // Unlike the recommend handler, this does not check playerHeroCache for null first.
        if (GamePlayer.Instance.ConquestComponent.IsHeroOnConquest(this.playerHeroCache.HeroIndex) == true)
        {
            SceneManager.Instance.ShowConfirmPopup(10320, string.Empty, string.Empty, null, null, CurrencyType.CURRENCY_NONE);
            return;
        }

        this.OnButtonClicked();

        // A hero in the PvE team needs confirmation through popup 10311, whose OK button calls
        // SendUnequipAll. Other heroes are unequipped at once.
        if (GamePlayer.Instance.TeamComponent.IsHeroInTeam(MatchTypes.PvE, this.playerHeroCache.HeroIndex) == true)
        {
            SceneManager.Instance.ShowOkCancelPopup(10311, new EventDelegate(this.SendUnequipAll), null,
                null, CurrencyType.CURRENCY_NONE, 0, null, false, false);
        }
        else
        {
            this.SendUnequipAll();
        }
    }

    public void OnClickEquip()
    {
        this.OnButtonClicked();
        for (int i = 0; i < this.ItemIconPositions.Length; ++i)
        {
            // The clicked object is matched to a slot anchor by name. Anchor i maps to ItemSlot
            // value i + 1 and to ItemIndexList[i]. If nothing matches, no popup opens.
            if (this.ItemIconPositions[i].name == UIEventTrigger.current.gameObject.name)
            {
                SceneManager.Instance.ShowItemEquipPopup(playerHeroCache.ItemIndexList[i], (ItemSlot)(i + 1), playerHeroCache.HeroIndex);
                break;
            }
        }
    }

    /// <summary>
    /// Slots are picked in hand, body, neck, head, foot order, and each item ID picked is passed to
    /// later slots to avoid repeats. The result is stored in hand, head, body, foot, neck order,
    /// which must match the order of ItemIndexList and the equip request.
    /// </summary>
    private List<int> BuildRecommendationList(PlayerHero hero, SortingService.RecommendationPriority priority)
    {
        List<int> recommendedItemList = new List<int>();

        // Holds item IDs converted from the chosen indices, not the indices themselves. A slot
        // that converts to no item adds ID 0.
        List<KeyValuePair<ItemSlot, int>> ignoreItem = new List<KeyValuePair<ItemSlot, int>>();

        int topRecommendSpear = this.BuildRecommendationSlot(hero, priority, VALMEBEX.GameLogic.Items.ItemSlot.Weapon, ignoreItem);
        int topRecommendSpearItem = FromItemIdxToItemId(topRecommendSpear);
        ignoreItem.Add(new KeyValuePair<VALMEBEX.GameLogic.Items.ItemSlot, int>(VALMEBEX.GameLogic.Items.ItemSlot.Weapon, topRecommendSpearItem));

        int topRecommendArmor = this.BuildRecommendationSlot(hero, priority, VALMEBEX.GameLogic.Items.ItemSlot.Armor, ignoreItem);
        int topRecommendArmorItem = FromItemIdxToItemId(topRecommendArmor);
        ignoreItem.Add(new KeyValuePair<VALMEBEX.GameLogic.Items.ItemSlot, int>(VALMEBEX.GameLogic.Items.ItemSlot.Armor, topRecommendArmorItem));

        int topRecommendNecklace = this.BuildRecommendationSlot(hero, priority, VALMEBEX.GameLogic.Items.ItemSlot.Accessory, ignoreItem);
        int topRecommendNecklaceItem = FromItemIdxToItemId(topRecommendNecklace);
        ignoreItem.Add(new KeyValuePair<VALMEBEX.GameLogic.Items.ItemSlot, int>(VALMEBEX.GameLogic.Items.ItemSlot.Accessory, topRecommendNecklaceItem));

        int topRecommendHat = this.BuildRecommendationSlot(hero, priority, VALMEBEX.GameLogic.Items.ItemSlot.Helmet, ignoreItem);
        int topRecommendHatItem = FromItemIdxToItemId(topRecommendHat);
        ignoreItem.Add(new KeyValuePair<VALMEBEX.GameLogic.Items.ItemSlot, int>(VALMEBEX.GameLogic.Items.ItemSlot.Helmet, topRecommendHatItem));

        int topRecommendShoes = this.BuildRecommendationSlot(hero, priority, VALMEBEX.GameLogic.Items.ItemSlot.Shoes, ignoreItem);
        int topRecommendShoesItem = FromItemIdxToItemId(topRecommendShoes);
        ignoreItem.Add(new KeyValuePair<VALMEBEX.GameLogic.Items.ItemSlot, int>(VALMEBEX.GameLogic.Items.ItemSlot.Shoes, topRecommendShoesItem));

        // The returned values are inventory indices, not the item IDs kept in ignoreItem.
        recommendedItemList.Add(topRecommendSpear);
        recommendedItemList.Add(topRecommendHat);
        recommendedItemList.Add(topRecommendArmor);
        recommendedItemList.Add(topRecommendShoes);
        recommendedItemList.Add(topRecommendNecklace);

        return recommendedItemList;
    }

    private int FromItemIdxToItemId(int itemIdx)
    {
        PlayerEquipItem equipItem;
        // Any index not found in the equipment inventory maps to item ID 0.
        if (GamePlayer.Instance.InvenEquipComponent.TryGetPlayerEquipItem(itemIdx, out equipItem) == true)
        {
            return equipItem.ItemId;
        }

        return 0;
    }

    private int BuildRecommendationSlot(PlayerHero hero, SortingService.RecommendationPriority priority, ItemSlot slot, IEnumerable<KeyValuePair<ItemSlot, int>> equippedItemIds)
    {
        // 추천할 목록
        var availableItemList = GamePlayer.Instance.InvenEquipComponent.GetEquips(slot, false, false, true);
        KeyValuePair<int, PlayerEquipItem> buffedItem = GamePlayer.GetCurrentEquipedItem(hero, slot);
        // A non-zero key means the hero already wears an item in this slot. That item is added so
        // it competes with the inventory candidates.
        if (buffedItem.Key != 0)
        {
            availableItemList.Add(buffedItem.Key, buffedItem.Value);
        }

        // equippedItemIds carries the slot and item-ID picks made for earlier slots.
        return GamePlayer.GetMostRecommendedItemIdx(availableItemList, slot, priority, hero.HeroId, equippedItemIds);
    }

    private void SendRecommendEquip(List<int> recommendedItemList)
    {
        // The indices go out in the slot order built by BuildRecommendationList, and the network
        // loading indicator is turned on.
        SendManager.SendHeroSetEquipment(this.playerHeroCache.HeroIndex, recommendedItemList);
        SceneManager.Instance.ShowNetLoading(true);
    }

    public void SendUnequipAll()
    {
        List<int> unEquipList = new List<int>();

        // Five zeros, one per slot, the same empty-slot value that SetEquipmentInfo tests for.
        for (int i = 0; i < 5; i++)
        {
            unEquipList.Add(0);
        }

        SendManager.SendHeroSetEquipment(this.playerHeroCache.HeroIndex, unEquipList);
        SceneManager.Instance.ShowNetLoading(true);
    }

    public void OnClickSavePreset()
    {
        // Both preset handlers open the same popup type. They differ only in the mode the callback
        // selects for the cached hero.
        SceneManager.Instance.ShowPopup<HeroInfoPopupEquipPreset>(PopupType.HeroInfo_EquipPreset, popup =>
        {
            popup.ShowSavePreset(playerHeroCache.HeroIndex);
        }, false);
    }

    public void OnClickLoadPreset()
    {
        SceneManager.Instance.ShowPopup<HeroInfoPopupEquipPreset>(PopupType.HeroInfo_EquipPreset, popup =>
        {
            popup.ShowLoadPreset(playerHeroCache.HeroIndex);
        }, false);
    }
}
