/*
 * Confirmation popup for enchanting one stat slot of a player's skin. ShowSkinEnchantPopup looks
 * up the hero, the skin data, the slot option and the cost row for the slot's current enchant
 * count. It then shows the current and next stat values, the price, and whether the player can
 * pay. The ids are kept in fields so OnClickConfirm can send the enchant request after the popup
 * closes. A failure while building the popup logs the error and deactivates it rather than showing
 * partial data.
 */
using System;
using System.Collections.Generic;
using Assets.GameClient.Script.Base;
using UnityEngine;

public class SkinStatEnchantPopup : PanelBase
{
    [SerializeField] private UILabel CurrentStatCategory;
    [SerializeField] private UILabel CurrentStatValue;
    [SerializeField] private UILabel NextStatCategory;
    [SerializeField] private UILabel NextStatValue;

    [SerializeField] private UISprite ButtonSpr;
    [SerializeField] private UILabel EnchantLabel;
    [SerializeField] private UISprite CurrencyIcon;
    [SerializeField] private UILabel CurrencyAmount;
    [SerializeField] private UILabel CurrencyDescription;

    /// <summary>
    /// Set by ShowSkinEnchantPopup for OnClickConfirm. SkinId serves only the data lookups, while
    /// the request sends SkinIdx.
    /// </summary>
    private int HeroIndex;
    private int SkinIdx;
    private int SkinId;
    private int Slot;

    public void ShowSkinEnchantPopup(int heroIndex, int skinIdx, int skinId, int slot)
    {
        HeroIndex = heroIndex;
        SkinIdx = skinIdx;
        SkinId = skinId;
        Slot = slot;

        try
        {
            PlayerHero pHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(HeroIndex);
            VALMEBEX.GameLogic.Data.SkinData skinData = VALMEBEX.GameLogic.Data.SkinDataRepository.Instance.Find(pHero.HeroId, SkinId);
            VALMEBEX.GameLogic.Data.SkinOptionData option = skinData.GetSkinOption(Slot);
            int currentEnchantCount = pHero.GetSkinEnchantCount(skinData.SkinId, Slot);
            // The cost row is keyed by the option's cost type and the slot's existing enchant
            // count, so each level can have its own price. For example, a slot at count 2 looks up
            // (cost type, 2).
            SkinEnchantCostTypeCSV costData = SkinEnchantCostTypeRepository.Instance.Find(new KeyValuePair<int, int>(option.OptionEnchantCostTypeId, currentEnchantCount));

            //내 스탯
            SetStatLabel(CurrentStatCategory, CurrentStatValue, option, currentEnchantCount);
            //강화되는 스탯
            SetStatLabel(NextStatCategory, NextStatValue, option, currentEnchantCount + 1);
            //버튼
            var costObjData = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.Find(costData.Kind, costData.ObjectId);
            // Kind and object id from the cost row decide whether currency or an inventory item
            // pays.
            SetButton(costObjData, costData.Amount);
            //돈 설명
            SetCurrencyDesc(costObjData.Name);
            
            Show();
        }
        catch(Exception e)
        {
            DebugTools.Log(e.Message);
            DebugTools.Log(e.StackTrace);
            
            gameObject.SetActive(false);
        }
    }

    private void SetStatLabel(UILabel statCategory, UILabel valueLabel, VALMEBEX.GameLogic.Data.SkinOptionData optionData, int enchantCount)
    {
        // Text 85 is used as a format string, with the stat name as its only argument.
        statCategory.text = string.Format(GameData.UITextRepository.Instance.GetText(85), GameDataUtility.GetItemStatName(optionData.OptionType));
        // The value depends on the enchant count, so calls with count and count + 1 give the
        // before and after figures.
        valueLabel.text = GameDataUtility.GetSkinStatText(optionData, enchantCount);
    }

    private void SetButton(CommonObjectTableCSV csv, int amount)
    {
        // Affordability decides both the button's look and whether it can be clicked.
        bool enableButton = false;

        // Currency costs check the player's wallet; any other kind checks usable inventory items
        // of that kind and id.
        if (csv.Kind == (int)Assets.GameClient.Script.Base.ObjectKind.KIND_CURRENCY)
        {
            enableButton = GamePlayer.Instance.CheckMyCurrency((CurrencyType)csv.ObjectId, amount);
            NGUIService.SetUISprite("NewGameUI", GameDataUtility.GetCurrencyIconName((CurrencyType)csv.ObjectId), CurrencyIcon, true);
            CurrencyIcon.transform.localScale = new Vector3(0.7f, 0.7f, 1);
        }
        else
        {
            enableButton = GamePlayer.Instance.InvenCommonItemComponent.GetUsableItemAmount(csv.Kind, csv.ObjectId) >= amount;
            NGUIService.SetUISprite("ItemUI", csv.IconName, CurrencyIcon, true);
            CurrencyIcon.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        }
        // Disabling the collider stops the button receiving clicks while the player cannot pay.
        ButtonSpr.GetComponent<BoxCollider>().enabled = enableButton;
        NGUIService.SetUISprite("NewGameUI", enableButton ? "CBT_Button/NormalGreenBTN" : "CBT_Button/NormalDisBTN", ButtonSpr, false);

        EnchantLabel.color = enableButton ? new Color32(202, 249, 117, 255) : new Color32(166, 166, 166, 255);
        EnchantLabel.effectColor = enableButton ? new Color32(21, 61, 12, 255) : new Color32(0, 0, 0, 255);

        // A colour tag chosen by affordability precedes the amount. N0 groups the digits, e.g.
        // 12500 becomes 12,500 in an English culture.
        CurrencyAmount.text = string.Format("{0}{1}", GameDataUtility.GetResourceColorTag(enableButton), amount.ToString("N0"));

        // Realigns the label, icon and amount side by side after their contents change width.
        NGUIService.AlignObjectsPositionWidth(0, 10, EnchantLabel, CurrencyIcon, CurrencyAmount);
    }

    private void SetCurrencyDesc(string objName)
    {
        // Text 119 is filled with the paying object's name.
        CurrencyDescription.text = GameData.UITextRepository.Instance.GetText(119, objName);
    }
    
    public void OnClickConfirm()
    {
        Hide();
        SceneManager.Instance.ShowNetLoading(true, false, string.Empty);

        // Sends the SkinIdx and Slot stored when the popup opened, so this depends on
        // ShowSkinEnchantPopup having run first.
        SendManager.SendSkinEnchant(HeroIndex, SkinIdx, Slot);
    }
}
