/*
 * Row of page-indicator dots. Init rebuilds one dot per page under the grid, and ShowDot marks
 * only the dot at the given index as selected.
 */
using System.Collections.Generic;
using UnityEngine;


public class GachaEventBanner_Indicator : MonoBehaviour
{
    [SerializeField] GameObject Pref;
    [SerializeField] private UIGrid Grid;
    private List<IndicatorDot> IndicatorList = new List<IndicatorDot>();

    public void Init(int dotCount)
    {
        NGUIService.DestroyAllChildUI(this.Grid.transform);
        IndicatorList.Clear();

        // A zero or negative count leaves the grid and list empty, so a later ShowDot does
        // nothing.
        if (dotCount < 1)
            return;

        for (int i = 0; i < dotCount; ++i)
        {
            GameObject obj = NGUITools.AddChild(Grid.gameObject, Pref);
            IndicatorList.Add(obj.GetComponent<IndicatorDot>());
        }
    }

    public void ShowDot(int dotNo)
    {
        for (int i = 0; i < IndicatorList.Count; ++i)
        {
            // An index outside 0..Count-1 leaves every dot unselected.
            IndicatorList[i].ShowSelected(i == dotNo);
        }
    }
}
