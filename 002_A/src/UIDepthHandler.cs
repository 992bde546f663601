using UnityEngine;
/// <summary>
/// 현재 뎁스값에 설정해준 뎁스값 베이스로 뎁스 값을 재계산 해준다.
/// </summary>
public class UIDepthHandler : MonoBehaviour {
    public int BaseDepth;

	// Use this for initialization
	void Start () {
        // Runs once, in Start, so the base is added only one time per instance.
        SetDepthRecursive(this.transform);
	}

	void Update () {
	}
	
    /// <summary>
    /// Set New UIWidget Depth
    /// </summary>
    /// <param name="trRoot">TOP RECT</param>
    private void SetDepthRecursive(Transform trRoot)
    {
        UIWidget WidgetRoot = trRoot.GetComponent<UIWidget>();
        if (WidgetRoot != null)
        {
            // Adds to the current depth, so the relative order is kept, e.g. depth 3 with base 10
            // becomes 13.
            WidgetRoot.depth = WidgetRoot.depth + BaseDepth;
        }
        for (int i = 0; i < trRoot.childCount; i++)
        {
            SetDepthRecursive(trRoot.GetChild(i));
        }
    }
}
