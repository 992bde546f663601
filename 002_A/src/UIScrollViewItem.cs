/*
 * Finds the parent scroll view, caches this item's bounds relative to its panel, and registers
 * with it. UpdateVisible then switches the item on or off depending on how far outside the panel's
 * clip area it lies.
 */
using UnityEngine;

/// <summary>
/// 스크롤뷰의 직속아이템 객체에 붙음.
/// </summary>
public class UIScrollViewItem : MonoBehaviour
{

    [SerializeField]
    int itemWidth;

    [SerializeField]
    int itemHeight;

    UIPanel m_dragPanel;
    Bounds m_desiredBounds;
    int moreWidth;
    int moreHeight;

    void Start()
    {
        UIScrollView target = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (target != null)
        {
            m_dragPanel = target.panel;
            CalculateWidgetBounds();
            target.RegisterItem(this);
            // Visibility keeps a margin of five items beyond the item's own size.
            moreWidth = 5 * itemWidth;
            moreHeight = 5 * itemHeight;
        }
        else
        {
            // Without a parent scroll view, m_dragPanel stays null and UpdateVisible does nothing.
            Debug.LogError("can't found UIScrollView");
        }
    }

    /// <summary>
    /// widget bound를 재계산.
    /// </summary>
    public void CalculateWidgetBounds()
    {
        // Needs m_dragPanel to be set. Call it again after the item moves or resizes within the
        // content.
        m_desiredBounds = NGUIMath.CalculateRelativeWidgetBounds(m_dragPanel.transform, transform);
    }

    /// <summary>
    /// Update the visibility of the widgets.
    /// </summary>
    public void UpdateVisible()
    {
        if (m_dragPanel != null)
        {
            // The offset needed to bring the bounds inside the panel's clip area. It is zero while
            // the item is fully visible.
            Vector3 constraint = m_dragPanel.CalculateConstrainOffset(m_desiredBounds.min, m_desiredBounds.max);

            // Example: bounds 100 tall, itemHeight 100. The item stays active while the vertical
            // offset is at most 600.
            if (Mathf.Abs(constraint.x) <= m_desiredBounds.size.x + moreWidth && Mathf.Abs(constraint.y) <= m_desiredBounds.size.y + moreHeight)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }


    }

}
