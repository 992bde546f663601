/*
 * Thin UITooltip wrapper; closing passes null to Show.
 */
using UnityEngine;

public class TooltipPanel : UITooltip
{
    public void ShowTextToggle(string tooltipText)
    {
        Show(tooltipText);
    }

    public void CloseTooltip()
    {
        Show(null);
    }

    public void Init()
    {
        if (uiCamera != UICamera.currentCamera)
        {
            uiCamera = UICamera.currentCamera;
        }
        // Caches the transform and its current local position in the base-class fields.
        mTrans = transform;
        mPos = mTrans.localPosition;
    }
}
