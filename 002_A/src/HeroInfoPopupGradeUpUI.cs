/*
 * Drives the hero grade-up panel. It compares the hero's current stats with the next grade's
 * level-1 and maximum-level stats, shows the material and currency cost, marks what the player is
 * short of, and sends the grade-up request. Init(PlayerHero) looks up the cost row and stats and
 * forwards them to the second Init, which stores HeroIndex. The confirm handlers later read
 * HeroIndex to build the request, and both Hide and a confirm reset it to 0. The normal confirm
 * sends a cost of 0, while the instant confirm recomputes a value from the material amount and a
 * game constant.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Items;
using System;
using UnityEngine;

public class HeroInfoPopupGradeUpUI : PanelBase
{
    [SerializeField]
    private HeroInfoPopupGradeUpStatUI BeforeStat;

    [SerializeField]
    private HeroInfoPopupGradeUpStatUI AfterStat;

    [SerializeField]
    private HeroInfoPopupGradeUpStatUI AfterMaxStat;

    [SerializeField]
    private UILabel GradeUpLevelText;

    [SerializeField]
    private UISprite ItemIcon;

    [SerializeField]
    private UILabel ItemName;

    [SerializeField]
    private UILabel ItemAmount;

    [SerializeField]
    private UILabel ItemRequiredAmount;

    [SerializeField]
    private UIWidget CurrencyIcon;

    [SerializeField]
    private UILabel CurrencyCost;

    [SerializeField]
    private UIWidget CurrencyIconInstant;

    [SerializeField]
    private UILabel CurrencyCostInstant;

    [SerializeField]
    private UILabel GradeUpDuration;

    [SerializeField]
    private GameObject ButtonDisable;

    [SerializeField]
    private GameObject ButtonInstantDisable;

    /// <summary>
    /// Index of the hero being shown: set by Init, read by the confirm handlers, and 0 after Hide
    /// or a confirm.
    /// </summary>
    private int HeroIndex;

    public void Init(PlayerHero playerHero)
    {
        // The panel is shown before any lookups, so it stays visible even when no cost row is
        // found below and nothing else is filled in.
        Show();

        HeroClientCSV heroClientCsv = HeroClientCSVRepository.Instance.Find(playerHero.HeroId);
        // Heroes without a client CSV row fall back to grade-up type 1 for the cost lookup.
        int type = (heroClientCsv != null) ? heroClientCsv.GradeUpType : 1;

        Battle.HeroStats heroStat = VALMEBEX.GameLogic.Data.HeroStatRepository.Instance.Find(playerHero.HeroId, playerHero.Grade, playerHero.Level);

        int nextGrade = playerHero.Grade + 1;
        GradeUpLevelText.text = GameData.UITextRepository.Instance.GetText(17042, new string[] { nextGrade.ToString() });

        // The cost row is keyed by grade-up type and the current grade, not nextGrade.
        HeroGradeUpCostCsv costCsv = A.HeroGradeUpCostRepository.Instance.Find(type, playerHero.Grade);

        if (costCsv != null)
        {
            // The next grade is compared at level 1 and at that grade's maximum level from
            // HeroGradeUpCsvRepository.
            Battle.HeroStats nextGradeStat = VALMEBEX.GameLogic.Data.HeroStatRepository.Instance.Find(playerHero.HeroId, nextGrade, 1);
            Battle.HeroStats nextGradeMaxStat = VALMEBEX.GameLogic.Data.HeroStatRepository.Instance.Find(playerHero.HeroId, nextGrade, HeroGradeUpCsvRepository.Instance.FindHeroMaxLevel(nextGrade));

            Init(playerHero.HeroId, playerHero.HeroIndex, heroStat, nextGradeStat, nextGradeMaxStat, costCsv);
            return;
        }
    }

    public void Init(int heroId, int heroIndex, Battle.HeroStats heroStat, Battle.HeroStats nextGradeInitialStat, Battle.HeroStats nextGradeMaxStat, HeroGradeUpCostCsv gradeUpData)
    {
        HeroIndex = heroIndex;

        // Each stat block is optional, and a null reference skips that column; all three use the
        // overload without max values.
        if (BeforeStat != null)
        {
            BeforeStat.Init(heroId, heroStat);
        }
        if (AfterStat != null)
        {
            AfterStat.Init(heroId, nextGradeInitialStat);
        }
        if (AfterMaxStat != null)
        {
            AfterMaxStat.Init(heroId, nextGradeMaxStat);
        }

        CommonObjectTableCSV commonObjectData = GamePlayer.Instance.GetCommonObjectTable(gradeUpData.MaterialKind, gradeUpData.MaterialObjectId);
        NGUIService.SetUISprite("ItemUI", commonObjectData.IconName, ItemIcon, false);
        ItemName.text = commonObjectData.Name;

        // The amount is queried twice: once truncated to int for the label and once uncast for the
        // comparison with MaterialAmount.
        int itemAmount = (int)GamePlayer.Instance.InvenCommonItemComponent.GetUsableItemAmount(9, gradeUpData.MaterialObjectId);
        bool hasEnoughItem = GamePlayer.Instance.InvenCommonItemComponent.GetUsableItemAmount(9, gradeUpData.MaterialObjectId) >= gradeUpData.MaterialAmount;
        ItemAmount.text = itemAmount.ToString();
        ItemAmount.color = (hasEnoughItem == true) ? Color.white : Color.red;
        ItemRequiredAmount.text = GameData.UITextRepository.Instance.GetText(17041, new string[] { gradeUpData.MaterialAmount.ToString() });

        // CurrencyObjectId is cast straight to CurrencyType, so the cost table has to hold
        // CurrencyType values.
        bool hasEnoughCurrency = GamePlayer.Instance.CheckMyCurrency((CurrencyType)gradeUpData.CurrencyObjectId, gradeUpData.CurrencyAmount);
        String costColor = GameDataUtility.GetResourceColorTag(hasEnoughCurrency) + gradeUpData.CurrencyAmount.ToString();
        CurrencyCostInstant.text = GameDataUtility.GetResourceColorTag(hasEnoughCurrency) + costColor + "[-]";
        CurrencyCost.text = GameDataUtility.GetResourceColorTag(hasEnoughCurrency) + costColor + "[-]";

        // Icon and cost label are realigned after the text changes, because the label width
        // depends on the amount.
        NGUIService.AlignObjectsPositionWidth(0, 0, new UIWidget[] { CurrencyIconInstant, CurrencyCostInstant });
        NGUIService.AlignObjectsPositionWidth(0, 0, new UIWidget[] { CurrencyIcon, CurrencyCost });
        
        int timePerGradeUpTicket = GameConstantSQLiteRepository.Instance.GetInt("TimePerGradeUpTicket", 0);
        // Integer division truncates: MaterialAmount 3 with a constant of 25 gives 75 / 60 = 1,
        // and a missing constant reads as 0 and shows 0.
        int duration = (gradeUpData.MaterialAmount * timePerGradeUpTicket) / 60;
        GradeUpDuration.text = duration.ToString() + " " + GameData.UITextRepository.Instance.GetText(11000);

        // The instant button needs both material and currency, the normal button only currency;
        // each Disable object is activated when its button's requirement is not met.
        ButtonInstantDisable.SetActive(!hasEnoughItem || !hasEnoughCurrency);
        ButtonDisable.SetActive(!hasEnoughCurrency);

        if (!hasEnoughCurrency)
        {
            // A placement request is made for each shortfall, so a player short of both triggers
            // two requests.
            TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughGoldExpose);
        }

        if (!hasEnoughItem)
        {
            TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughTicket);
        }
    }

    public override void Hide()
    {
        HeroIndex = 0;

        base.Hide();
    }

    public void OnConfirmButtonPressed()
    {
        // The normal grade-up sends 0 as the cost argument.
        OnConfirmCommon(0);
    }

    public void OnClickConfirmInstantGradeUp()
    {
        try
        {
            // Hero and cost row are looked up again from HeroIndex instead of reusing Init's data;
            // any exception shows an error popup and turns the loading indicator off.
            PlayerHero playerHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(HeroIndex);

            HeroClientCSV heroClientCsv = HeroClientCSVRepository.Instance.Find(playerHero.HeroId);
            int type = (heroClientCsv != null) ? heroClientCsv.GradeUpType : 1;

            HeroGradeUpCostCsv costCsv = A.HeroGradeUpCostRepository.Instance.Find(type, playerHero.Grade);
            // Without a cost row no request is sent and the panel stays open.
            if (costCsv == null)
                return;

            int timePerGradeUpTicket = GameConstantSQLiteRepository.Instance.GetInt("TimePerGradeUpTicket", 0);
            // Same formula as the duration label in Init: MaterialAmount 4 with a constant of 30
            // gives 120 / 60 = 2.
            int totalCost = (costCsv.MaterialAmount * timePerGradeUpTicket) / 60;
            OnConfirmCommon(totalCost);
        }
        catch (Exception e)
        {
            SceneManager.Instance.ShowExceptionPopup(this.ToString(), e);

            SceneManager.Instance.ShowNetLoading(false);
        }
    }

    private void OnConfirmCommon(int totalCost)
    {
        // The request is sent before HeroIndex is cleared because it needs the index; the panel is
        // then deactivated and unregistered, and the loading indicator is turned on.
        SendManager.SendHeroGradeUp(HeroIndex, totalCost);
        HeroIndex = 0;
        SoundEffectManager.Instance.PlayClip("sfx_click", true);
        gameObject.SetActive(false);
        SceneManager.Instance.UnregisterPanel(this);
        SceneManager.Instance.ShowNetLoading(true);
    }
}
