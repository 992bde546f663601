/*
 * Panel that shows one research type's level-up details and starts the upgrade. SetResearchLevelup
 * assigns the type, whose setter at once refreshes the title label and icon, then shows the panel
 * and runs RefreshResearchLevelup. That method redraws the level, description, effect columns,
 * requirements and buttons from the player's research lab, and being public it can be called again
 * to redraw without changing the type. OnButtonLevelup sends the level-up request when research
 * points suffice. Otherwise it hides this panel and opens the level-up popup. Either way it then
 * records an analytics event through TapjoyManager.
 */
using Assets.GameClient.Script.Base;
using UnityEngine;

public class ResearchLevelUpPanel : PanelBase
{
    private GamePlayerResearchLab.ResearchType _Type;
    /// <summary>
    /// Setting the type refreshes only the title and icon; everything else comes from
    /// RefreshResearchLevelup, so a type change needs both steps.
    /// </summary>
    private GamePlayerResearchLab.ResearchType Type
    {
        get { return _Type; }
        set
        {
            _Type = value;
            RefreshResearchTypeLabel();
            RefreshResearchTypeIcon();
        }
    }

    [SerializeField]
    private UILabel ResearchTypeLabel;

    [SerializeField]
    private UISprite ResearchTypeIcon;

    [SerializeField]
    private UILabel ResearchLevelLabel;

    [SerializeField]
    private UILabel ResearchDescriptionLabel;

    [SerializeField]
    private ResearchLevelUpEffectUI EffectUI;

    [SerializeField]
    private ResearchLevelUpRequirementUI ReqUI;

    [SerializeField]
    private GameObject ButtonLevelUp;

    [SerializeField]
    private GameObject ButtonLevelUp_Dis;

    [SerializeField]
    private GameObject MaxLevelObjects;

    public void SetResearchLevelup(GamePlayerResearchLab.ResearchType type)
    {
        // The type is set before Show and before the refresh, since every refresh method reads
        // Type.
        Type = type;
        Show();

        RefreshResearchLevelup();
    }

    public void RefreshResearchLevelup()
    {
        RefreshResearchLevel();
        RefreshDescription();
        RefreshEffectUI();
        RefreshRequirements();
        RefreshLevelupButton();
    }

    private void RefreshResearchTypeLabel()
    {
        // Null-guarded so a prefab without a title label still works; an unlisted type leaves
        // textNo at 0 and looks up text number 0.
        if (ResearchTypeLabel == null) { return; }

        int textNo = 0;
        switch (Type)
        {
            case GamePlayerResearchLab.ResearchType.hero:
                textNo = 23101;
                break;
            case GamePlayerResearchLab.ResearchType.equip:
                textNo = 23102;
                break;
            case GamePlayerResearchLab.ResearchType.energy:
                textNo = 23103;
                break;
            case GamePlayerResearchLab.ResearchType.rune:
                textNo = 23104;
                break;
        }
        ResearchTypeLabel.text = GameData.UITextRepository.Instance.GetText(textNo);
    }

    private void RefreshResearchTypeIcon()
    {
        if (ResearchTypeIcon == null) { return; }

        // An unlisted type passes an empty sprite name on to SetUISprite.
        string iconName = string.Empty;
        switch (Type)
        {
            case GamePlayerResearchLab.ResearchType.hero:
                iconName = "CBT_Icon/lab_hero_icon";
                break;
            case GamePlayerResearchLab.ResearchType.equip:
                iconName = "CBT_Icon/lab_equip_icon";
                break;
            case GamePlayerResearchLab.ResearchType.energy:
                iconName = "CBT_Icon/lab_energy_icon";
                break;
            case GamePlayerResearchLab.ResearchType.rune:
                iconName = "CBT_Icon/lab_rune_icon";
                break;
        }
        NGUIService.SetUISprite("NewGameUI", iconName, ResearchTypeIcon, true);
        // The icon's scale is set to 1.4 on x and y every time the icon changes, after the sprite
        // is applied.
        ResearchTypeIcon.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
    }

    private void RefreshResearchLevel()
    {
        if (ResearchLevelLabel == null) { return; }

        int currentLevel = GamePlayer.Instance.ResearchLabComponent.GetResearchLevel(Type);

        ResearchLevelLabel.text = string.Format(GameData.UITextRepository.Instance.GetText(23000), currentLevel);
    }

