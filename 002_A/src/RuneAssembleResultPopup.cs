/*
 * Shows the rune just assembled into a hero's slot. It then deducts the assembly's piece cost from
 * the hero's local data so the client matches the result. The rune widget is created once and
 * reused, and exceptions show their message in a confirm popup.
 */
using Assets.GameClient.Script.Base;
using System;
using UnityEngine;

public class RuneAssembleResultPopup : PanelBase
{
    [SerializeField]
    GameObject RuneSlotPos;
    [SerializeField]
    GameObject RuneSlotPrefab;

    RuneSlotWithInfo AssembledRune;

    public void Init(int heroIndex, int runeSlot)
    {
        try
        {
            if (AssembledRune == null)
            {
                GameObject runeObj = NGUITools.AddChild(RuneSlotPos, RuneSlotPrefab);
                AssembledRune = runeObj.GetComponent<RuneSlotWithInfo>();
            }

            PlayerHero selectedHero = GamePlayer.Instance.HeroesComponent.FindPlayerHero(heroIndex);
            A.RuneSlotInfo equippedRuneItem = null;
            int slotIndex = 0;
            int runeId = 0;
            // The slot index is translated to an inventory index; runeId stays 0 when the slot
            // holds no rune.
            if(selectedHero.TryGetRuneIndex(runeSlot, out slotIndex)) {
                equippedRuneItem = GamePlayer.Instance.RuneInventoryComponent.GetRuneInfo(slotIndex);
                runeId = equippedRuneItem.RuneId;
            }

            RuneCsv runeCsv = RuneRepository.Instance.Find(runeId);

            AssembledRune.InitOwned(selectedHero, runeSlot);

            RuneCostCsv costCsv = RuneCostRepository.Instance.Find(RuneCostType.RuneAssemble, equippedRuneItem.RuneGrade);
            // Without a cost row for the rune's grade, the popup returns before deducting pieces
            // or showing itself.
            if (costCsv == null)
                return;

            // 서버에서 처리했기 때문에 여기서 다시 처리할 필요가 없으나, 화면 처리를 위해 적용
            CommonObjectTableCSV cotcsv = Assets.GameClient.Script.Data.DataRepository.CommonObjectTableRepository.Instance.FindRunePiece(equippedRuneItem.RuneType, equippedRuneItem.RuneGrade);
            selectedHero.SpendRunePiece(cotcsv.ObjectId, costCsv.PriceAmount);

            Show();
        }
        catch (Exception e)
        {
            SceneManager.Instance.ShowConfirmPopup(this.ToString(), e.Message, null);
        }
    }
}
