/*
 * Shows the outcome of a rune change from its network data. The old and new stat values appear
 * side by side, with a frame marking which one the rune now holds, along with the stat range. A
 * retry button is shown only when the player can pay the change cost for the rune's grade.
 * Retrying resends the change for the same rune index.
 */
using Assets.GameClient.Script.Base;
using VALMEBEX.GameLogic.Items;
using UnityEngine;

public class RuneChangeResultPopup : PanelBase
{
    [SerializeField]
    GameObject PreviousRunePos;
    [SerializeField]
    GameObject ChangedRunePos;
    [SerializeField]
    GameObject[] SelectedFrame; //이전때 에서 유지 될때 0, 변경 될 때 1

    [SerializeField]
    UILabel AvailableRuneStatText1;
    [SerializeField]
    UILabel AvailableRuneStatValue;

    [SerializeField]
    TextWithIconAligned Info;

    RuneSlotWithInfo PreviousRune;
    RuneSlotWithInfo ChangedRune;

    [SerializeField]
    GameObject RuneSlotPrefab;

    [SerializeField]
    GameObject RetryButton; //조건부

    int runeIndex;

    public void Init(NetworkHandlerRuneChange.Data data)
    {
        try
        {
            var runeId = data.RuneInfo.RuneId;
            // True when the rune's stored stat equals the new value. For example, old 5, new 8 and
            // stored 8 give true, which lights frame 1.
            bool isImproved = data.RuneInfo.RuneStatValue == data.ChangeResult.New;
            runeIndex = data.RuneInfo.Idx;

            if (PreviousRune == null)
            {
                PreviousRune = CreateRuneSlotObject(PreviousRunePos);
            }
            if (ChangedRune == null)
            {
                ChangedRune = CreateRuneSlotObject(ChangedRunePos);
            }

            var baseRuneCsv = RuneRepository.Instance.Find(runeId);
            ItemStatType statType = (ItemStatType)baseRuneCsv.Stat;
            // Both slots show the same rune id and differ only in the stat value passed in.
            PreviousRune.InitManual(runeId, data.ChangeResult.Old);
            ChangedRune.InitManual(runeId, data.ChangeResult.New);

            SelectedFrame[0].SetActive(!isImproved);
            SelectedFrame[1].SetActive(isImproved);

            AvailableRuneStatText1.text = GameData.UITextRepository.Instance.GetText(17131, baseRuneCsv.Name, GameDataUtility.GetItemStatName(statType));
            AvailableRuneStatValue.text = GameDataUtility.GetItemStatRangeString(statType, baseRuneCsv.StatMinValue, baseRuneCsv.StatMaxValue, false, false, baseRuneCsv.StatStepUnit >= 0.01);
            Info.Init(0, 0, GameData.UITextRepository.Instance.GetText(17136), false);

            RuneCostCsv costcsv = RuneCostRepository.Instance.Find(RuneCostType.RuneChange, baseRuneCsv.RuneGrade);
            // Unlike RuneChangePopup, the currency type here comes from the cost row instead of
            // being fixed to gold.
            var goldEnough = GamePlayer.Instance.CheckMyCurrency((CurrencyType)costcsv.PriceCurrencyType, costcsv.PriceAmount);
            RetryButton.SetActive(goldEnough);
            Show();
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

    public void OnClickRuneChangeAgain()
    {
        Hide();
        SceneManager.Instance.ShowNetLoading(true, false);

        // Sends the index stored by the last Init, after hiding the popup and showing the loading
        // indicator.
        SendManager.SendRuneChange(runeIndex);
    }
}