    private void RefreshDescription()
    {
        if (ResearchDescriptionLabel == null) { return; }

        string descriptionString = string.Empty;
        string infinityString = string.Empty;
        switch (Type)
        {
            case GamePlayerResearchLab.ResearchType.hero:

                descriptionString = GameData.UITextRepository.Instance.GetText(23231);
                break;
            case GamePlayerResearchLab.ResearchType.equip:
                descriptionString = GameData.UITextRepository.Instance.GetText(23232);
                break;
            case GamePlayerResearchLab.ResearchType.energy:
                // Only the energy description is a format string; its placeholder is filled with
                // the hours value from the research lab.
                descriptionString = string.Format(GameData.UITextRepository.Instance.GetText(23233), GamePlayer.Instance.ResearchLabComponent.GetEnergyGetHours());
                break;
            case GamePlayerResearchLab.ResearchType.rune:
                descriptionString = GameData.UITextRepository.Instance.GetText(23234);
                break;
        }

        ResearchDescriptionLabel.text = descriptionString;
    }

    private void RefreshEffectUI()
    {
        EffectUI.SetResearchEffectUI(Type);
    }

    private void RefreshRequirements()
    {
        ReqUI.SetLevelupReqUI(Type);
    }

    private void RefreshLevelupButton()
    {
        ResearchTable nextLevelTable = GamePlayer.Instance.ResearchLabComponent.GetNextLevelResearchTable(Type);
        string pointFormat = nextLevelTable == null ? string.Empty : string.Format("{0}{1}", GameDataUtility.GetResourceColorTag(GamePlayer.Instance.ResearchPoint >= nextLevelTable.UpgradePoint), nextLevelTable.UpgradePoint);
        // The UnityEngine.Object bool test is false for unassigned or destroyed objects, so a
        // missing button is simply skipped.
        if (ButtonLevelUp)
        {
            // The enabled button follows the lab's CanLevelUp check. The disabled variant and
            // MaxLevelObjects depend on opposite sides of the same null test, so exactly one of
            // those two is active when both are assigned.
            ButtonLevelUp.SetActive(GamePlayer.Instance.ResearchLabComponent.CanLevelUp(Type, false));
        }
        if (ButtonLevelUp_Dis)
        {
            ButtonLevelUp_Dis.SetActive(nextLevelTable != null);
        }
        if (MaxLevelObjects)
        {
            MaxLevelObjects.SetActive(nextLevelTable == null);
        }
    }

    public void OnButtonLevelup()
    {
        ResearchTable nextLevelTable = GamePlayer.Instance.ResearchLabComponent.GetNextLevelResearchTable(Type);
        // At maximum level there is nothing to buy, so the press does nothing and no analytics
        // event is sent.
        if (nextLevelTable == null) return;

        // Only research points are checked on this path; the rank and total-level requirements
        // shown by ResearchLevelUpRequirementUI are not tested here.
        bool bEnough = GamePlayer.Instance.CheckMyCurrency(CurrencyType.CURRENCY_RESEARCH_POINT, nextLevelTable.UpgradePoint);
        if (bEnough)
        {
            ConfirmLevelup();
        }
        else
        {
            // When short on points, this panel is hidden and the popup for the same type is opened
            // in its place.
            Hide();
            SceneManager.Instance.ShowResearchLevelupPopup(Type);
        }

        // Maps the type to a fixed page name for the analytics event; any other type leaves it
        // empty.
        string pageName = string.Empty;
        switch (Type)
        {
            case GamePlayerResearchLab.ResearchType.hero:
                pageName = "영웅제단";
                break;
            case GamePlayerResearchLab.ResearchType.equip:
                pageName = "장비제단";
                break;
            case GamePlayerResearchLab.ResearchType.energy:
                pageName = "에너지제단";
                break;
            case GamePlayerResearchLab.ResearchType.rune:
                pageName = "룬제단";
                break;
            default:
                break;
        }

        // Optional data is the page name and the common info string joined by a semicolon.
        string optionalData = string.Format("{0};{1}", pageName, TapjoyManager.GetCommonInfoString(true));

        // This runs after both branches above, so the event records the button press whether or
        // not a request was sent.
        TapjoyManager.TrackScenarioEvent(TapjoyManager.CustomEventScenarioCategory.Altar, GamePlayer.Instance.PlayerRank.ToString(), optionalData);

    }

    private void ConfirmLevelup()
    {
        // The loading indicator is shown before sending. The request carries the enum name from
        // Type.ToString(), for example "hero". The panel hides without waiting for a reply.
        SceneManager.Instance.ShowNetLoading(true, false, string.Empty);
        SendManager.SendResearchLevelup(Type.ToString());
        Hide();
    }

}
