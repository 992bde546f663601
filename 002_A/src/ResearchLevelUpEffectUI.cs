/*
 * Fills the research level-up effect area: a column of effect captions, the current level's values
 * and, when a further level exists, the next level's values. SetResearchEffectUI fetches both
 * tables from the player's research lab. It sets the captions through SetEffectType, then runs
 * SetEffectValue once per column with that column's grid and labels. A null next table marks the
 * maximum level, so the next column and arrow are hidden and the max-level label is shown instead.
 * Each label array is indexed by slot: slot 0 holds the main value, and slot 1 is shown only for
 * the hero type, which has two values.
 */
using VALMEBEX.GameLogic.Items;
using System.Collections.Generic;
using UnityEngine;

public class ResearchLevelUpEffectUI : MonoBehaviour
{
    [SerializeField]
    private UIGrid EffectTypeGrid;
    [SerializeField]
    private UILabel[] EffectTypeList;

    [SerializeField]
    private UIGrid CurrentLevelGrid;
    [SerializeField]
    private UILabel[] CurrentLevelEffectList;

    [SerializeField]
    private UIGrid NextLevelGrid;
    [SerializeField]
    private UILabel[] NextLevelEffectList;

    [SerializeField]
    private GameObject NextArrow;

    [SerializeField]
    private GameObject MaxLevelLabel;

    public void SetResearchEffectUI(GamePlayerResearchLab.ResearchType type)
    {
        ResearchTable baseTable = GamePlayer.Instance.ResearchLabComponent.GetResearchTable(type);
        ResearchTable nextTable = GamePlayer.Instance.ResearchLabComponent.GetNextLevelResearchTable(type);

        // At maximum level the next column is never filled, so its labels keep their old text but
        // stay hidden.
        NextLevelGrid.gameObject.SetActive(nextTable != null);

        SetEffectType(type);

        // baseTable may be null; the casts in SetEffectValue then yield null and the labels get
        // empty strings instead of values.
        SetEffectValue(type, baseTable, CurrentLevelGrid, CurrentLevelEffectList);
        if (nextTable != null)
        {
            SetEffectValue(type, nextTable, NextLevelGrid, NextLevelEffectList);
        }
        NextArrow.SetActive(nextTable != null);
        MaxLevelLabel.SetActive(nextTable == null);
    }

    private void SetEffectType(GamePlayerResearchLab.ResearchType type)
    {
        // Slot 1 is only used by heroes, so for other types it is hidden and its text left as it
        // was; a type outside the switch leaves slot 0 unchanged too.
        EffectTypeList[1].gameObject.SetActive(type == GamePlayerResearchLab.ResearchType.hero);
        switch (type)
        {
            case GamePlayerResearchLab.ResearchType.hero:
                EffectTypeList[0].text = GameData.UITextRepository.Instance.GetText(23201);
                EffectTypeList[1].text = GameData.UITextRepository.Instance.GetText(23202);
                break;
            case GamePlayerResearchLab.ResearchType.equip:
                EffectTypeList[0].text = GameData.UITextRepository.Instance.GetText(23203);
                break;
            case GamePlayerResearchLab.ResearchType.energy:
                EffectTypeList[0].text = GameData.UITextRepository.Instance.GetText(23204);
                break;
            case GamePlayerResearchLab.ResearchType.rune:
                EffectTypeList[0].text = GameData.UITextRepository.Instance.GetText(23205);
                break;
        }
        // Repositioning after toggling slot 1 lets the grid close the gap left by a hidden label.
        EffectTypeGrid.Reposition();
    }

    private void SetEffectValue(GamePlayerResearchLab.ResearchType type, ResearchTable baseTable, UIGrid grid, UILabel[] labelList)
    {
        labelList[1].gameObject.SetActive(type == GamePlayerResearchLab.ResearchType.hero);

        switch (type)
        {
            case GamePlayerResearchLab.ResearchType.hero:
                // If the table's runtime type does not match the research type, the cast gives
                // null and the label shows empty rather than throwing.
                ResearchHeroTable currentHeroTable = baseTable as ResearchHeroTable;
                // P0 shows a fraction as a whole percentage, so 0.15 displays as about 15%, with
                // spacing and sign placement set by the current culture.
                labelList[0].text = currentHeroTable == null ? string.Empty : currentHeroTable.ExploreBonusExp.ToString("P0");
                labelList[1].text = currentHeroTable == null ? string.Empty : currentHeroTable.ConquestBonusExp.ToString("P0");
                break;
            case GamePlayerResearchLab.ResearchType.equip:
                ResearchEquipTable currentEquipTable = baseTable as ResearchEquipTable;
                labelList[0].text = currentEquipTable == null ? string.Empty : currentEquipTable.EnchantBonusExp.ToString("P0");
                break;
            case GamePlayerResearchLab.ResearchType.energy:
                EnergyResearchTable currentEnergyTable = baseTable as EnergyResearchTable;
                labelList[0].text = currentEnergyTable == null ? string.Empty : currentEnergyTable.BonusEnergy.ToString();
                break;
            case GamePlayerResearchLab.ResearchType.rune:
                RuneResearchTable currentRuneTable = baseTable as RuneResearchTable;
                if (currentRuneTable == null)
                {
                    labelList[0].text = string.Empty;
                }
                else
                {
                    string labelText = string.Empty;
                    // One line is built per grade with a positive count, in the collection's
                    // enumeration order, and each line is prefixed by a newline; grades with zero
                    // or negative counts are skipped.
                    foreach (KeyValuePair<RuneGrade, int> one in currentRuneTable.GradeChangeCount)
                    {
                        if (one.Value > 0)
                        {
                            labelText = string.Format("{0}\n{1}", labelText, string.Format(GameData.UITextRepository.Instance.GetText(23206), GameDataUtility.GetRuneGradeString(one.Key), one.Value));
                        }
                    }
                    // Drops the leading newline of the first entry: counts 2, 0 and 1 give
                    // "\nline1\nline3", shown as "line1\nline3"; if no grade qualifies the label
                    // is empty.
                    labelList[0].text = labelText.Length > 0 ? labelText.Substring(1) : labelText;
                }
                break;
        }

        grid.Reposition();
    }
}
