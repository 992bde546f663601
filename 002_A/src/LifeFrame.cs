/*
 * Component that destroys its GameObject after a frame count converted to seconds at a set frame
 * rate, scheduled once when it starts.
 */
using UnityEngine;

public class LifeFrame : MonoBehaviour
{
    [SerializeField]
    private int _frameRate = 30;
    [SerializeField]
    private int _frame = 30;

    public int Frame
    {
        set { _frame = value; }
        get { return _frame; }
    }

    public int FrameRate
    {
        get { return _frameRate; }
    }

    // Use this for initialization
    private void Start()
    {
        // For example, 45 frames at 30 gives 1.5 seconds; changing Frame after Start does not
        // reschedule the call.
        Invoke("EndLife", (float)_frame / (float)_frameRate);
    }

    private void EndLife()
    {
        Destroy(gameObject);
    }
}
