/*
 * Keeps this object on a chosen point of a target UIWidget and shows or hides it along with the
 * target. UpdatePos sums the target's local positions up to this object's parent, shifts from the
 * target's pivot to its center, adds Offset, then adds half the width or height for the edge
 * modes. Positioning runs on enable, whenever the type or offset changes, and every frame only
 * when UpdateEveryFrame is on.
 */
using UnityEngine;

public class UIWidgetFollower : MonoBehaviour {
    public enum UIWidgetFollowType
    {
        Target_Center,
        Target_Bottom,
        Target_Top,
        Target_Left,
        Target_Right,
    }
    public UIWidget Target;
    [SerializeField] private UIWidgetFollowType FollowType;
    [SerializeField] private bool UpdateEveryFrame;
    [SerializeField] private Vector3 Offset = new Vector3(0f, 0f, 0f);

    public void SetFollowType(UIWidgetFollowType type)
    {
        FollowType = type;
        UpdatePosition();
    }
    public void SetOffset(Vector3 input)
    {
        Offset = input;
        UpdatePosition();
    }
    void OnEnable()
    {
        UpdatePosition();
    }
    void Update()
    {
        if (UpdateEveryFrame)
        {
            UpdatePosition();
        }
    }

    /// <summary>
    /// Checks only the target's own active flag, so a target hidden by an inactive parent still
    /// counts as shown here, whereas UpdatePosition uses activeInHierarchy.
    /// </summary>
    public void UpdatePosisionWithActiveSelf()
    {
        if (Target == null)
        {
            return;
        }
        if(!Target.gameObject.activeSelf)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        UpdatePos();
    }

    public void UpdatePosition()
    {
        if(Target == null)
        {
            return;
        }
        if(!Target.gameObject.activeInHierarchy)
        {
            // Deactivating this object also stops Update, so once hidden it reappears only through
            // an external call to one of the public methods or a re-enable.
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        UpdatePos();
    }

    private void UpdatePos()
    {
        // A value outside the five enum members matches no case and leaves the position unchanged.
        switch (FollowType)
        {
            case UIWidgetFollowType.Target_Center:
                transform.localPosition = GetTargetPosition() + GetTargetPivotOffset() + Offset;
                break;
            case UIWidgetFollowType.Target_Bottom:
                transform.localPosition = GetTargetPosition() + GetTargetPivotOffset() + Offset + new Vector3(0f, -Target.height / 2, 0f);
                break;
            case UIWidgetFollowType.Target_Top:
                transform.localPosition = GetTargetPosition() + GetTargetPivotOffset() + Offset + new Vector3(0f, Target.height / 2, 0f);
                break;
            case UIWidgetFollowType.Target_Left:
                transform.localPosition = GetTargetPosition() + GetTargetPivotOffset() + Offset + new Vector3(-Target.width / 2, 0f, 0f);
                break;
            case UIWidgetFollowType.Target_Right:
                transform.localPosition =  GetTargetPosition() + GetTargetPivotOffset() + Offset + new Vector3(Target.width / 2, 0f, 0f);
                break;
        }
    }

    protected virtual Vector3 GetTargetPosition() {
        if (Target == null)
        {
            return Vector3.zero;
        }
        Vector3 tempVec3 = Vector3.zero;
        return CalulatePosition(Target.transform, tempVec3);
    }

    /// <summary>
    /// Moves from the pivot to the widget's center. For example, a BottomLeft pivot on a 100 by 40
    /// widget returns (50, 20, 0), and a Center pivot returns zero.
    /// </summary>
    private Vector3 GetTargetPivotOffset()
    {
        if (Target == null)
        {
            return Vector3.zero;
        }
        float halfWidth = Target.width / 2;
        float halfHeight = Target.height / 2;

        switch (Target.pivot)
        {
            case UIWidget.Pivot.Bottom:
                return new Vector3(0f, halfHeight, 0f);
            case UIWidget.Pivot.BottomLeft:
                return new Vector3(halfWidth, halfHeight, 0f);
            case UIWidget.Pivot.BottomRight:
                return new Vector3(-halfWidth, halfHeight, 0f);
            case UIWidget.Pivot.Center:
                return Vector3.zero;
            case UIWidget.Pivot.Left:
                return new Vector3(halfWidth, 0f, 0f);
            case UIWidget.Pivot.Right:
                return new Vector3(-halfWidth, 0f, 0f);
            case UIWidget.Pivot.Top:
                return new Vector3(0f, -halfHeight, 0f);
            case UIWidget.Pivot.TopLeft:
                return new Vector3(halfWidth, -halfHeight, 0f);
            case UIWidget.Pivot.TopRight:
                return new Vector3(-halfWidth, -halfHeight, 0f);
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Adds each transform's localPosition while walking upward and stops at the root or at this
    /// object's parent. Only translations are summed, so the result is in that parent's space when
    /// the chain reaches it.
    /// </summary>
    private Vector3 CalulatePosition(Transform tr, Vector3 pos)
    {
        Vector3 tPos = pos + tr.localPosition;
        if(tr.parent && tr.parent != transform.parent)
        {
            return CalulatePosition(tr.parent, tPos);
        }
        return tPos;
    }
}
