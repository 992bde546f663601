/*
 * Page indicator dot that shows or hides its selected sprite, and does nothing when no sprite is
 * assigned.
 */
using UnityEngine;

public class IndicatorDot : MonoBehaviour
{
    [SerializeField]
    private GameObject SelectedSpr;

    public void ShowSelected(bool bSelected)
    {
        if (SelectedSpr)
        {
            SelectedSpr.SetActive(bSelected);
        }        
    }
}
