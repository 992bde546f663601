using UnityEngine;

/// <summary>
/// Attaching this script along with references to multiple draggable components seems to work as expected.
/// </summary>
public class UICrossDragScrollView : UIDragScrollView
{
    public UIScrollView verticalScrollView;
    public UIScrollView horizontalScrollView;

    /// <summary>
    /// Sends each drag to the horizontal or vertical view, whichever axis has the larger delta. A
    /// tie goes to vertical. The inherited scrollView field is reassigned on every drag.
    /// </summary>
    void OnDrag (Vector2 delta)
    {
        if (scrollView && NGUITools.GetActive(this))
        {
            if(Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            {
                scrollView = horizontalScrollView;
            }
            else
            {
                scrollView = verticalScrollView;
            }

            if (scrollView != null)
            {
                scrollView.Drag();
            }
        }
    }
}
