/*
 * Previews changing the stat of one equipped rune: the current rune, an unknown result for the
 * same rune id, the rune's stat range and the cost for its grade. The change button appears only
 * when gold covers that cost. OnClickChange sends the inventory index captured by Init, so Init
 * must run first. Any exception during Init shows a generic confirm popup.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Items;
using UnityEngine;

public class RuneChangePopup : PanelBase
{
    [SerializeField]
    GameObject BaseRunePos;
    [SerializeField]
    GameObject ResultRunePos;
    [SerializeField]
    UILabel AvailableRuneStatText1;
    [SerializeField]
    UILabel AvailableRuneStatValue;

    [SerializeField]
    UIWidget[] ButtonConfirmAlignWidgets;
    [SerializeField]
    UIWidget[] ButtonConfirmDisAlignWidgets;

    [SerializeField]
    UILabel RuneChangeCost;
    [SerializeField]
    UILabel RuneChangeCost_Dis;
    [SerializeField]
    GameObject ButtonChange;

    /// <summary>
    /// Both slot widgets are created on the first Init and reused afterwards.
    /// </summary>
    RuneSlotWithInfo BaseRune;
    RuneSlotWithInfo ResultRune;

    [SerializeField]
    GameObject RuneSlotPrefab;

    int currentHeroIndex;
    /// <summary>
    /// Inventory index (Idx) of the rune in the chosen slot; Init sets it and OnClickChange sends
    /// it.
    /// </summary>
    int selectedRuneIndex;

    public void Init(int heroIndex, int runeSlotIndex)
    {
        currentHeroIndex = heroIndex;

        try
        {
            if (BaseRune == null)
            {
                BaseRune = CreateRuneSlotObject(BaseRunePos);
            }
            if (ResultRune == null)
            {
                ResultRune = CreateRuneSlotObject(ResultRunePos);
            }

            PlayerHero selectedHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(heroIndex);
            var runeItem = selectedHero.GetEquippedRuneInfo(runeSlotIndex);
            selectedRuneIndex = runeItem.Idx;

            var baseRuneCsv = RuneRepository.Instance.Find(runeItem.RuneId);
            ItemStatType statType = (ItemStatType)baseRuneCsv.Stat;
            BaseRune.InitOwned(selectedHero, runeSlotIndex);
            ResultRune.InitUnknownResult(runeItem.RuneId);

            AvailableRuneStatText1.text = GameData.UITextRepository.Instance.GetText(17131, baseRuneCsv.Name, GameDataUtility.GetItemStatName(statType));
            // The last argument is true when the rune's step unit is at least 0.01: 0.5 gives true
            // and 0.005 gives false.
            AvailableRuneStatValue.text = GameDataUtility.GetItemStatRangeString(statType, baseRuneCsv.StatMinValue, baseRuneCsv.StatMaxValue, false, false, baseRuneCsv.StatStepUnit >= 0.01);

            RuneCostCsv costcsv = RuneCostRepository.Instance.Find(RuneCostType.RuneChange, runeItem.RuneGrade);
            RuneChangeCost.text = costcsv.PriceAmount.ToString();
            RuneChangeCost_Dis.text = costcsv.PriceAmount.ToString();

            // Each cost button's three widgets are re-aligned after the cost text is set.
            NGUIService.AlignObjectsPositionWidth(0, 0, ButtonConfirmAlignWidgets[0], ButtonConfirmAlignWidgets[1], ButtonConfirmAlignWidgets[2]);
            NGUIService.AlignObjectsPositionWidth(0, 0, ButtonConfirmDisAlignWidgets[0], ButtonConfirmDisAlignWidgets[1], ButtonConfirmDisAlignWidgets[2]);

            bool goldEnough = GamePlayer.Instance.CheckMyCurrency(CurrencyType.CURRENCY_GOLD, costcsv.PriceAmount);
            ButtonChange.SetActive(goldEnough);

            // The popup is shown before the placement request, so it appears even when gold is
            // short and the button is hidden.
            Show();

            if(!goldEnough) {
                TapjoyManager.Instance.RequestPlacement(TapjoyManager.PlacementEnum.NotEnoughGoldExpose);
            }
        }
        catch
        {
            SceneManager.Instance.ShowConfirmPopup(10004);
        }
    }

    RuneSlotWithInfo CreateRuneSlotObject(GameObject parent)
    {
        GameObject obj = NGUITools.AddChild(parent, RuneSlotPrefab);
        return obj.GetComponent<RuneSlotWithInfo>();
    }

    public void OnClickChange()
    {
        // The popup hides before the loading indicator and the request; it is not reopened here.
        Hide();
        SceneManager.Instance.ShowNetLoading(true, false);

        SendManager.SendRuneChange(selectedRuneIndex);
    }
}
