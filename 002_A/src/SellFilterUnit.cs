using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SellFilterUnit : MonoBehaviour
{
    [SerializeField]
    private SellFilterPopup.SellFilterType FilterType;
    [SerializeField]
    private SellFilterCheckUnit[] FilterCheckUIList;


    public void Init(SellFilterPopup.SellFilterType FilterType, List<int> selectedList)
    {
        // Values are 1-based, so check unit i gets the value i+1 and starts checked if
        // selectedList contains that value. Null entries are skipped, and the filter type passed
        // in is used rather than the serialized field.
        for (int i = 0; i < FilterCheckUIList.Length; ++i)
        {
            if (FilterCheckUIList[i] != null)
            {
                FilterCheckUIList[i].Init(FilterType, i + 1, selectedList.Contains(i + 1));
            }
        }
    }
}
