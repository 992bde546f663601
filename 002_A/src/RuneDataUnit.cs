/*
 * Renders one row of possible rune stats: the group matching the rune's type with the stat name,
 * the min ~ max range, and a background that alternates across rows through shared static state.
 */
using VALMEBEX.GameLogic.Items;
using System;
using UnityEngine;

public class RuneDataUnit : MonoBehaviour 
{
    [Serializable]
    public class RuneDataGradeComponents
    {
        public RuneType Type;
        public GameObject GroupObject;
        public UISprite Icon;
        public UILabel StatName;
    }

    [SerializeField]
    RuneDataGradeComponents[] RuneDataGrade;
    [SerializeField]
    UILabel RuneStatValue;
    [SerializeField]
    GameObject Background;

    /// <summary>
    /// Static, so the alternation runs across every row; InitializeBackground restarts it unshaded.
    /// </summary>
    static bool showBgShadow = false;

    public static void InitializeBackground()
    {
        showBgShadow = false;
    }

    public void Init(RuneCsv runeCsv)
    {
        ItemStatType statType = (ItemStatType)runeCsv.Stat;
        for (int i = 0; i < RuneDataGrade.Length; ++i)
        {
            // Only the group whose Type matches the rune's type stays visible.
            RuneDataGrade[i].GroupObject.SetActive(runeCsv.RuneType == (int)RuneDataGrade[i].Type);
            RuneDataGrade[i].StatName.text = GameDataUtility.GetItemStatName(statType);
        }

        // Example: min 3 and max 10 give 3 ~ 10, with each number formatted for the stat type.
        RuneStatValue.text = GameDataUtility.GetItemValueString(statType, runeCsv.StatMinValue, runeCsv.StatStepUnit >= 0.01) + " ~ " +
            GameDataUtility.GetItemValueString(statType, runeCsv.StatMaxValue, runeCsv.StatStepUnit >= 0.01);

        Background.SetActive(showBgShadow);
        showBgShadow = !showBgShadow;

        gameObject.SetActive(true);
    }
}
